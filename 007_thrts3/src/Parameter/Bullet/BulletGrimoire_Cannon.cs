namespace thrts3.Parameter.Bullet
{
	public class BulletGrimoire_Cannon:BulletParameter
	{
		/// <summary>
		/// Heavy lob with range 288 and AttackSpeed 60, which is three times the line units' 20.
		/// </summary>
		public BulletGrimoire_Cannon()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            Effect = Effect = typeof(thrts3.Parameter.Effect.BULLET_GRIMOIRE_MORTAR).FullName;
            SEOnHit = typeof(thrts3.Parameter.SE.HIT_DROP).FullName;;
            EffectOnHit = typeof(thrts3.Parameter.Effect.HIT_GRIMOIRE_MORTAR).FullName;;
            Type = BulletType.Parabola;
            DamageType = BulletDamageType.Physical;
            MaxRange = 288;
            AttackDelay = 10;
            AttackRigor = 0;
            AttackSpeed = 60;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = ConstParam.BulletNormalGravity;
            Attack = 30;
            // Large bonuses against infantry tags and the largest against 建物.
            DamageBonus.Add(new Bonus("弓兵",150));
            DamageBonus.Add(new Bonus("槍兵",150));
            DamageBonus.Add(new Bonus("建物",400));
		}
	}
}
