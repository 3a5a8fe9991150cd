/*
 * Defines the bullet for ToolArchery: one-shot defaults, the arrow visual and hit sound, range 16
 * * 12 = 192, gravity from ConstParam, attack 12 and three tag bonuses.
 */
using thrts3.Parameter.Effect;

namespace thrts3.Parameter.Bullet.Kishinjyou
{
    public class BulletToolArchery : BulletParameter
    {
        public BulletToolArchery()
        {
            ConstParam.SetBullet_OneShot(this);

            Effect = Effect = typeof(BULLET_ARCHER_FAIRLY).FullName;
            EffectOnHit = typeof(HIT_SMALL_BLUE).FullName;
            SEOnHit = typeof(SE.HIT_ARROW).FullName;

            MotionDelay = 3;
            Type = BulletType.Magic;
            DamageType = BulletDamageType.Star;
            MaxRange = 16.0f * 12;

            AttackDelay = 14;
            AttackRigor = 2;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = ConstParam.BulletNormalGravity;

            Attack = 12;

            // The "槍兵" key equals ToolLance's Tag and "騎兵" equals ToolSword's Tag. The -35 for
            // "騎兵" is the only negative entry here.
            DamageBonus.Add(new Bonus("槍兵", 25));
            DamageBonus.Add(new Bonus("翼兵", 50));
            DamageBonus.Add(new Bonus("騎兵", -35));
        }
    }
}
