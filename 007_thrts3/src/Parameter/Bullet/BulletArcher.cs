namespace thrts3.Parameter.Bullet
{
	public class BulletArcher:BulletParameter
	{
		/// <summary>
		/// Parabolic physical shot with range 192, strong against 翼兵 and 槍兵 and weak against 騎兵.
		/// </summary>
		public BulletArcher()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            Effect = Effect = typeof(thrts3.Parameter.Effect.BULLET_ARCHER_FAIRLY).FullName;
            EffectOnHit = typeof(thrts3.Parameter.Effect.HIT_SMALL_BLUE).FullName;
            SEOnHit = typeof(thrts3.Parameter.SE.HIT_ARROW).FullName;
            MotionDelay = 3;
            Type = BulletType.Parabola;
            DamageType = BulletDamageType.Physical;
            MaxRange = 192;
            AttackDelay = 14;
            AttackRigor = 2;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = ConstParam.BulletNormalGravity;
            Attack = 12;
            // The tag string must match a unit's Tag entry exactly; a negative value lowers damage
            // against that tag.
            DamageBonus.Add(new Bonus("槍兵",25));
            DamageBonus.Add(new Bonus("翼兵",50));
            DamageBonus.Add(new Bonus("騎兵",-35));
		}
	}
}
