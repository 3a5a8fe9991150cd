/*
 * Describes the 魔法の森 background track by its ogg file path and a fractional loop start point.
 */
namespace thrts3.Parameter.BGM
{
  /// <summary>
  /// 魔法の森
  /// </summary>
  public class MagicalForest : BGMParameter
  {
    public MagicalForest()
    {
      Name = "魔法の森";
      Path = "BGM/MagicalForest.ogg";
      LoopStartingPoint = 1.55f;
    }
  }
}
