/*
 * Adds faction ownership, hit points, defences, stationed units and a status effect manager to the
 * base object. HP writes are clamped and added to World.HPChangedObjects, and BeDamaged turns an
 * attack into HP loss using the target's tags and the defence that matches the damage type.
 */
using System.Collections.Generic;

namespace thrts3 {
    /// <summary>
    /// 陣営に属し、作業を行うオブジェクトです。
    /// </summary>
    public class WorkObject : Object {
        public int RFrame;
        private int hp;
        public Faction faction;
        internal int maxHP;
        internal float attackUnitmaxRange;
        internal float attackBuildingmaxRange;
        internal float attackUnitminRange;
        internal float attackBuildingminRange;
        public double DEF;
        public double BDEF;
        public double SDEF;
        protected float sight;
        public int StationCount;
        public bool IsStay;
        private float speed;
        private int hitTime;

        public int[] Warnedtime {
            get;
            set;
        }

        public int[] DamageStore {
            get;
            set;
        }

        public bool CanStateNow {
            get {
                return canStateNow;
            }
            set {
                canStateNow = value;
            }
        }

        /// <summary>
        /// 駐留しているユニットを取得します。
        /// </summary>
        public Unit[] StayedUnits {
            get {
                return StationList.ToArray();
            }
            set {
            }
        }

        /// <summary>
        /// 駐留しているユニットの数を取得します。
        /// </summary>
        public int StayedUnitCount {
            get {
                if (StationList == null) {
                    return 0;
                }
                return StationList.Count;
            }
        }

        public Dictionary<string, object> UserValues {
            get;
            set;
        }

        /// <summary>
        /// 体力を取得、または設定します。
        /// 0から最大体力までに収められます。
        /// </summary>
        public int HP {
            get {
                return hp;
            }
            set {
                // maxHP must be set before HP: 150 with maxHP 100 stores 100, and -5 stores 0.
                // Every write is listed, even one that leaves the value unchanged.
                hp = value > 0 ? System.Math.Min(maxHP, value) : 0;
                this.World.HPChangedObjects.Add(this);
            }
        }

        public float attackTime = float.MaxValue / 4;
        public int attackingTime = int.MaxValue / 4;
        public ushort[] StationFrame = new ushort[4];
        private bool canStateToOther = true;
        private bool canStateNow = true;
        public List<Unit> StationList = new List<Unit>();
        public sbyte TargetrType = -1;

        /// <summary>
        /// 状態異常を受けている間は正(StatusEffectManagerが更新ごとに1減らす)。
        /// </summary>
        public int IsEffected;

        public StatusEffectManager StatusEffectManager_ { get; private set; }

        internal WorkObject(World world, Vector3DF position, int id) :
            base(world, position, id) {
            // Each work object gets its own manager, which BuildingManager updates each tick for
            // buildings.
            StatusEffectManager_ = new StatusEffectManager(this);
        }

        /// <summary>
        /// Objects that do not override this are never hit by bullets.
        /// </summary>
        public virtual bool IsHit(float posX, float posY, float radius) {
            return false;
        }

        /// <summary>
        /// 攻撃を受けます。ダメージは、特徴ごとの補正(百分率)を掛け、種類に応じた防御(Melee:DEF, Ranged:BDEF, Spell:SDEF)で減らします。
        /// </summary>
        /// <param name="attacker">攻撃したユニット</param>
        /// <param name="damage">ダメージ</param>
        /// <param name="bonuses">対象の特徴ごとの補正</param>
        /// <param name="damageType">ダメージの種類</param>
        public void BeDamaged(Unit attacker, int damage, List<Bonus> bonuses, BulletDamageType damageType) {
            double value = damage;
            // Type() gives the target's tags; the base Object returns null, which skips all
            // bonuses.
            var types = Type();
            if (types != null && bonuses != null) {
                foreach (var bonus in bonuses) {
                    // Bonuses multiply: damage 100 with a matching +50 bonus gives 150.
                    if (types.Contains(bonus.name)) value *= (100 + bonus.damage) / 100.0;
                }
            }

            double def = 0;
            if (damageType == BulletDamageType.Melee) def = DEF;
            if (damageType == BulletDamageType.Ranged) def = BDEF;
            if (damageType == BulletDamageType.Spell) def = SDEF;
            // Defence acts as a fraction: 150 ranged damage with BDEF 0.25 removes Ceiling(112.5)
            // = 113 HP. Damage types other than the three listed use no defence.
            HP -= (int)System.Math.Ceiling(value * (1 - def));
        }
    }
}
