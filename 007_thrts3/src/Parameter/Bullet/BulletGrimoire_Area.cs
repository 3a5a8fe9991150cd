/*
 * Configures a single-shot projectile with a range of 288, an attack of 36, and bonus damage
 * against three target labels.
 */
using System;

namespace thrts3.Parameter.Bullet
{
  /// <summary>
  /// 砲撃魔導書
  /// </summary>
  public class BulletGrimoire_Area : BulletParameter
  {
    public BulletGrimoire_Area()
    {
      // This call comes before the assignments below, so they overwrite any of the same fields
      // that it sets.
      ConstParam.SetBullet_OneShot(this);
      this.Effect = "thrts3/Model/UNIT/WORKER_FAIRLY";
      Type = BulletType.Bullet;
      DamageType = BulletDamageType.Shoot;
      MaxRange = 288;
      AttackDelay = 10;
      AttackRigor = 0;
      AttackSpeed = 60;
      Speed = 30;
      Attack = 36;

      // Each Bonus pairs a target label with a value; of the three here, 建物 gets the largest at
      // 400.
      DamageBonus.Add(new Bonus("弓兵", 150));
      DamageBonus.Add(new Bonus("槍兵", 150));
      DamageBonus.Add(new Bonus("建物", 400));

    }
  }
}
