using ace;
using System;

namespace thrts3
{
    /// <summary>
    /// 背景エフェクトの処理。
    /// 
    /// 前提
    /// ・エフェクトの更新は毎フレームに行われる。
    /// ・エフェクト開始時に基になるユニットの座標を参照した参照が作られる。
    /// ・エフェクトはまずアップデート処理が行われる。
    /// </summary>
    public class EffectBullet
    {
        /// <summary>
        /// エフェクトの表示名称（別に効果と関係ない。バフネーム）
        /// </summary>
        public string name = String.Empty;

        /// <summary>
        /// エフェクトの名称
        /// </summary>
        public string EffectName = String.Empty;

        /// <summary>
        /// 大きさ
        /// </summary>
        public float Scale = 1.0f;

        /// <summary>
        /// エフェクトの参照
        /// </summary>
        public Effect effect;

        /// <summary>
        /// 対象のキャラクタ
        /// </summary>
        public WorkObject o;

        /// <summary>
        /// 持続時間
        /// このフレーム数を経過すると自動で消滅する。
        /// </summary>
        public int Duration;

        /// <summary>
        /// 経過時間
        /// エフェクトの発生からどれだけ経過したか
        /// </summary>
        public int time;

        /// <summary>
        /// エフェクトのアップデート時に参照を動かすかどうか。
        /// </summary>
        public bool IsTrack = true;

        /// <summary>
        /// 対象が消滅した場合に、すでに発生している背景エフェクトを停止するかどうか
        /// これがｔｒｕｅの場合、Durationに0以外を代入しないと弾丸は永続する。
        /// </summary>
        public bool IsStopEffectRootOnVanish = false;

        /// <summary>
        /// エフェクトが持続しているかどうかの記録
        /// </summary>
        internal bool exist = true;

        /// <summary>
        /// アップデートの処理を記述する仮想メソッド
        /// </summary>
        public virtual void OnUpdate() { }

        /// <summary>
        /// エフェクトの更新時に呼ばれるメソッド。
        /// 
        /// 毎フレームで変化する値を基本的に更新する。
        /// ユニットの座標の参照もここで行われます。
        /// </summary>
        internal void Update()
        {
            // Vanishing is checked before duration, so with the flag set a target's disappearance
            // ends even a permanent bullet.
            if( IsStopEffectRootOnVanish && ( o == null || !o.Exists() ) )
            {
                exist = false;
            }
            else if( time < Duration || Duration == 0 )
            {
                // Unlike StatusEffect, the position is updated without checking whether the effect
                // has stopped.
                if( IsTrack && o is Unit && effect != null )
                {
                    effect.Position = o.Position;
                }

                OnUpdate();

            }
            else
            {
                exist = false;
            }

            time++;
        }
    }
}
