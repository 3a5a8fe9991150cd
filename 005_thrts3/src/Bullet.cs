/*
 * Simulates a projectile flying from a generator toward a target or a fixed point, and reports its
 * changes for display. The constructor copies the bullet parameter's attack and ranges through
 * clamping setters and takes a position snapshot for SyncInfo. Each Update runs the Updating
 * handlers while the world can progress, then Fly, then counts the tick. Fly either moves one step
 * along a gravity arc or, on arrival, applies damage or reports a miss, sets IsVanished and raises
 * Vanished. UpdateSyncInformation moves the current snapshot into the previous one.
 */
using System.Collections.Generic;
using RTS;

namespace thrts3 {
    /// <summary>
    /// 飛翔体です。
    /// </summary>
    public class Bullet {
        /// <summary>
        /// ゲーム世界を取得します。
        /// </summary>
        public World World {
            get;
            protected set;
        }

        private int drawPriority;

        protected Vector3DF position;
        protected float frontAngle;

        internal SyncInformation SyncInfo {
            get;
            private set;
        }

        private Vector2DF maptipPos;
        private Vector2DF positionOnScreen;
        /// <summary>
        /// 親を取得します。
        /// </summary>
        public Object Generator {
            get;
            private set;
        }

        private Object target;
        public Faction faction;

        private float attack;
        private float minRange;
        private float maxRange;
        private float radius;

        /// <summary>
        /// Number of updates so far; Fly treats 0 as the launch tick.
        /// </summary>
        private int time;

        /// <summary>
        /// 弾丸が移動する距離
        /// </summary>
        private float range;
        /// <summary>
        /// 誘導弾の場合に使用するプロパティ
        /// </summary>
        public Vector3DF posTargetFirst;
        /// <summary>
        /// 弾丸の向き
        /// </summary>
        public Vector3DF Vector;
        /// <summary>
        /// ヒット時に実行されるメソッド
        /// </summary>
        public System.Action<Bullet, Object> OnHit;
        /// <summary>
        /// 外れ時に実行されるメソッド
        /// </summary>
        public System.Action<Bullet> OnMiss;

        // <summary> 更新時に呼ばれる処理。 </summary>
        private System.Action<Bullet> ar;
        // <summary> 消滅時に呼ばれる処理。 </summary>
        private System.Action<Bullet> at;
        // <summary> 最後の攻撃対象。 </summary>
        public Object LastHit;
        // <summary> 消滅直前の位置。 </summary>
        public Vector3DF LastHitPosition;

        public Vector3DF Position {
            get {
                return position;
            }
            set {
                if (this.position != value) {
                    // Only an actual change records the bullet here, but Update records it on
                    // every tick anyway.
                    this.World.ChangedBullets.Add(this);
                }
                this.position = value;
            }
        }

        public float FrontAngle {
            get {
                return frontAngle;
            }
            set {
                if (frontAngle != value) {
                    this.World.ChangedBullets.Add(this);
                }
                frontAngle = value;
            }
        }

        public int ID {
            get;
            protected set;
        }

        internal class SyncInformation {
            public ace.Vector3DF From;
            public ace.Vector3DF To;
            public float FrontAngleFrom;
            public float FrontAngleTo;
            public ace.Vector3DF FirstPos; //誘導弾用
            public ace.Vector3DF TargetPos; //誘導弾用
            public float During; //誘導弾用
            public float CurrentTime;
        }

        internal void UpdateSyncInformation() {
            // The old To becomes From, so From and To hold the last two snapshots. TargetPos
            // follows the target only while one is set.
            SyncInfo.From = SyncInfo.To;
            SyncInfo.To = this.position;
            SyncInfo.FrontAngleFrom = SyncInfo.FrontAngleTo;
            SyncInfo.FrontAngleTo = frontAngle;
            if (target != null) {
                SyncInfo.TargetPos = target.Position;
            }
            SyncInfo.CurrentTime = time;
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="world"></param>
        /// <param name="posi">生成時座標</param>
        /// <param name="id"></param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="vel">移動増加量</param>
        /// <param name="generator">親WorkObject</param>
        /// <param name="target">攻撃対象(nullの場合は直進)</param>
        /// <param name="atk">攻撃力</param>
        public Bullet(World world, Vector3DF posi, int id, BulletParameter parameter, Vector3DF vel, float range, WorkObject generator, Object target, int atk) {
            this.World = world;
            this.position = posi;
            this.ID = id;
            SyncInfo = new SyncInformation();
            SyncInfo.From = this.position;
            SyncInfo.To = this.position;
            SyncInfo.FrontAngleFrom = frontAngle;
            SyncInfo.FrontAngleTo = frontAngle;
            // Each velocity component is cut toward zero to a multiple of 1/16: 0.37 becomes 5/16
            // = 0.3125, and -0.37 becomes -0.3125.
            int vx = (int)(vel.X * 16);
            int vy = (int)(vel.Y * 16);
            int vz = (int)(vel.Z * 16);
            vel.X = vx / 16f;
            vel.Y = vy / 16f;
            vel.Z = vz / 16f;

            this.Parameter = parameter;
            this.Generator = generator;
            // generator must not be null, because its faction is read here.
            this.faction = generator.faction;
            this.target = target;
            // The field already holds posi, so this setter call sees no change and does not add
            // the bullet to ChangedBullets.
            this.Position = posi;
            SyncInfo.FirstPos = posi;
            this.Vector = vel;
            SyncInfo.During = 10;
            if (target != null) {
                SyncInfo.TargetPos = target.Position;
            }
            this.Rotation = 0;
            this.time = 0;



            // These values pass through the setters below, so negative ranges and radius become 0
            // and the attack keeps two decimals.
            this.Attack = (float)Parameter.Attack;
            this.MaxRange = Parameter.MaxRange;
            this.MinRange = Parameter.MinRange;
            this.Radius = Parameter.Radius;
            this.range = range;
        }
        /// <summary>
        ///  攻撃値を取得、または設定します。
        ///  小数点以下第3位以下は切り捨てられ、負の値は0になります。
        /// </summary>
        public float Attack {
            get {
                return this.attack;
            }
            set {
                // 12.349 becomes 12.34, and -3 becomes 0.
                this.attack = System.Math.Max((float)System.Math.Floor(value * 100) / 100, 0);
            }
        }

        /// <summary>
        /// 最小射程を取得、または設定します。
        /// </summary>
        public float MinRange {
            get {
                return this.minRange;
            }
            set {
                this.minRange = System.Math.Max(value, 0);
            }
        }

        /// <summary>
        /// 最大射程を取得、または設定します。
        /// </summary>
        public float MaxRange {
            get {
                return this.maxRange;
            }
            set {
                this.maxRange = System.Math.Max(value, 0);
            }
        }

        public float Radius {
            get {
                return this.radius;
            }
            set {
                this.radius = System.Math.Max(value, 0);
            }
        }

        public void SetPosition(Vector3DF p) {
            this.Position = p;
        }

        /// <summary>
        /// 側面から見たときの、水平方向の角度をラジアンで取得します。
        /// </summary>
        public float Rotation_rad {
            get;
            set;
        }

        /// <summary>
        /// 側面から見たときの、水平方向の角度を取得します。
        /// </summary>
        public float Rotation {
            get {
                // The sign flips between degrees and radians: a Rotation of 90 stores -π/2
                // radians.
                return (float)(-1f * Rotation_rad * 180 / System.Math.PI);
            }
            set {
                Rotation_rad = (float)(-1f * value * System.Math.PI / 180);
            }
        }

        /// <summary>
        /// パラメータを取得します。
        /// </summary>
        public BulletParameter Parameter {
            get;
            private set;
        }

        /// <summary>
        /// 更新時に呼ばれます。
        /// </summary>
        public void Update() {
            // Handlers run only while the world can progress, but the flight step and the tick
            // count run regardless.
            if (this.World.CanProgressGames() && this.ar != null) {
                this.ar(this);
            }
            Fly();
            time++;
            this.World.ChangedBullets.Add(this);
        }

        /// <summary>
        /// 消えたかどうか(BulletManagerが更新の後で取り除く)。
        /// </summary>
        internal bool IsVanished;

        /// <summary>
        /// 目標(目標を追わない弾は発射時の目標の位置)へ1更新にSpeedずつ飛び、重力(Gravity)で弧を描きます。
        /// 近接攻撃と目標に直接当たる武器はすぐに届きます。届いた位置で目標に当たれば命中、でなければ外れで、どちらも消えます。
        /// </summary>
        private void Fly() {
            // A vanished bullet does nothing more, though Update still counts the tick.
            if (IsVanished) return;
            if (time == 0) {
                // Without a target, the fixed point lies range lengths of the constructor's
                // velocity ahead. It is read before Vector is replaced by the vertical speed just
                // below.
                posTargetFirst = target != null ? target.Position : position + Vector * range;
            }
            // The bullet follows a live target only while the target exists and the bullet is not
            // NonTargeting; otherwise it keeps the point fixed at launch.
            var aim = target != null && target.Exists() && Parameter.Exact != BulletExact.NonTargeting ? target.Position : posTargetFirst;
            var dx = aim.X - position.X;
            var dz = aim.Z - position.Z;
            // Only horizontal distance counts; height is handled through Vector.Y.
            var rest = (float)System.Math.Sqrt(dx * dx + dz * dz);
            var speed = Parameter.Speed;
            // With rest 100 and Speed 10, the flight takes 10 updates and the first vertical speed
            // is 4.5 times Gravity, falling by Gravity each step.
            if (time == 0) {
                // 着くまでの更新数で、Yが元の高さに戻る初速
                Vector = new Vector3DF(0, Parameter.Gravity * ((float)System.Math.Ceiling(rest / speed) - 1) / 2, 0);
            }

            // A distance of 0 lands here when Speed is not negative, so the division by rest below
            // is not reached with rest 0. Arrival snaps to the aim point at height 0.
            if (rest <= speed || Parameter.Type == BulletType.Attack || Parameter.Type == BulletType.TargetArms) {
                Position = new Vector3DF(aim.X, 0, aim.Z);
                var t = target as WorkObject;
                // Only a WorkObject that still exists and whose IsHit accepts the aim point takes
                // damage. WorkObject's own IsHit returns false, so only types that override it can
                // be hit.
                if (t != null && t.Exists() && t.IsHit(aim.X, aim.Z, Radius)) {
                    LastHit = t;
                    // Generator is passed as a Unit, which is null when a building fired; the
                    // attack is truncated to an int.
                    t.BeDamaged(Generator as Unit, (int)Attack, Parameter.DamageBonus, Parameter.DamageType);
                    if (Parameter.EffectOnHit != string.Empty) World.EffectManager.Create(Parameter.EffectOnHit, position);
                    if (Parameter.SEOnHit != string.Empty) World.SoundManager.PlaySE(Parameter.SEOnHit, position);
                    if (OnHit != null) OnHit(this, t);
                } else if (OnMiss != null) {
                    OnMiss(this);
                }
                // Position here is the aim point set above.
                LastHitPosition = position;
                IsVanished = true;
                if (at != null) at(this);
                return;
            }

            // The angle is in degrees, measured from +Z toward +X: moving along +X gives 90.
            FrontAngle = (float)(System.Math.Atan2(dx, dz) / System.Math.PI * 180.0);
            // Horizontal movement is exactly Speed along the unit direction toward the aim. Height
            // changes by the current vertical speed, which then drops by Gravity.
            Position = new Vector3DF(position.X + dx / rest * speed, position.Y + Vector.Y, position.Z + dz / rest * speed);
            Vector.Y -= Parameter.Gravity;
        }

        /// <summary>
        /// 更新時に呼ばれる。
        /// </summary>
        public event System.Action<Bullet> Updating {
            add {
                System.Action<Bullet> prev;
                System.Action<Bullet> current = this.ar;

                // The new delegate is stored only if ar still equals the value it was built from;
                // otherwise the loop retries with the newer value.
                do {
                    prev = current;
                    System.Action<Bullet> n = (System.Action<Bullet>)System.Delegate.Combine(prev, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.ar, n, prev);
                } while (current != prev);
            }
            remove {
                System.Action<Bullet> prev;
                System.Action<Bullet> current = this.ar;

                do {
                    prev = current;
                    System.Action<Bullet> n = (System.Action<Bullet>)System.Delegate.Remove(prev, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.ar, n, prev);
                } while (current != prev);
            }
        }

        /// <summary>
        /// 衝突が完了して、消えた際に呼ばれます。
        /// </summary>
        public event System.Action<Bullet> Vanished {
            add {
                System.Action<Bullet> prev;
                System.Action<Bullet> current = this.at;

                // The same retry loop as Updating, applied to at.
                do {
                    prev = current;
                    System.Action<Bullet> n = (System.Action<Bullet>)System.Delegate.Combine(prev, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.at, n, prev);
                } while (current != prev);
            }
            remove {
                System.Action<Bullet> prev;
                System.Action<Bullet> current = this.at;

                do {
                    prev = current;
                    System.Action<Bullet> n = (System.Action<Bullet>)System.Delegate.Remove(prev, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.at, n, prev);
                } while (current != prev);
            }
        }

        List<object> Hit = new List<object>();
        List<int> Hittime = new List<int>();
    }
}
