/*
 * Bullet settings for Sakuya's attack: the same shape as Remilia's bullet, but with range 160
 * instead of 64 and attack 26 instead of 30.
 */
using System;

namespace thrts3.Parameter.Bullet
{
    public class BulletSakuya : BulletParameter
    {
        public BulletSakuya()
        {
            // This runs first, so every assignment below overrides whatever it set for that
            // property.
            ConstParam.SetBullet_OneShot(this);
            Effect = typeof(Parameter.Effect.BULLET_ALICE).FullName;
            MotionDelay = ConstParam.UniqueMotion;
            Type = BulletType.TargetArms;
            DamageType = BulletDamageType.Normal;
            MaxRange = 160f;
            AttackDelay = ConstParam.UniqueDelay;
            AttackRigor = 0;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed ;
            Gravity = 0;
            Attack = 26;
        }
    }
}
