/*
 * Sets up the second PLANT_B map decoration, with its model path and a 32-unit cubic visible size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 植物B2
  /// </summary>
  public class PlantB2 : MapAccessoryParameter
  {
    public PlantB2()
    {
      Name = "植物B2";
      ModelPath = "thrts3/Model/ACC/PLANT_B/PLANT_B_02";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
