/*
 * Defines a short-reach attack bullet: one-shot defaults, then a red hit effect and sword sound,
 * no damage type, range 16 and attack 26.
 */
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;

namespace thrts3.Parameter.Bullet
{
    public class BulletMeirin : BulletParameter
    {
        public BulletMeirin()
        {
            // No Effect is assigned below, so it keeps whatever this call or the base class left
            // in it.
            ConstParam.SetBullet_OneShot(this);
            EffectOnHit = typeof(HIT_SMALL_RED).FullName;
            SEOnHit = typeof(HIT_SWORD).FullName;

            MotionDelay = ConstParam.UniqueMotion;
            Type = BulletType.Attack;
            DamageType = BulletDamageType.Non;
            MaxRange = 16.0f * 1.0f;

            AttackDelay = ConstParam.UniqueDelay;
            AttackRigor = 0;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = 0.0f;

            Attack = 26.0;
        }
    }
}
