/*
 * Configures a single-shot projectile that reaches farther than the area grimoire's bullet (416
 * against 288) but travels more slowly.
 */
using System;

namespace thrts3.Parameter.Bullet
{
  /// <summary>
  /// 破城魔導書
  /// </summary>
  public class BulletGrimoire_Break : BulletParameter
  {
    public BulletGrimoire_Break()
    {
      // This call comes before the assignments below, so they overwrite any of the same fields
      // that it sets.
      ConstParam.SetBullet_OneShot(this);
      this.Effect = "thrts3/Model/UNIT/WORKER_FAIRLY";
      Type = BulletType.Bullet;
      DamageType = BulletDamageType.Shoot;
      MaxRange = 416;
      AttackDelay = 10;
      AttackRigor = 0;
      AttackSpeed = 100;
      Speed = 20;
      Attack = 40;

      // The only bonus is against 建物, and it is far larger than any bonus in the area grimoire's
      // bullet.
      DamageBonus.Add(new Bonus("建物", 2900));

    }
  }
}
