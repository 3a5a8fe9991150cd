/*
 * Sets up the first PLANT_B map decoration, with its model path and a 32-unit cubic visible size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 植物B1
  /// </summary>
  public class PlantB1 : MapAccessoryParameter
  {
    public PlantB1()
    {
      Name = "植物B1";
      ModelPath = "thrts3/Model/ACC/PLANT_B/PLANT_B_01";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
