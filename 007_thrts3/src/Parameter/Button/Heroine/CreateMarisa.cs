/*
 * Defines the production button in slot 3 under hotkey W, whose CreateTarget behavior names the
 * Marisa unit parameter by type name.
 */
namespace thrts3.Parameter.Button.Heroine
{
  /// <summary>
  /// 生産ボタン
  /// </summary>
  class CreateMarisa : ButtonParameter
  {
    public CreateMarisa()
    {
      Name = "生産";
      PositionIndex = 3;
      IconPath = "thrts3/Image/Icon/MARISA.png";
      Behavior = ButtonBehavior.CreateTarget;
      TargetParameter = typeof(Unit.Heroine.Marisa).FullName;
      HotKey = "W";
    }
  }
}
