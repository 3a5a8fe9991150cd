using System;
using System.Collections.Generic;
using ace;

namespace thrts3
{
    /// <summary>
    /// ユニットのパラメータを表す。
    /// </summary>
    public class UnitParameter : ObjectParameter
    {
        /// <summary>
        /// Reference speed that Speed starts from; a unit left at its default moves at exactly this
        /// value.
        /// </summary>
        public const float BasisSpeed = 1.0f;

        /// <summary>
        /// MassModelを使用する。
        /// </summary>
        public bool IsMassModel = true;
        
        /// <summary>
        /// HPを取得、または設定する。
        /// </summary>
        public double HP;

        /// <summary>
        /// 半径を取得、または設定する。
        /// </summary>
        public float Radius;

        public float HpBarHeight;

        /// <summary>
        /// 生成ボタンの説明を取得、または設置する。
        /// </summary>
        public string ButtonDescription = string.Empty;

        /// <summary>
        /// 独自生成を取得、または設置する。（例：バアル神殿、ケツァルコアトル）
        /// </summary>
        public bool IsUnique;

        /// <summary>
        /// 人口占有数を取得、または設置する。（スラアン、脱穀機、戦車、工房、船）
        /// </summary>
        public int PopulationWeight = 1;

        /// <summary>
        /// 確保数を取得、または設定する。
        /// </summary>
        public int StationWeight = 1;

        /// <summary>
        /// Flags read elsewhere to classify the unit; the rendering code does not read them.
        /// </summary>
        public bool IsFarmer;

        public bool IsBattle;

        public bool IsLikeBuilding;

        /// <summary>
        /// コストを取得、または設定する。
        /// </summary>
        public int[] Costs = new int[4];
        
        /// <summary>
        /// タグを取得、または設定する。
        /// </summary>
        public string[] Tag = new string[0];

        /// <summary>
        /// 最大存在数を取得、または設定する。
        /// </summary>
        public int MaxExists = int.MaxValue;

        /// <summary>
        /// 生産キュー内の最大存在数を取得、または設定する。
        /// </summary>
        public int MaxExistsInQueue = int.MaxValue;

        /// <summary>
        /// 最大生産数を取得、または設定する。
        /// </summary>
        public int ConcurrentProductions = 1;

        /// <summary>
        /// 収容数を取得、または設定する。
        /// </summary>
        public int Capacity;

        public double DEF;

        public double BDEF;

        public double SDEF;

        /// <summary>
        /// 攻撃力を取得、または設定する。
        /// </summary>
        public float ATK;

        /// <summary>
        /// 射程を取得、または設定する。
        /// </summary>
        public float Range;

        /// <summary>
        /// 射程最小を取得、または設定する。
        /// </summary>
        public float MinRange;

        /// <summary>
        /// 視界を取得、または設定する。
        /// </summary>
        public float Sight;

        /// <summary>
        /// 速さを取得、または設定する。
        /// </summary>
        public float Speed = BasisSpeed;
        
        /// <summary>
        /// 優先度を取得、または設定する。
        /// </summary>
        public int RankPriority;

        /// <summary>
        /// 生成時間を取得、または設定する。
        /// </summary>
        public int MakingTime;

        /// <summary>
        /// 状態になれるかどうかを表すブール値を取得、または設定する。
        /// </summary>
        public bool CanState = true;

        /// <summary>
        /// スコアを取得、または設定する。
        /// </summary>
        public int Score = 50;

        /// <summary>
        /// 経験値倍率を取得、または設定する。
        /// </summary>
        public float ExpBonusRatio;

        /// <summary>
        /// Multiplier on damage; the default of 1.0 leaves damage unchanged.
        /// </summary>
        public float DamageRatio = 1.0f;

        /// <summary>
        /// 生産に必要なユニットの名前を取得、または設定する。
        /// </summary>
        public string[] RequireUnits = new string[0];

        /// <summary>
        /// 生産に必要な建物の名前を取得、または設定する。
        /// </summary>
        public string[] RequireBuildings = new string[0];

        /// <summary>
        /// 生産に必要な技術の名前を取得、または設定する。
        /// </summary>
        public string[] RequireTechnologies = new string[0];

        /// <summary>
        /// 生産に必要な時代を取得、または設定する。
        /// </summary>
        public int RequireAge = 1;

        /// <summary>
        /// 弾丸リストを取得、または設定する。
        /// </summary>
        public string[] Bullets = new string[0];
        
        /// <summary>
        /// 建設リストを取得、または設定する。
        /// </summary>
        public List<string> BuildingsMade = new List<string>();

        /// <summary>
        /// スペルカードの名前を取得、または設定する。
        /// </summary>
        public string[] Spells = new string[0];

        /// <summary>
        /// 生成時のエフェクトの名前を取得、または設定する。
        /// </summary>
        public string EffectOnCreating = string.Empty;

        /// <summary>
        /// 生成時の効果音の名前を取得、または設定する。
        /// </summary>
        public string SEOnCreating = string.Empty;

        /// <summary>
        /// 移動、攻撃、作業のモーション名を取得、または設定する。
        /// </summary>
        public string[] MoveMotionNames = new string[0];

        public string[] AttackMotionNames = new string[0];

        public string[] WorkMotionNames = new string[0];

        /// <summary>
        /// リソースの回収速度を取得、または設定する。
        /// </summary>
        public int[] ResourcesSpeed = new int[4];

        /// <summary>
        /// Fills every resource gathering speed with the same default so that unset entries are
        /// never zero.
        /// </summary>
        public UnitParameter()
        {
            for (int i = 0; i < ResourcesSpeed.Length; i++)
            {
                // Expressed in frames: with Define.FPS at 60 this would be 120 frames, two seconds
                // per gathering cycle.
                ResourcesSpeed[i] = Define.FPS * 2;
            }
        }

        /// <summary>
        /// 陣営に読み込まれた後、陣営固有の設定を加える。
        /// </summary>
        /// <param name="factionName">陣営のパラメータ名</param>
        public virtual void Inheritance(string factionName)
        {
        }
    }
}
