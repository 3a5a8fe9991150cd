/*
 * Sets up the fourth PLANT_B map decoration, with its model path and a 32-unit cubic visible size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 植物B4
  /// </summary>
  public class PlantB4 : MapAccessoryParameter
  {
    public PlantB4()
    {
      Name = "植物B4";
      ModelPath = "thrts3/Model/ACC/PLANT_B/PLANT_B_04";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
