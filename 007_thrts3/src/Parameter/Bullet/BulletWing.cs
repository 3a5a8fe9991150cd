namespace thrts3.Parameter.Bullet
{
	public class BulletWing:BulletParameter
	{
		/// <summary>
		/// Short parabolic throw with range 80.
		/// </summary>
		public BulletWing()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            Effect = Effect = typeof(thrts3.Parameter.Effect.BULLET_WING_FAIRY).FullName;
            EffectOnHit = typeof(thrts3.Parameter.Effect.HIT_SMALL_GREEN).FullName;;
            SEOnHit = typeof(thrts3.Parameter.SE.HIT_JAVELIN).FullName;;
            MotionDelay = 4;
            Type = BulletType.Parabola;
            DamageType = BulletDamageType.Physical;
            MaxRange = 80;
            AttackDelay = 10;
            AttackRigor = 3;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = ConstParam.BulletNormalGravity;
            Attack = 12;
            // It hits 騎兵 and 魔兵 hard and does less to 作業兵.
            DamageBonus.Add(new Bonus("騎兵",150));
            DamageBonus.Add(new Bonus("魔兵",150));
            DamageBonus.Add(new Bonus("作業兵",-50));
		}
	}
}
