/*
 * Configures the tower's projectile, a one-shot cannon-type bullet with its own range and attack
 * speed, which Tower refers to by full type name.
 */
using thrts3;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;

namespace thrts3
{
	namespace Parameter.Bullet
	{
		public class BulletTower : BulletParameter
		{
			public BulletTower()
			{
				ConstParam.SetBullet_OneShot(this);
				Effect = Effect = typeof(BULLET_ARCHER_FAIRLY).FullName;
				
				EffectOnHit = typeof(HIT_SMALL_WHITE).FullName;
				SEOnHit = typeof(HIT_ARROW).FullName;
				
				Type = BulletType.Cannon;
				DamageType = BulletDamageType.Normal;
				MaxRange = 256;
				AttackDelay = 1;
				AttackRigor = 0;
				AttackSpeed = 20;
				
				Speed   = ConstParam.BulletBuildingSpeed;
				Gravity = 0;
				// Multiplying by 1d makes the value a double, 9.0.
				Attack  = 9 * 1d;
			}
		}
	}
}
