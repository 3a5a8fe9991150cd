/*
 * Sets up the PLANT_A_01 model as a map decoration named 植物A1, with a 32-unit cubic visible size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 植物A
  /// </summary>
  public class PlantMahou : MapAccessoryParameter
  {
    public PlantMahou()
    {
      Name = "植物A1";
      ModelPath = "thrts3/Model/ACC/PLANT_A/PLANT_A_01";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
