/*
 * Sets up the fourth PLANT_A map decoration, with its model path and a 32-unit cubic visible size.
 */
namespace thrts3.MapAccessory
{
  /// <summary>
  /// 植物A4
  /// </summary>
  public class PlantA4 : MapAccessoryParameter
  {
    public PlantA4()
    {
      Name = "植物A4";
      ModelPath = "thrts3/Model/ACC/PLANT_A/PLANT_A_04";
      VisibleSize = new Vector3DF(32, 32, 32);
    }
  }
}
