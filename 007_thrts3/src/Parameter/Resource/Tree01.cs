/*
 * Describes a wood resource (RType 1) with a thumbnail, a model, a 32-unit click box and a 16-unit
 * radius.
 */
namespace thrts3.Parameter.Resource
{
  /// <summary>
  /// 木
  /// </summary>
  public class Tree01 : ResourceParameter
  {
    public Tree01()
    {
      Name = "木";
      Description = "木材源\n";
      ThumbnailPath = "thrts3/Image/Thumbnail/WOOD.png";
      ModelPath = "thrts3/Model/RE/TREE01";
      ClickedSize = new Vector3DF(32, 32, 32);
      // 16 is half of the 32-unit click box width.
      Radius = 16; 
      RType = 1;
      Shape = ResourceShapeType.Normal;  
    }
  }
}
