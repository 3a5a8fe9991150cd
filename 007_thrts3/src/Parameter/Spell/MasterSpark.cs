/*
 * Runs a timed beam spell together with its visual and status pieces. MasterSpark's constructor
 * fills per-level tables for range, cooldown, damage and bonus lists at indexes 1 to 4. OnUpdate
 * turns the caster toward the target on every tick. At tick 0 it shows a cut-in and fixes the beam
 * angle, and at tick 8 it spawns a MasterSparkEffectBullet. On later hit ticks it damages each
 * unit and building inside a rectangle ahead of the caster, and OnStatusUpdate clears IsControl on
 * every call.
 */
using System.Collections.Generic;
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Unit.Heroine;
namespace thrts3.Parameter.Spell
{
    public class MasterSpark : SpellParameter
    {
        /// <summary>
        /// The effect spawns at tick 8. Hits fire on ticks above 8 where time % 8 == 8 / 4 == 2,
        /// that is 10, 18, 26 and so on.
        /// </summary>
        private const int AGAIN = 8;
        /// <summary>
        /// Kept on this parameter object between updates. It is set only at tick 0 and reused as
        /// the rectangle angle for every hit.
        /// </summary>
        private float FrontAngle;
        /// <summary>
        /// Both arrays are indexed by spell level. Only levels 1 to 4 are filled, so damages[0]
        /// stays 0 and bonuses[0] stays null.
        /// </summary>
        private int[] damages = new int[5];
        private List<Bonus>[] bonuses = new List<Bonus>[5];

        /// <summary>
        /// Width 160 and length 320. The length feeds both MaxRanges (320 * 0.9 = 288) and the hit
        /// rectangle.
        /// </summary>
        private Vector3DF sparkSize = new Vector3DF(16.0f * 10.0f, 0, 16.0f * 20.0f);
        public MasterSpark()
        {
            Description = "指定した方向にダメージを与えるレーザーを発射する。";
            // Every level's max range is 0.9 of the laser length (Z of sparkSize).
            MaxRanges[1] = sparkSize.Z * 0.9f;
            MaxRanges[2] = sparkSize.Z * 0.9f;
            MaxRanges[3] = sparkSize.Z * 0.9f;
            MaxRanges[4] = sparkSize.Z * 0.9f;

            SpellTime = 90;
            // The cooldown covers the whole 90-tick SpellTime and then Define.FPS more ticks.
            CoolTimes[1] = SpellTime + Define.FPS * 1; ;
            CoolTimes[2] = SpellTime + Define.FPS * 1; ;
            CoolTimes[3] = SpellTime + Define.FPS * 1; ;
            CoolTimes[4] = SpellTime + Define.FPS * 1; ;

            bonuses[1] = new List<Bonus>();
            bonuses[1].Add(new Bonus("建物", 900));
            bonuses[2] = new List<Bonus>();
            bonuses[2].Add(new Bonus("建物", 900));
            bonuses[3] = new List<Bonus>();
            bonuses[3].Add(new Bonus("建物", 900));
            bonuses[4] = new List<Bonus>();
            bonuses[4].Add(new Bonus("建物", 900));

            // Damage per hit step rises by 5 per level, from 10 at level 1 to 25 at level 4.
            damages[1] = 10;
            damages[2] = 15;
            damages[3] = 20;
            damages[4] = 25;
        }
        public override void OnUpdate(thrts3.Unit unit, ref int time, thrts3.Spell s)
        {
            base.OnUpdate(unit, ref time, s);

            // This runs every tick, so the caster keeps facing TargetPos even though the rectangle
            // angle stays fixed.
            unit.ChangeDirection(s.TargetPos);

            if (time == 0)
            {
                unit.faction.ShowCutin("thrts3/Image/Cutin/MARISA.png");

                FrontAngle = Utls.GetAnglePI(s.TargetPos.X - unit.Position.X, s.TargetPos.Z - unit.Position.Z);
            }
            //中間エフェクトを入れる。
            if (time == AGAIN)
            {
                float angle = Utls.GetAngle(s.TargetPos.X - unit.Position.X, s.TargetPos.Z - unit.Position.Z);
                // With SpellTime at 90, the integer sum is 90 - 8 - 4 = 78.
                unit.World.EffectBulletManager.Create(new MasterSparkEffectBullet(), SpellTime - 16 / 2 - 4 , unit.Position, unit, angle);
            }
            //当り判定を生成する。
            if (time > AGAIN && time % AGAIN == AGAIN / 4)
            {
                // The group and the mask are set just before the rectangle query and hit-object
                // read below. The mask comes from the caster faction's TeamOthers.
                Utls.SetGroup(3072u);
                Utls.SetMask(unit.faction.TeamOthers);

                Vector3DF front = new Vector3DF(s.TargetPos.X - unit.Position.X, 0, s.TargetPos.Z - unit.Position.Z);
                front.Normalize();

                Vector3DF centerPosition = new Vector3DF(unit.Position.X + front.X * (sparkSize.Z / 2.0f),
                                                         0,
                                                         unit.Position.Z + front.Z * (sparkSize.Z / 2.0f));

                float extat = 16.0f;
                // The point is pulled back by extat / 2 = 8 while the length grows by 16 to 336.
                // If these values give the centre, the box runs from 16 behind the caster to 320
                // ahead.
                Utls.GetHitRectangle(
                    unit.World,
                    centerPosition.X - front.X * extat / 2.0f, centerPosition.Z - front.Z * extat / 2.0f,
                    sparkSize.X, sparkSize.Z + extat, FrontAngle);

                foreach (Object o in Utls.GetHitObjects(unit.World))
                {
                    thrts3.Unit t = o as thrts3.Unit;
                    thrts3.Building b = o as thrts3.Building;

                    // Hit objects that are neither a unit nor a building get no effect, sound or
                    // damage.
                    if (t != null || b != null)
                    {
                        unit.World.EffectManager.Create(typeof(HIT_SMALL_GREEN).FullName, o.Position, 0.0f, 1.0f);
                        unit.World.SoundManager.PlaySE(typeof(SE.HIT_FIREBALL).FullName, o.Position);
                    }

                    if (t != null)
                    {
                        // For example, a level 3 cast deals 20 as Spell damage to each object hit
                        // on each step, with the "建物" 900 bonus list.
                        t.BeDamaged(unit, damages[s.Level], bonuses[s.Level], BulletDamageType.Spell);
                    }
                    if (b != null)
                    {
                        b.BeDamaged(unit, damages[s.Level], bonuses[s.Level], BulletDamageType.Spell);
                    }
                }
            }
        }

        public override void OnStatusUpdate(thrts3.Unit unit, int time, thrts3.Spell s)
        {
            // This runs on every status update, so control stays off for as long as the status
            // keeps calling it.
            unit.IsControl = false;
        }
    }

    public class MasterSparkEffectBullet : EffectBullet
    {
        public MasterSparkEffectBullet()
        {
            name = typeof(MasterSparkEffectBullet).FullName;
            EffectName = typeof(MARISA_MASTER).FullName;
            Scale = 1.5f;
            IsTrack = true;
            IsStopEffectRootOnVanish = true;
        }
        public override void OnUpdate()
        {
            base.OnUpdate();
        }
    }

    public class MasterSparkStatusEffect : StatusEffect
    {
        public MasterSparkStatusEffect()
        {
            name = typeof(MasterSparkStatusEffect).FullName;
            EffectName = typeof(MARISA_MASTER).FullName;
            Scale = 1.5f;
            IsTrack = true;
            IsEffectRestart = false;
        }
        public override void OnStatusUpdate()
        {
            base.OnStatusUpdate();
            // It is written after the base call, so 0.99 is the value o.DEF holds when this method
            // returns.
            o.DEF = 0.99;
        }
    }
}
