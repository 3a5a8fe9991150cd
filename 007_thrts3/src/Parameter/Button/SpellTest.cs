/*
 * Defines an OnlyExecute button in slot 0 under hotkey S with no TargetParameter. Its override
 * spawns an effect at the acting object's position.
 */
using System;

namespace thrts3.Parameter.Button
{
  /// <summary>
  /// 二重結界を発動するコマンド
  /// </summary>
  class SpellTest : ButtonParameter
  {
    public SpellTest()
    {
      Name = "二重結界";
      PositionIndex = 0;
      IconPath = "thrts3/Image/Icon/Normal.png";
      Behavior = ButtonBehavior.OnlyExecute;

      HotKey = "S";
    }

    /// <summary>
    /// 二重結界のエフェクトを生成します
    /// </summary>
    public override void ExecuteDirectly(Object o)
    {
      // The effect is looked up by the full type name of REIMU_NIZYUU through the object's own
      // world.
      o.World.EffectManager.Create(typeof(Effect.REIMU_NIZYUU).FullName, o.Position);
    }
  }
}
