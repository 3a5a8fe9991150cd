/*
 * Sets up a rock map decoration with its display name, its model path and a 32-unit cubic visible
 * size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 岩
  /// </summary>
  public class Rock1 : MapAccessoryParameter
  {
    public Rock1()
    {
      Name = "岩1";
      ModelPath = "thrts3/Model/ACC/Rock1";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
