/*
 * Holds one faction's runtime state for a spell: level, cooldown, charge and the unit casting it.
 * SpellStart binds a caster and restarts the cooldown and charge. SpellManager calls Update every
 * frame and calls SpellUpdate while IsUsing is set. SpellUpdate drives Parameter.OnUpdate until
 * SpellTime is reached or the caster is gone, and SpellEnd then releases the caster. IsShown and
 * IsExec decide whether the spell may be offered and afforded.
 */
namespace thrts3
{
    /// <summary>
    /// スペル処理
    /// </summary>
    public class Spell
    {
        /// <summary>
        /// スペルレベル
        /// </summary>
        public int Level;

        /// <summary>
        /// これを使用しているテクノロジー
        /// </summary>
        public string FullName;

        /// <summary>
        /// スペルを依頼したユニット
        /// </summary>
        public Unit unit;

        /// <summary>
        /// Faction情報
        /// </summary>
        public Faction faction;

        /// <summary>
        /// スペルパラメータ
        /// </summary>
        public SpellParameter Parameter { get; private set; }

        /// <summary>
        /// 使用中か
        /// </summary>
        public bool IsUsing;

        /// <summary>
        /// スペル先の指定
        /// </summary>
        public Vector3DF TargetPos;

        /// <summary>
        /// スペル実行時間
        /// </summary>
        public int Time;

        /// <summary>
        /// クールタイムカウンタ
        /// </summary>
        public int CoolTimeCounter;

        /// <summary>
        /// チャージ完了時間カウンタ
        /// </summary>
        public int ChargeTimeCounter;

        /// <summary>
        /// スペル初期化
        /// </summary>
        /// <param name="param"></param>
        public Spell( string fullName, SpellParameter param, Faction fac )
        {
            // With a null param, every field keeps its default and Parameter stays null, so
            // SpellStart and SpellUpdate would throw on it.
            if( param != null )
            {
                Parameter = param;
                Level = 1;
                CoolTimeCounter = 0;
                // Charge starts at full length, so a new spell needs ChargeTime frames of
                // countdown, or enough resources to pay Cost, before IsExec allows it.
                ChargeTimeCounter = param.ChargeTime;
                faction = fac;
                FullName = fullName;
            }
        }

        /// <summary>
        /// クールタイムを更新する。
        /// </summary>
        public void Update()
        {
            if( CoolTimeCounter > 0 ) CoolTimeCounter--;
            // Charge counts down only at a positive level, while cooldown counts down regardless
            // of level.
            if( ChargeTimeCounter > 0 && Level > 0 ) ChargeTimeCounter--;

            // A spell being cast ends as soon as its caster is null, no longer exists, or is
            // escaping, even before SpellTime elapses.
            if( unit == null || !unit.Exists() || unit.IsEscaping )
            {
                if( IsUsing )
                {
                    SpellEnd();
                }
            }
        }

        /// <summary>
        /// スペルを発動する。
        /// </summary>
        public void SpellStart( Unit u, Vector3DF pos )
        {
            if( IsUsing ) return;

            Time = 0;
            IsUsing = true;
            unit = u;
            TargetPos = pos;
            // CoolTimes is indexed by Level, so it needs an entry for each reachable level. For
            // example, Level 1 reads CoolTimes[1].
            CoolTimeCounter = Parameter.CoolTimes[ Level ];
            ChargeTimeCounter = Parameter.ChargeTime;

            // The caster's NowSpell points back to this spell until SpellEnd clears it and sets
            // IsControl back to true.
            unit.NowSpell = this;
        }

        /// <summary>
        /// スペルを終了する。
        /// </summary>
        public void SpellEnd()
        {
            IsUsing = false;

            if( unit != null )
            {
                unit.NowSpell = null;
                unit.IsControl = true;
            }

            unit = null;
        }

        /// <summary>
        /// スペル処理をアップデートする。
        /// </summary>
        public void SpellUpdate()
        {
            unit.IsEffected = 2;

            if( unit == null || !unit.Exists() || unit.IsEscaping )
            {
                SpellEnd();
                return;
            }

            // OnUpdate receives Time by ref and may change it. The spell then ends only when the
            // incremented Time equals SpellTime exactly. For example, with SpellTime 30, the spell
            // ends on the update that moves Time from 29 to 30.
            Parameter.OnUpdate( unit, ref Time, this );

            Time++;
            if( Time == Parameter.SpellTime )
            {
                SpellEnd();
            }
        }

        /// <summary>
        /// スペルを表示できるか。
        /// </summary>
        /// <returns></returns>
        public bool IsShown()
        {
            if( Level == 0 ) return false;

            if( CoolTimeCounter > 0 ) return false;

            if( IsUsing ) return false;

            return true;
        }

        /// <summary>
        /// スペルは実行可能か（資源が足りているか）
        /// </summary>
        /// <returns></returns>
        public bool IsExec()
        {
            // While charging, the spell can run only if resource index 3 covers Cost. Once fully
            // charged, it needs no resources.
            if( ChargeTimeCounter > 0 )
            {
                if( faction.Resources[ 3 ] >= Parameter.Cost ) return true;

                return false;
            }

            return true;
        }
    }
}
