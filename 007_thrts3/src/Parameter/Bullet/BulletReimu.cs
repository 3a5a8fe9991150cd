/*
 * Sets up the one attack bullet that the Reimu unit fires: a one-shot, magical lump projectile
 * with a range of 10 * 16 = 160, no gravity and an attack of 26.
 */
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Unit;

namespace thrts3.Parameter.Bullet
{
    public class BulletReimu : BulletParameter
    {
		public BulletReimu()
		{
			// This call comes first, so any field it sets that is also assigned below ends up with
			// the later value.
			ConstParam.SetBullet_OneShot(this);
			this.Effect = typeof(BULLET_REIMU).FullName;
			EffectOnHit = typeof(HIT_SMALL_RED).FullName;
			SEOnHit = typeof(HIT_BULLET_W).FullName;
			MotionDelay = ConstParam.UniqueMotion;
			Type = BulletType.Lump;
			DamageType = BulletDamageType.Magical;
			MaxRange = 10 * 16;
			AttackDelay = ConstParam.UniqueDelay;
			AttackRigor = 0;
			AttackSpeed = 20;
			Speed = ConstParam.BulletNormalSpeed;
			Gravity = 0;
			Attack = 26;
		}
	}
}
