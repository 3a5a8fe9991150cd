namespace thrts3.Parameter.Bullet
{
	public class BulletCavalry:BulletParameter
	{
		/// <summary>
		/// Melee hit with range 16 and base attack 24, double that of the other line units.
		/// </summary>
		public BulletCavalry()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            EffectOnHit = typeof(thrts3.Parameter.Effect.HIT_SMALL_RED).FullName;
            SEOnHit = typeof(thrts3.Parameter.SE.HIT_SWORD).FullName;;
            MotionDelay = 3;
            Type = BulletType.Direct;
            DamageType = BulletDamageType.Melee;
            MaxRange = 16;
            AttackDelay = 6;
            AttackRigor = 2;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Attack = 24;
            // Bonus against 弓兵 and penalty against 翼兵, as the matching tag strings require.
            DamageBonus.Add(new Bonus("弓兵",25));
            DamageBonus.Add(new Bonus("翼兵",-35));
		}
	}
}
