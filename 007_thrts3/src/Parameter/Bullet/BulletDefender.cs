using thrts3.Parameter.Unit;

namespace thrts3.Parameter.Bullet
{
	public class BulletDefender:BulletParameter
	{
		/// <summary>
		/// Archer-style shot with longer range (288) and no tag bonuses.
		/// </summary>
		public BulletDefender()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            Effect = Effect = typeof(thrts3.Parameter.Effect.BULLET_ARCHER_FAIRLY).FullName;
            EffectOnHit = typeof(thrts3.Parameter.Effect.HIT_SMALL_BLUE).FullName;
            SEOnHit = typeof(thrts3.Parameter.SE.HIT_ARROW).FullName;
            MotionDelay = 3;
            Type = BulletType.Parabola;
            DamageType = BulletDamageType.Physical;
            MaxRange = 288;
            AttackDelay = 14;
            AttackRigor = 2;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = ConstParam.BulletNormalGravity;
            Attack = 15;
		}
	}
}
