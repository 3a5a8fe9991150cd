/*
 * Defines a magic star bullet with one-shot defaults, the BULLET_ALICE visual, range 16 * 7 = 112
 * and attack 24.
 */
using thrts3.Parameter.Effect;
namespace thrts3.Parameter.Bullet
{
    public class BulletSeija : BulletParameter
    {
        public BulletSeija()
        {
            ConstParam.SetBullet_OneShot(this);

            // EffectOnHit and SEOnHit are never set here, so they keep whatever SetBullet_OneShot
            // or the base class left.
            Effect = typeof(BULLET_ALICE).FullName;

            MotionDelay = ConstParam.UniqueMotion;
            Type = BulletType.Magic;
            DamageType = BulletDamageType.Star;
            MaxRange = 16.0f * 7.0f;

            AttackDelay = ConstParam.UniqueDelay;
            AttackRigor = 0;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = 0.0f;

            Attack = 24.0;
        }
    }
}
