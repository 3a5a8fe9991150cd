using ace;
using System;

namespace thrts3
{
    /// <summary>
    /// 状態異常エフェクトの処理。
    /// 
    /// 前提
    /// ・エフェクトの更新は毎フレームに行われる。
    /// ・エフェクト開始時に基になるユニットの座標を参照した参照が作られる。
    /// ・エフェクトはまずアップデート処理が行われて、ステータスアップデート処理が行われる。
    /// </summary>
    public class StatusEffect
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
        /// バフの発生者
        /// </summary>
        public WorkObject Generator;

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
        /// 回復時に再生成するか
        /// </summary>
        public bool IsEffectRestart = false;

        /// <summary>
        /// エフェクトが持続しているかどうかの記録
        /// </summary>
        internal bool exist = true;

        /// <summary>
        /// アップデートの処理を記述する仮想メソッド
        /// </summary>
        public virtual void OnUpdate() { }

        /// <summary>
        /// アップデートとは別に、ユニットのステータスに影響を与えすぎないような処理を記述する仮想メソッド。
        /// </summary>
        public virtual void OnStatusUpdate() { }

        /// <summary>
        /// エフェクトの更新時に呼ばれるメソッド。
        /// 
        /// 毎フレームで変化する値を基本的に更新する。
        /// ユニットの座標の参照もここで行われます。
        /// </summary>
        internal void Update()
        {
            // Duration 0 means no expiry. With Duration 3, OnUpdate runs at time 0, 1 and 2, and
            // the fourth call marks the effect expired.
            if( time < Duration || Duration == 0 )
            {
                // Only effects on Units follow their target, and stopped effects are not moved.
                if( IsTrack && o is Unit && effect != null && !effect.IsStopped )
                {
                    effect.Position = o.Position;
                }

                OnUpdate();
            }
            else
            {
                exist = false;
            }

            // time advances even after expiry; the manager removes the effect on this same update.
            time++;
        }
    }
}
