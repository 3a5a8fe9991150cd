namespace thrts3.Parameter.Bullet
{
	public class BulletGrimoire_Mortar:BulletParameter
	{
		/// <summary>
		/// Siege shot with AttackSpeed 100, the slowest cycle here.
		/// </summary>
		public BulletGrimoire_Mortar()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            Effect = Effect = typeof(thrts3.Parameter.Effect.BULLET_GRIMOIRE_BATTERINGRAM).FullName;
            SEOnHit = typeof(thrts3.Parameter.SE.HIT_FIREBALL).FullName;;
            EffectOnHit = typeof(thrts3.Parameter.Effect.HIT_GRIMOIRE_BATTERINGRAM).FullName;;
            Type = BulletType.Parabola;
            DamageType = BulletDamageType.Physical;
            MaxRange = 304;
            AttackDelay = 10;
            AttackRigor = 0;
            AttackSpeed = 100;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = ConstParam.BulletNormalGravity;
            Attack = 40;
            // The only bonus is against 建物, far above the others, so nearly all its value is
            // against buildings.
            DamageBonus.Add(new Bonus("建物",2900));
		}
	}
}
