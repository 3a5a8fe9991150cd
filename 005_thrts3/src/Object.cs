/*
 * Base for everything placed in the world. It owns an engine-side RTS.Object, keeps position,
 * facing and motion state, and adds itself to World.PositionChangedObjects whenever one of those
 * actually changes. Subclasses override the parameter, tag, visibility and Update hooks. Vanish
 * plays destruction effects, adds the object to World.RemovedObjects and calls Terminate, which
 * disposes the engine object and marks the object as gone.
 */
namespace thrts3 {
    /// <summary>
    /// ゲーム世界に配置されるオブジェクトです。
    /// </summary>
    public class Object {
        protected Vector3DF position;
        private float frontAngle;
        private MotionState motionState;
        /// <summary>
        /// Cleared by Terminate and Vanish; Exists reports it.
        /// </summary>
        private bool exist = true;

        internal SyncInformation SyncInfo {
            get;
            private set;
        }

        /// <summary>
        /// 位置を取得、または設定します。
        /// </summary>
        public Vector3DF Position {
            get {
                return position;
            }
            set {
                if (position != value) {
                    this.World.PositionChangedObjects.Add(this);
                }
                position = value;
                // The engine object is moved on every set, even when the value is unchanged; its Y
                // comes from the world Z.
                RTSObject.SetPosition(new RTS.PointF(position.X, position.Z));
            }
        }

        /// <summary>
        /// 正面の角度を取得、または設定します。
        /// </summary>
        public float FrontAngle {
            get {
                return frontAngle;
            }
            set {
                if (frontAngle != value) {
                    this.World.PositionChangedObjects.Add(this);
                }
                frontAngle = value;
            }
        }

        internal MotionState MotionState {
            get {
                return motionState;
            }
            set {
                if (motionState != value) {
                    this.World.PositionChangedObjects.Add(this);
                    // Unlike Position and FrontAngle, the value is stored only when it differs.
                    motionState = value;
                }
            }
        }

        public int ID {
            get;
            private set;
        }

        /// <summary>
        /// ゲーム世界を取得します。
        /// </summary>
        public World World {
            get;
            private set;
        }

        internal RTS.Object RTSObject {
            get;
            private set;
        }

        internal Object(World world, Vector3DF position, int id) {
            this.World = world;
            // The field is set directly, so construction does not list the object as changed.
            this.position = position;
            this.ID = id;
            SyncInfo = new SyncInformation();
            SyncInfo.From = position;
            SyncInfo.To = position;
            SyncInfo.FrontAngleFrom = frontAngle;
            SyncInfo.FrontAngleTo = frontAngle;
            RTSObject = RTS.Object.Create(this.World.RTSWorld);
            // UserData links the engine object back to this one.
            RTSObject.UserData = this;
            RTSObject.SetPosition(new RTS.PointF(position.X, position.Z));
        }

        internal virtual ObjectParameter GetObjectParameter() {
            return null;
        }

        internal virtual System.Collections.Generic.List<string> Type() {
            return null;
        }

        protected void ChangeToMovableObject(float radius) {
            RTSObject.ChangeToMovableObject(radius);
        }

        protected void ChangeToFixedObject(float size) {
            RTSObject.ChangeToFixedObject(size);
        }

        internal virtual void Terminate() {
            if (!ReferenceEquals(RTSObject, null)) {
                // Clearing the reference lets overrides and a second call see that disposal has
                // already happened.
                RTSObject.Dispose();
                RTSObject = null;
            }
            exist = false;
        }

        public bool Exists() {
            return exist;
        }

        /// <summary>
        /// ゲーム世界から取り除きます。破壊時のエフェクトと効果音を出し、ビューに破棄を伝えます。
        /// </summary>
        internal void Vanish() {
            var parameter = GetObjectParameter();
            // Effects and sound use the position before Terminate runs, and the object is listed
            // as removed before its engine object is disposed.
            if (parameter != null && parameter.EffectOnDestroyed != "") World.EffectManager.Create(parameter.EffectOnDestroyed, position);
            if (parameter != null) World.SoundManager.PlaySE(parameter.SEOnDestroyed, position);
            exist = false;
            World.RemovedObjects.Add(this);
            Terminate();
        }

        public bool IsSearched(Faction faction) {
            // PlayerID is used as the index into per-faction data, so it has to match the
            // faction's place in World.Factions.
            return IsSearched(faction.PlayerID);
        }

        public bool IsShown(Faction faction) {
            return IsShown(faction.PlayerID);
        }

        internal virtual bool IsSearched(int factionIndex) {
            return true;
        }

        internal virtual bool IsShown(int factionIndex) {
            return true;
        }

        internal void UpdateSyncInformation() {
            // Moves the current snapshot into the previous one, as Bullet does.
            SyncInfo.From = SyncInfo.To;
            SyncInfo.To = position;
            SyncInfo.FrontAngleFrom = SyncInfo.FrontAngleTo;
            SyncInfo.FrontAngleTo = frontAngle;
        }

        internal virtual void Update() {
        }

        internal class SyncInformation {
            public ace.Vector3DF From;
            public ace.Vector3DF To;
            public float FrontAngleFrom;
            public float FrontAngleTo;
        }
    }
}
