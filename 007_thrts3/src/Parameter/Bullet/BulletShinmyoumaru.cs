/*
 * Defines a magic star bullet with one-shot defaults, the BULLET_ALICE visual, range 160 and
 * attack 30.
 */
using thrts3.Parameter.Effect;
namespace thrts3.Parameter.Bullet
{
    public class BulletShinmyoumaru : BulletParameter
    {
        public BulletShinmyoumaru()
        {
            // This is called first, so each assignment below replaces anything it set in the same
            // field.
            ConstParam.SetBullet_OneShot(this);
            Effect = typeof(BULLET_ALICE).FullName;

            MotionDelay = ConstParam.UniqueMotion;
            Type = BulletType.Magic;
            DamageType = BulletDamageType.Star;
            MaxRange = 16.0f * 10.0f;

            AttackDelay = ConstParam.UniqueDelay;
            AttackRigor = 0;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = 0.0f;
            Attack = 30.0;
        }
    }
}
