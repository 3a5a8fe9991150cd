using thrts3.Parameter.Unit;

namespace thrts3.Parameter.Bullet
{
	public class BulletScout:BulletParameter
	{
		/// <summary>
		/// Attack 1 with no bonuses; the damage is negligible.
		/// </summary>
		public BulletScout()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            Effect = Effect = typeof(thrts3.Parameter.Effect.BULLET_SCOUT_FAIRY).FullName;
            EffectOnHit = typeof(thrts3.Parameter.Effect.HIT_SMALL_RED).FullName;
            SEOnHit = typeof(thrts3.Parameter.SE.HIT_BULLET_S).FullName;
            MotionDelay = 4;
            Type = BulletType.Parabola;
            DamageType = BulletDamageType.Physical;
            MaxRange = 48;
            AttackDelay = 10;
            AttackRigor = 0;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = ConstParam.BulletNormalGravity;
            Attack = 1;
		}
	}
}
