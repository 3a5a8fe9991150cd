/*
 * Describes the first 魔法の森 tree as a wood resource with RType 1, a 32-unit click box and a 16-unit
 * radius.
 */
namespace thrts3.Parameter.Resource
{
  /// <summary>
  /// 木
  /// </summary>
  public class TreeMahou : ResourceParameter
  {
    public TreeMahou()
    {
      Name = "木1(魔法の森)";
      Description = "木材源\n";
      ThumbnailPath = "thrts3/Image/Thumbnail/WOOD.png";
      ModelPath = "thrts3/Model/RE/TREE_MAHOU01";
      ClickedSize = new Vector3DF(32, 32, 32);
      Radius = 16; 
      RType = 1;
      Shape = ResourceShapeType.Normal;  
    }
  }
}
