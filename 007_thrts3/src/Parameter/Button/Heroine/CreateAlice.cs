/*
 * Defines the production button in slot 4 under hotkey E, whose CreateTarget behavior names the
 * Alice unit parameter by type name.
 */
namespace thrts3.Parameter.Button.Heroine
{
  /// <summary>
  /// 生産ボタン
  /// </summary>
  class CreateAlice : ButtonParameter
  {
    public CreateAlice()
    {
      Name = "生産";
      PositionIndex = 4;
      IconPath = "thrts3/Image/Icon/ALICE.png";
      Behavior = ButtonBehavior.CreateTarget;
      TargetParameter = typeof(Unit.Heroine.Alice).FullName;
      HotKey = "E";
    }
  }
}
