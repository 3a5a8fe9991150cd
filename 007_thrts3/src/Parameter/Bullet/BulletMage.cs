namespace thrts3.Parameter.Bullet
{
	public class BulletMage:BulletParameter
	{
		/// <summary>
		/// Straight shot with Gravity 0 and range 352.
		/// </summary>
		public BulletMage()
		{
            // Called first so that any field it sets is overridden by the assignments below.
            ConstParam.SetBullet_OneShot(this);
            Effect = "thrts3/Model/UNIT/WORKER_FAIRLY";
            Type = BulletType.Parabola;
            DamageType = BulletDamageType.Physical;
            MaxRange = 352;
            AttackDelay = 10;
            AttackRigor = 0;
            AttackSpeed = 60;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = 0;
            Attack = 12;
            // +200 against 魔兵; the penalties apply to 騎兵 and 翼兵.
            DamageBonus.Add(new Bonus("魔兵",200));
            DamageBonus.Add(new Bonus("騎兵",-35));
            DamageBonus.Add(new Bonus("翼兵",-35));
		}
	}
}
