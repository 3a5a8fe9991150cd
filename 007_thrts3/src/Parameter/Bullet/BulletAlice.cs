using thrts3.Parameter.Unit.Heroine;

namespace thrts3.Parameter.Bullet {
	public class BulletAlice:BulletParameter
	{
		/// <summary>
		/// Uses the shared unique motion and delay constants, with a straight shot since Gravity is
		/// 0.
		/// </summary>
		public BulletAlice()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            this.Effect = typeof(thrts3.Parameter.Effect.BULLET_ALICE).FullName;;
            this.MotionDelay = ConstParam.UniqueMotion;
            this.Type = BulletType.Parabola;
            this.DamageType = BulletDamageType.Physical;
            this.MaxRange = 160;
            this.AttackDelay = ConstParam.UniqueDelay;
            this.AttackRigor = 0;
            this.AttackSpeed = 20;
            this.Speed = ConstParam.BulletNormalSpeed;
            this.Gravity = 0;
            this.Attack = 26;
		}
	}
}
