/*
 * Sets up a bush map decoration with its display name, its model path and a 32-unit cubic visible
 * size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 茂み
  /// </summary>
  public class Bush1 : MapAccessoryParameter
  {
    public Bush1()
    {
      Name = "茂み1";
      ModelPath = "thrts3/Model/ACC/Bush1";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
