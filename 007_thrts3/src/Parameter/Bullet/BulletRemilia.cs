/*
 * Bullet settings for Remilia's attack: a TargetArms shot doing Normal damage, with range 64 and
 * attack 30, using the shared unique motion and attack-delay constants.
 */
using System;

namespace thrts3.Parameter.Bullet
{
    public class BulletRemilia : BulletParameter
    {
        public BulletRemilia()
        {
            // This runs before the assignments below, so any property it also sets ends up with
            // the value assigned here.
            ConstParam.SetBullet_OneShot(this);
            Effect = typeof(Parameter.Effect.BULLET_ALICE).FullName;
            MotionDelay = ConstParam.UniqueMotion;
            Type = BulletType.TargetArms;
            DamageType = BulletDamageType.Normal;
            MaxRange = 64;
            AttackDelay = ConstParam.UniqueDelay;
            AttackRigor = 0;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Gravity = 0;
            Attack = 30;
        }
    }
}
