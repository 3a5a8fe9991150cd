/*
 * Describes the third 魔法の森 tree, identical to the first except for its name and model path.
 */
namespace thrts3.Parameter.Resource
{
  /// <summary>
  /// 木
  /// </summary>
  public class TreeMahou03 : ResourceParameter
  {
    public TreeMahou03()
    {
      Name = "木3(魔法の森)";
      Description = "木材源\n";
      ThumbnailPath = "thrts3/Image/Thumbnail/WOOD.png";
      ModelPath = "thrts3/Model/RE/TREE_MAHOU03";
      ClickedSize = new Vector3DF(32, 32, 32);
      Radius = 16;
      RType = 1;
      Shape = ResourceShapeType.Normal;
    }
  }
}
