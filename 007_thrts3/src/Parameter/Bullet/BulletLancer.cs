namespace thrts3.Parameter.Bullet
{
	public class BulletLancer:BulletParameter
	{
		/// <summary>
		/// Short direct melee hit with range 40.
		/// </summary>
		public BulletLancer()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            Effect = "thrts3/Model/UNIT/WORKER_FAIRLY";
            EffectOnHit = typeof(thrts3.Parameter.Effect.HIT_SMALL_GREEN).FullName;
            SEOnHit = typeof(thrts3.Parameter.SE.HIT_SPEAR).FullName;
            MotionDelay = 3;
            Type = BulletType.Direct;
            DamageType = BulletDamageType.Melee;
            MaxRange = 40;
            AttackDelay = 5;
            AttackRigor = 2;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Attack = 12;
            // +100 against 騎兵 and -35 against 弓兵; the 建物 bonus applies to targets tagged as
            // buildings.
            DamageBonus.Add(new Bonus("騎兵",100));
            DamageBonus.Add(new Bonus("弓兵",-35));
            DamageBonus.Add(new Bonus("建物",150));
		}
	}
}
