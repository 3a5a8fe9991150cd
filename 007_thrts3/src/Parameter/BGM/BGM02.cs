/*
 * Describes a background track by its display name, its ogg file path and its loop start point.
 */
namespace thrts3.Parameter.BGM
{
  /// <summary>
  /// フィールド02
  /// </summary>
  public class BGM02 : BGMParameter
  {
    public BGM02()
    {
      Name = "フィールド02";
      Path = "BGM/02.ogg";
      LoopStartingPoint = 16.0f;
    }
  }
}
