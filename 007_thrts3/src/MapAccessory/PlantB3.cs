/*
 * Sets up the third PLANT_B map decoration, with its model path and a 32-unit cubic visible size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 植物B3
  /// </summary>
  public class PlantB3 : MapAccessoryParameter
  {
    public PlantB3()
    {
      Name = "植物B3";
      ModelPath = "thrts3/Model/ACC/PLANT_B/PLANT_B_03";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
