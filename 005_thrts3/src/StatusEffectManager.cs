/*
 * Keeps the status effects on one WorkObject and drives them each frame. Update decrements the
 * object's IsEffected counter and sets it back to 2 while any effect remains, so the counter
 * reaches 0 two updates after the last effect is removed. StatusUpdate runs each effect's
 * OnStatusUpdate as a separate pass. The remaining methods create, merge, pause, recreate and
 * clear effects and their visuals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ace;

namespace thrts3
{
    /// <summary>
    /// 状態異常マネージャ（WorkObjectが保持）
    /// 
    /// 前提
    /// 状態異常の効果を適用しているオブジェクトは「Effected＝１」を呼び出していなければならない。
    /// StatusUpdate処理がOnUpdate処理より先に来ているから。
    /// </summary>
    public class StatusEffectManager
    {
        private WorkObject o;
        private List<StatusEffect> effects = new List<StatusEffect>();

        public StatusEffectManager( WorkObject oo )
        {
            o = oo;
        }

        /// <summary>
        /// オブジェクト毎の状態異常処理
        /// 
        /// このクラスがもらった更新時間は２。
        /// つまり、１更新毎にEffectedのカウンタが１減らされる。
        /// </summary>
        public void Update()
        {
            if( o.IsEffected > 0 )
            {
                o.IsEffected--;
            }

            foreach( var it in effects )
            {
                // The counter is set inside the loop, so an empty list leaves the value
                // decremented above.
                o.IsEffected = 2;

                it.Update();

                if( it.effect != null && !it.exist )
                {
                    it.effect.Stop();
                }
            }

            // Pruning happens after the loop so the list is not modified during enumeration.
            // Finished effects have their visual stopped first.
            effects.RemoveAll( ( a ) => !a.exist );
        }

        public void StatusUpdate()
        {
            foreach( var it in effects )
            {
                it.OnStatusUpdate();
            }
        }


        public void Stop()
        {
            foreach( var it in effects )
            {
                if( it.effect != null )
                {
                    it.effect.Stop();
                }
            }
        }

        public void ReStart()
        {
            foreach( var it in effects )
            {
                // Recreates visuals at the object's current position only for effects with
                // IsEffectRestart false. Restartable effects get a fresh visual from ExtendTime
                // instead.
                if( it.EffectName != String.Empty && !it.IsEffectRestart && it.o != null )
                {
                    it.effect = it.o.World.EffectManager.Create( it.EffectName, it.o.Position, 0.0f, it.Scale );
                }
            }
        }

        public void Clear()
        {
            foreach( var it in effects )
            {
                if( it.effect != null ) it.effect.Stop();
            }

            effects.Clear();
        }

        public StatusEffect Create( StatusEffect statuseffect, int duration, Vector3DF position, WorkObject generator )
        {
            // 状態異常生成時に元ワークオブジェクトが死んでたら効果の生成を行わない
            // 一部の状態異常はあるので例外処理は存在するが
            if( o == null || !o.Exists() )
            {
                // Returns null for a missing owner or one that no longer exists, so callers must
                // handle a null result.
                return null;
            }

            statuseffect.o = o;
            // A duration of 0 makes the effect last until cleared, because StatusEffect.Update
            // treats 0 as unlimited.
            statuseffect.Duration = duration;
            effects.Add( statuseffect );
            if( statuseffect.EffectName != String.Empty )
            {
                statuseffect.effect = o.World.EffectManager.Create( statuseffect.EffectName, position, 0.0f, statuseffect.Scale);
            }

            return statuseffect;
        }

        /// <summary>
        /// すでに自分が受けている状態異常と同じ名前の状態異常がかぶった場合、
        /// それらの状態異常を一本化する処理
        /// </summary>
        public bool ExtendTime( string name, int duration )
        {
            // 状態異常生成時に元ワークオブジェクトが死んでたら効果の生成を行わない
            // 一部の状態異常はあるので例外処理は存在するが
            if( o == null || !o.Exists() )
            {
                // Returns true, the same value as a successful merge, when the owner is gone. A
                // caller that creates a new effect only on false therefore creates nothing.
                return true;
            }

            // Only the first effect with a matching name is extended. It gets the new duration and
            // its elapsed time restarts at 0. For example, 40 of 100 frames elapsed followed by
            // ExtendTime with 60 leaves 60 frames to run.
            StatusEffect e = o.StatusEffectManager_.effects.FirstOrDefault( a => a.name == name );
            if( e != null )
            {
                ExtendTime( e, duration );
                if( e.IsEffectRestart )
                {
                    if( e.effect != null ) e.effect.Stop();
                    if( e.EffectName != String.Empty ) e.effect = o.World.EffectManager.Create( e.EffectName, o.Position, 0.0f, e.Scale );
                }
                return true;
            }

            return false;
        }

        public void ExtendTime( StatusEffect effect, int duration )
        {
            effect.Duration = duration;
            effect.time = 0;
        }

    }
}
