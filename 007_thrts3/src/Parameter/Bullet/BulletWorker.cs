/*
 * Bullet settings for the worker's weak attack: a TargetArms shot doing Normal damage, with range
 * 96 and attack 2, firing every 10 after a motion delay of 4.
 */
using System;

namespace thrts3.Parameter.Bullet
{
    public class BulletWorker : BulletParameter
    {
        public BulletWorker()
        {
            ConstParam.SetBullet_OneShot(this);
            EffectOnHit = typeof(Effect.HIT_SMALL_WHITE).FullName;
            SEOnHit = typeof(SE.HIT_BULLET_W).FullName;
            MotionDelay = 4;
            // Here Effect holds a model path string, whereas the hit effect and hit sound above,
            // and the other bullets' Effect, store type full names.
            Effect = "thrts3/Model/UNIT/WORKER_FAIRLY";
            Type = BulletType.TargetArms;
            DamageType = BulletDamageType.Normal;
            MaxRange = 96f;
            AttackDelay = 10;
            AttackRigor = 0;
            AttackSpeed = 20;
            Speed = ConstParam.BulletNormalSpeed;
            Attack = 2;
        }
    }
}
