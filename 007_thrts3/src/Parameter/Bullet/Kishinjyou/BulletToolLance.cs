/*
 * Defines the melee bullet for ToolLance: one-shot defaults, a model path as Effect, a green hit
 * effect and spear sound, range 16 * 2.5 = 40, attack 12 and three tag bonuses.
 */
using thrts3.Parameter.Effect;
namespace thrts3.Parameter.Bullet.Kishinjyou
{
    public class BulletToolLance : BulletParameter
    {
        public BulletToolLance()
        {
            ConstParam.SetBullet_OneShot(this);

            Effect = "thrts3/Model/UNIT/WORKER_FAIRLY";

            EffectOnHit = typeof(HIT_SMALL_GREEN).FullName;
            SEOnHit = typeof(SE.HIT_SPEAR).FullName;

            MotionDelay = 3;
            Type = BulletType.Attack;
            DamageType = BulletDamageType.Non;
            MaxRange = 16.0f * 2.5f;

            AttackDelay = 5;
            AttackRigor = 2;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;

            Attack = 12;

            // "騎兵" is ToolSword's Tag and "弓兵" is ToolArchery's Tag. The "建物" value of 150 is the
            // largest bonus among the bullets here.
            DamageBonus.Add(new Bonus("騎兵", 100));
            DamageBonus.Add(new Bonus("弓兵", -35));
            DamageBonus.Add(new Bonus("建物", 150));
        }
    }
}
