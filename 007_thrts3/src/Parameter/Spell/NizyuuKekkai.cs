/*
 * Implements a spell that raises the defences of friendly units near the caster for as long as the
 * spell lasts, by an amount set by the spell level. NizyuuKekkai.OnUpdate runs the timeline from
 * its time counter. At 0 it shows the cut-in. At 8 it spawns NizyuuKekkaiEffectBullet on the
 * caster. After that, every fourth tick it scans a circle for friendly units. A unit that already
 * holds a NizyuuKekkaiStatusEffect has that effect extended; any other unit gets a new one
 * carrying the level's DefRate, which the effect applies to DEF, BDEF and SDEF on each status
 * update. OnStatusUpdate takes control away from the caster while time is 13 or less.
 */
using thrts3.Parameter.Effect;

namespace thrts3.Parameter.Spell
{

    public class NizyuuKekkai : SpellParameter
    {
        /// <summary>
        /// Radius of the friendly-unit scan: 12 * 16 = 192.
        /// </summary>
        float kekkaiSize = 12 * 16;

        /// <summary>
        /// Scan period in ticks. Each buff lasts AGAIN + 1 = 5 ticks, one more than the gap between
        /// scans, so a unit that stays in range is refreshed before its buff runs out.
        /// </summary>
        private const int AGAIN = 4;

        /// <summary>
        /// Defence increase in percent, indexed by spell level 1 to 4. Index 0 is never set, so it
        /// stays 0.
        /// </summary>
        double[] defences = new double[5];

        public NizyuuKekkai()
        {
            this.Description = "周囲の味方ユニットの防御力を上げる";
            // The spell lasts 25 * 16 = 400 ticks. The cooldown for each level is that duration
            // plus Define.FPS.
            this.SpellTime = 25 * 16;
            this.CoolTimes[1] = this.SpellTime + Define.FPS;
            this.CoolTimes[2] = this.SpellTime + Define.FPS;
            this.CoolTimes[3] = this.SpellTime + Define.FPS;
            this.CoolTimes[4] = this.SpellTime + Define.FPS;
            //このスペルカードのレベルごとの防御力上昇率
            this.defences[1] = 15;
            this.defences[2] = 30;
            this.defences[3] = 50;
            this.defences[4] = 60;
        }

        public override void OnUpdate(thrts3.Unit unit, ref int time, thrts3.Spell s)
        {
            base.OnUpdate(unit, ref time, s);
            if (time == 0)
            {
                //この値が下がるとカットインのロードが追いつかない
                unit.faction.ShowCutin("thrts3/Image/Cutin/REIMU.png");
            }
            if (time == 8)
            {
                //けっかい展開
                unit.World.EffectBulletManager.Create(new NizyuuKekkaiEffectBullet(), SpellTime - 12, unit.Position, unit);
            }
            // With time % 4 == 1 and time past 8, scans happen at ticks 9, 13, 17 and so on.
            if (time > 8 && time % AGAIN == 1)
            {	//攻撃範囲の味方ユニットの防御力を上げる（効果は2階の積み重ならない）
                // The group and mask must be set before GetHitCircle. GetHitObjects then returns
                // the hits of that query, limited to the caster faction's TeamFriend.
                Utls.SetGroup(1024u);
                Utls.SetMask(unit.faction.TeamFriend);
                Utls.GetHitCircle(unit.World, unit.Position.X, unit.Position.Z, kekkaiSize);

                foreach (var o in Utls.GetHitObjects(unit.World))
                {
                    var u = o as thrts3.Unit;
                    //effect再生中も効果を延長したい
                    if (u != null)
                    {
                        // A new effect is created only when ExtendTime returns false. A unit that
                        // already has the buff is extended by 5 ticks instead of receiving a
                        // second, stacked copy.
                        if (!u.StatusEffectManager_.ExtendTime(typeof(NizyuuKekkaiStatusEffect).FullName, AGAIN + 1))
                        {
                            var en = u.StatusEffectManager_.Create(new NizyuuKekkaiStatusEffect(), AGAIN + 1, u.Position, unit) as NizyuuKekkaiStatusEffect;
                            // The level picks the rate; for example, level 2 gives 30.
                            en.DefRate = this.defences[s.Level];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the caster from being controlled during the opening ticks, while time is 0 to 13,
        /// and gives control back from tick 14 on.
        /// </summary>
        public override void OnStatusUpdate(thrts3.Unit unit, int time, thrts3.Spell s)
        {
            if (time <= 13)
            {
                //詠唱に制約をかける
                unit.IsControl = false;
            }
            else
            {
                unit.IsControl = true;
            }
        }
    }

    /// <summary>
    /// The barrier visual. It is scaled by 1.5 and follows the caster, and it is created once at
    /// tick 8 with a lifetime of SpellTime - 12 = 388.
    /// </summary>
    public class NizyuuKekkaiEffectBullet : EffectBullet
    {
        public NizyuuKekkaiEffectBullet()
        {
            this.name = typeof(NizyuuKekkaiEffectBullet).FullName;
            this.EffectName = typeof(REIMU_NIZYUU).FullName;
            this.Scale = 1.50f;
            this.IsTrack = true;
            this.IsStopEffectRootOnVanish = true;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }
    }

    /// <summary>
    /// The per-unit buff created by NizyuuKekkai. DefRate is the percentage stored when the buff is
    /// created.
    /// </summary>
    public class NizyuuKekkaiStatusEffect : StatusEffect
    {

        public double DefRate;

        public NizyuuKekkaiStatusEffect()
        {
            this.name = typeof(NizyuuKekkaiStatusEffect).FullName;
            this.EffectName = typeof(REIMU_NIZYUU_AFFECTED).FullName;
            this.Scale = 1.0f;
            this.IsTrack = true;

            this.IsEffectRestart = false;
        }

        public override void OnStatusUpdate()
        {
            base.OnStatusUpdate();

            // Moves each defence toward 1 by DefRate percent of the remaining gap. For example,
            // DEF 0.1 at a rate of 30 becomes (1 - 0.1) * 0.3 + 0.1 = 0.37.
            this.o.DEF = (1 - this.o.DEF) * (this.DefRate / 100.0) + this.o.DEF;
            this.o.BDEF = (1 - this.o.BDEF) * (this.DefRate / 100.0) + this.o.BDEF;
            this.o.SDEF = (1 - this.o.SDEF) * (this.DefRate / 100.0) + this.o.SDEF;
        }
    }
}
