/*
 * Owns the live EffectBullet list for one world and advances every bullet each frame. Create sets
 * the bullet's target and duration, registers it, and spawns its visual through the world's
 * EffectManager when EffectName is non-empty. Update ticks each bullet, stops the visual root of
 * any bullet that has ended, then removes ended bullets.
 */
using System;
using System.Collections.Generic;
using ace;

namespace thrts3
{
    /// <summary>
    /// エフェクトマネージャ（ｍａｐが保持）
    /// </summary>
    public class EffectBulletManager
    {
        private World world;
        private List<EffectBullet> bullets = new List<EffectBullet>();

        public EffectBulletManager( World w )
        {
            world = w;
        }

        /// <summary>
        /// オブジェクト毎のエフェクト処理
        /// </summary>
        public void Update()
        {
            foreach( EffectBullet it in bullets )
            {
                it.Update();

                // Durationが０の場合、強制終了が行われないと永遠にエフェクトが消えない。
                if( it.effect != null && !it.exist )
                {
                    it.effect.StopRoot();
                }
            }

            // Pruning happens after the loop, because a List cannot be modified while foreach is
            // enumerating it.
            bullets.RemoveAll( ( a ) => !a.exist );
        }

        public EffectBullet Create( EffectBullet bullet,int duration, Vector3DF position, WorkObject o, float angle = 0.0f )
        {
            bullet.o = o;
            bullet.Duration = duration;
            bullets.Add( bullet );

            if( bullet.EffectName != String.Empty )
            {
                bullet.effect = world.EffectManager.Create( bullet.EffectName, position, angle, bullet.Scale );
            }

            return bullet;
        }
    }
}
