/*
 * Sets up the third PLANT_A map decoration, with its model path and a 32-unit cubic visible size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 植物A3
  /// </summary>
  public class PlantA3 : MapAccessoryParameter
  {
    public PlantA3()
    {
      Name = "植物A3";
      ModelPath = "thrts3/Model/ACC/PLANT_A/PLANT_A_03";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
