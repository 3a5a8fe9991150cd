/*
 * Defines the command button in slot 12 under hotkey T, whose TECHNOLOGY behavior names the
 * LevelupFactionToNormal technology by type name.
 */
namespace thrts3.Parameter.Button
{
  /// <summary>
  /// テクノロジー施設によって充足されるコマンド
  /// </summary>
  class TechnologyTest : ButtonParameter
  {
    public TechnologyTest()
    {
      Name = "勢力レベルNormalへのアップグレード";
      PositionIndex = 12;
      IconPath = "thrts3/Image/Icon/Normal.png";
      Behavior = ButtonBehavior.TECHNOLOGY;
      TargetParameter = typeof(Technology.LevelupFactionToNormal).FullName;
      HotKey = "T";
    }
  }
}
