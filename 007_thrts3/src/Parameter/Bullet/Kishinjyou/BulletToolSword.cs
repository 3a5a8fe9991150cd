/*
 * Defines the melee bullet for ToolSword: one-shot defaults, a red hit effect and sword sound,
 * range 16 and attack 24, which is the highest of the three tool bullets.
 */
using thrts3.Parameter.Effect;
namespace thrts3.Parameter.Bullet.Kishinjyou
{
    public class BulletToolSword : BulletParameter
    {
        public BulletToolSword()
        {
            ConstParam.SetBullet_OneShot(this);

            EffectOnHit = typeof(HIT_SMALL_RED).FullName;
            SEOnHit = typeof(SE.HIT_SWORD).FullName;

            MotionDelay = 3;
            Type = BulletType.Attack;
            DamageType = BulletDamageType.Non;
            MaxRange = 16.0f * 1.0f;

            AttackDelay = 6;
            AttackRigor = 2;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;

            Attack = 24;

            // The bonus is positive against "弓兵" (ToolArchery's Tag) and negative against "翼兵".
            DamageBonus.Add(new Bonus("弓兵", 25));
            DamageBonus.Add(new Bonus("翼兵", -35));
        }
    }
}
