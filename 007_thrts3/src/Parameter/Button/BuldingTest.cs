/*
 * Defines the command button in slot 12 under hotkey B, using Portal behavior and targeting
 * HomeCenter by its full type name.
 */
namespace thrts3.Parameter.Button
{
  /// <summary>
  /// 建設のみのコマンド
  /// </summary>
  class BuldingTest : ButtonParameter
  {
    public BuldingTest()
    {
      Name = "拠点の建築";
      PositionIndex = 12;
      IconPath = "thrts3/Image/Icon/WORKER.png";
      Behavior = ButtonBehavior.Portal;
      // The target is stored as a type-name string, so moving or renaming HomeCenter changes the
      // value that gets stored here.
      TargetParameter = typeof(Building.Heroine.HomeCenter).FullName;
      HotKey = "B";
    }
  }
}
