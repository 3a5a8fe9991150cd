/*
 * Defines the doll's magic star bullet: one-shot defaults, the doll visual, aqua hit effect and
 * sound, fixed delays of 4 and 9, range 16 * 6 = 96 and attack 12.
 */
using thrts3.Parameter.Effect;

namespace thrts3.Parameter.Bullet
{
    public class BulletShanghai_Doll : BulletParameter
    {
        public BulletShanghai_Doll()
        {
            ConstParam.SetBullet_OneShot(this);

            Effect = Effect = typeof(BULLET_SHANGHAI_DOLL).FullName;
            EffectOnHit = typeof(HIT_SMALL_AQUA).FullName;
            SEOnHit = typeof(SE.HIT_BULLET_W).FullName;

            MotionDelay = 4;
            Type = BulletType.Magic;
            DamageType = BulletDamageType.Star;
            MaxRange = 16.0f * 6.0f;

            AttackDelay = 9;
            AttackRigor = 0;
            AttackSpeed = 20;
            // Gravity is not assigned, so it keeps whatever SetBullet_OneShot or the base class
            // left.
            Speed = ConstParam.BulletNormalSpeed;

            Attack = 12;
        }
    }
}
