/*
 * Fills in one bullet definition. The one-shot defaults come first. Then it sets the effect,
 * hit-effect and sound names as full type-name strings, magic star damage, timing, speed, attack
 * 32 and a "建物" bonus of 100.
 */
using thrts3.Parameter.Effect;
namespace thrts3.Parameter.Bullet
{
    public class BulletMarisa : BulletParameter
    {
        public BulletMarisa()
        {
            ConstParam.SetBullet_OneShot(this);

            Effect = typeof(BULLET_MARISA).FullName;
            EffectOnHit = typeof(HIT_SMALL_AQUA).FullName;
            SEOnHit = typeof(SE.HIT_BULLET_W).FullName;

            MotionDelay = ConstParam.UniqueMotion;
            Type = BulletType.Magic;
            DamageType = BulletDamageType.Star;
            // MaxRange works out to 16 * 7 = 112.
            MaxRange = 16.0f * 7.0f;

            AttackDelay = ConstParam.UniqueDelay;
            AttackRigor = 0;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = 0.0f;

            Attack = 32.0;

            DamageBonus.Add(new Bonus("建物", 100));
        }
    }
}
