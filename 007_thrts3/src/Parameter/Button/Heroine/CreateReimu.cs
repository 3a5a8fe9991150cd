/*
 * Defines the production button in slot 2 under hotkey Q, whose CreateTarget behavior names the
 * Reimu unit parameter by type name.
 */
namespace thrts3.Parameter.Button.Heroine
{
  /// <summary>
  /// 生産ボタン
  /// </summary>
  class CreateReimu : ButtonParameter
  {
    public CreateReimu()
    {
      Name = "生産";
      PositionIndex = 2;
      IconPath = "thrts3/Image/Icon/REIMU.png";
      Behavior = ButtonBehavior.CreateTarget;
      TargetParameter = typeof(Unit.Heroine.Reimu).FullName;
      HotKey = "Q";
    }
  }
}
