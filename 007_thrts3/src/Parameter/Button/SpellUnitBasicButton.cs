/*
 * A base button that hands visibility, availability and execution over to a Spell owned by the
 * caster's faction. Each override finds the spell in u.faction.SpellManager.Spells by comparing
 * its FullName with TargetParameter, then calls IsShown or IsExec on it, or starts it with
 * SpellStart. The constructor's PositionIndex and HotKey are only defaults, because derived
 * constructors run afterwards and may reassign them.
 */
using System;

namespace thrts3.Parameter.Button
{
    /// <summary>
    /// スペル系ボタンのベース※直接使っていない
    /// </summary>
    class SpellUnitBasicButton : ButtonParameter
    {

        public SpellUnitBasicButton()
        {

            PositionIndex = 0;
            HotKey = "S";
        }

        /// <summary>
        /// スペルが表示されるかどうかは対象スペル側で決める
        /// </summary>
        public override bool IsShown(Object o)
        {
            base.IsShown(o);
            thrts3.Unit u = o as thrts3.Unit;
            thrts3.Spell spell = u.faction.SpellManager.Spells.Find(b => b.FullName == TargetParameter);

            return spell.IsShown();
        }

        public override bool IsEnabled(Object o)
        {
            if (o == null)
            {
                // With no object to inspect, the button reports enabled without looking up a
                // spell.
                return true;
            }

            thrts3.Unit u = o as thrts3.Unit;
            thrts3.Spell spell = u.faction.SpellManager.Spells.Find(b => b.FullName == TargetParameter);

            return spell.IsExec();
        }

        public override void ExecuteDirectly(Object o)
        {
            thrts3.Unit u = o as thrts3.Unit;
            thrts3.Spell spell = u.faction.SpellManager.Spells.Find(b => b.FullName == TargetParameter);

            // The caster's own position is the target.
            spell.SpellStart(u, u.Position);
        }

        public override void ExecuteWithPosition(Object o, Vector3DF position)
        {
            thrts3.Unit u = o as thrts3.Unit;
            thrts3.Spell spell = u.faction.SpellManager.Spells.Find(b => b.FullName == TargetParameter);

            spell.SpellStart(u, position);
        }
    }
}
