/*
 * Sets up the second PLANT_A map decoration, with its model path and a 32-unit cubic visible size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 植物A2
  /// </summary>
  public class PlantA2 : MapAccessoryParameter
  {
    public PlantA2()
    {
      Name = "植物A2";
      ModelPath = "thrts3/Model/ACC/PLANT_A/PLANT_A_02";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
