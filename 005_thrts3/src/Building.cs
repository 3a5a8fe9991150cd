/*
 * Models a placed building: its construction state, hit points during construction, sight on the
 * shared map, which factions have seen it, and its production and research queue. The constructor
 * registers a fixed obstacle with the engine, derives State from the clamped Progress and adds the
 * view range to the map; Construct later moves Progress and State forward. Each Update sends any
 * pending view change to the map, records factions that can now see the grid cell, and works the
 * queue once the building is complete. Population capacity follows completion: it is added in the
 * constructor or in Construct, and subtracted by BuildingManager.Remove.
 */
using System.Linq;
using System.Collections.Generic;
using RTS;

namespace thrts3 {
    /// <summary>
    /// 建物です。
    /// </summary>
    public class Building : WorkObject {
        /// <summary>
        /// 建物および建物生産における作業状態を取得します。
        /// </summary>
        internal BuildingStatus State {
            get;
            private set;
        }

        /// <summary>
        /// 建物が作業中の資源を取得、または設定します。
        /// </summary>
        public Resource CollectingResource {
            get;
            set;
        }

        /// <summary>
        /// 建物が完成しているか。
        /// </summary>
        public bool IsComplete {
            get {
                // Define.ProgressComplete is the completed-progress value; the constructor uses the same
                // constant to choose the Build state.
                return Progress == Define.ProgressComplete;
            }
        }

        /// <summary>
        /// 視野を取得、または設定します。
        /// </summary>
        public float Sight {
            get {
                // Full sight when built, half while under construction, none while only planned; a
                // sight of 10 gives 10, 5 and 0.
                if (State == BuildingStatus.Build) {
                    return sight;
                } else if (State == BuildingStatus.UnderConstruction) {
                    return sight / 2f;
                }
                return 0;
            }
            private set {
                // Only a real change marks the view as changed; Update then sends nextViewing to
                // the map.
                if (sight != value) {
                    isViewingChanged = true;
                    sight = value;
                    nextViewing.Radius = this.Sight;
                }
            }
        }

        /// <summary>
        /// マップチップ上の位置を取得します。
        /// </summary>
        public Vector2DF MaptipPos {
            get;
            private set;
        }

        /// <summary>
        /// この建物のキューを取得します。
        /// </summary>
        public ActionQueue QueueCollection {
            get;
            private set;
        }

        /// <summary>
        /// 建物の名前を取得します。
        /// </summary>
        public string Name {
            get;
            private set;
        }

        /// <summary>
        /// クリックされる幅を取得します。
        /// </summary>
        public int ClickedWidth {
            get;
            private set;
        }

        /// <summary>
        /// クリックされる高さを取得します。
        /// </summary>
        public int ClickedHeight {
            get;
            private set;
        }

        /// <summary>
        /// 生産した兵士、農民の集合地点と、それを使うかどうかを取得、または設定します。
        /// </summary>
        public Vector3DF GatherPointForArmy;
        public Vector3DF GatherPointForWorker;
        public bool IsGatherPointForArmyEnabled;
        public bool IsGatherPointForWorkerEnabled;

        /// <summary>
        /// 更新されるたび、ユニットを生産したときに呼ばれます。
        /// </summary>
        public event System.Action<Building> Updated;
        public event System.Action<Building, Unit> UnitCreated;

        /// <summary>
        /// この建物のインデックスを取得します。
        /// </summary>
        public int Index {
            get;
            private set;
        }

        internal Building(World world, Vector3DF position, int id, BuildingParameter param, Faction fac, float prog, int idx) :
            base(world, position, id)
        {
            this.Parameter = param;
            this.faction = fac;
            // Progress at or past the completion value (missions pass 1000000000) is a finished
            // building.
            this.Progress = System.Math.Min(prog, Define.ProgressComplete);
            this.Index = idx;
            this.QueueCollection = new ActionQueue();
            // maxHP is set before any HP write, because the HP setter clamps to it.
            this.maxHP = (int)param.HP;
            this.DEF = param.DEF;
            this.BDEF = param.BDEF;
            this.SDEF = param.SDEF;
            
            // 障害物を設置
            float size = param.Size * Define.GridSize;
            // The obstacle is param.Size grid cells wide, the same width as the view rectangle set
            // below.
            ChangeToFixedObject(size);
            RTSObject.SetSpeed(0);
            RTSObject.SetCollisionGroup(1);
            RTSObject.SetCollisionMask(1 | Define.BuildingMask);
            RTSObject.SetObjectType((int)(Define.BuildingMask | fac.TeamFriend));

            uint pathfindGroup = 1;
            RTSObject.SetPathfindingIndex(0);
            RTSObject.SetPathfindingMask(pathfindGroup);
            RTSObject.SetHit(true);
            
            SearchedBuilding = new bool[this.World.Factions.Length];
            for (int i = 0; i < SearchedBuilding.Length; i++) {
                SearchedBuilding[i] = false;
            }

            // The position is read back from the engine after its Update: the engine's X and Y
            // become X and Z, with height 0. The grid index and view centre below use this value.
            RTSObject.Update();
            RTS.PointF p = RTSObject.GetPosition();
            this.Position = new Vector3DF(p.X, 0, p.Y);

            // Both unfinished states start at 1 HP; Construct later adds HP in proportion to
            // progress.
            if (Progress == Define.ProgressComplete) {
                this.HP = maxHP;
                State = BuildingStatus.Build;
                fac.ActualMaxSupply += param.Supply;
            } else {
                if (Progress > 0) {
                    this.HP = 1;
                    State = BuildingStatus.UnderConstruction;
                } else {
                    this.HP = 1;
                    State = BuildingStatus.ConstructionPlanned;
                }
            }
			this.UserValues = new Dictionary<string, object>();

            this.Warnedtime = new int[world.Factions.Length];
            this.DamageStore = new int[world.Factions.Length];

            for (int i = 0; i < this.Warnedtime.Length; i++) {
                this.Warnedtime[i] = 0;
            }
            for (int i = 0; i < this.DamageStore.Length; i++) {
                this.DamageStore[i] = 0;
            }

            // Truncation picks the cell that contains the position, so X at 2.5 grid sizes gives
            // index 2.
            gridIndex.X = (int)(this.Position.X / Define.GridSize);
            gridIndex.Y = (int)(this.Position.Z / Define.GridSize);

            
            // Sight's getter depends on State, so State has to be set first. The setter's change
            // to nextViewing is overwritten when nextViewing is copied from currentViewing below.
            this.Sight = param.Sight;
            this.currentViewing.Center.X = this.Position.X;
            this.currentViewing.Center.Y = this.Position.Z;
            this.currentViewing.Radius = this.Sight;
            this.currentViewing.Width = param.Size * Define.GridSize;
            this.currentViewing.Height = param.Size * Define.GridSize;
            // The view belongs to one player, marked as the bit at PlayerID; player 3 gives 8.
            this.currentViewing.Players = 1 << fac.PlayerID;

            // Both copies start equal, and isViewingChanged is reset because the Sight setter
            // above may have set it.
            this.nextViewing = currentViewing;

            this.World.RTSWorld.Map.AddView(ref currentViewing);
            isViewingChanged = false;


            // A faction counts as having seen the building from the start if it is on the same
            // team or the cell is already shown to it. Inside Building, entries only change from
            // false to true.
            isSearched = new bool[world.Factions.Count()];
            for (int i = 0; i < isSearched.Count(); i++) {
                isSearched[i] = Helper.IsSameTeam(fac, world.Factions[i]);
            }

            for (int i = 0; i < isSearched.Count(); i++) {
                if (!isSearched[i]) {
                    isSearched[i] = world.Map.IsShownArea(world.Factions[i], gridIndex);
                }
            }
        }

        internal override void Update() {
            base.Update();
            // X, Yの視野情報を更新
            if (isViewingChanged) {
                // The new range is passed together with the old one, then becomes the current one.
                this.World.RTSWorld.Map.ChangeView(ref nextViewing, ref currentViewing);
                currentViewing = nextViewing;
                isViewingChanged = false;
            }

            for (int i = 0; i < isSearched.Count(); i++) {
                if (!isSearched[i]) {
                    isSearched[i] = this.World.Map.IsShownArea(this.World.Factions[i], gridIndex);
                }
            }

            // A finished building works its queue (production) at its faction's work speed.
            if (IsComplete) QueueCollection.Update(faction.WorkSpeed);

            if (Updated != null) Updated(this);
        }

        /// <summary>
        /// 建設を進めます。体力は進行度合に応じて増え、完成すると完成状態で生成された建物と同じく人口上限を加えます。
        /// </summary>
        internal void Construct(float amount) {
            // HP grows by the change in maxHP's share of progress. Each side is truncated
            // separately, so the steps add up without drift: with maxHP 1000, going from a quarter
            // to half of ProgressComplete adds 250. Damage taken during construction stays
            // subtracted.
            float before = Progress;
            var state = State;
            Progress = System.Math.Min(Progress + amount, Define.ProgressComplete);
            HP += (int)(maxHP * Progress / Define.ProgressComplete) - (int)(maxHP * before / Define.ProgressComplete);
            // Any call, even with an amount of 0, turns a planned building into one under
            // construction.
            State = IsComplete ? BuildingStatus.Build : BuildingStatus.UnderConstruction;
            // Supply, sight and the view change only on a state transition, so further calls in
            // the same state change nothing else.
            if (State == state) return;
            if (IsComplete) faction.ActualMaxSupply += Parameter.Supply;
            // The sight follows the state; the view is sent the model of the new state.
            nextViewing.Radius = this.Sight;
            isViewingChanged = true;
            this.World.PositionChangedObjects.Add(this);
        }

        internal void OnUnitCreated(Unit unit) {
            if (UnitCreated != null) UnitCreated(this, unit);
        }

        /// <summary>
        /// 指定したユニットの生産をキューに加えます。
        /// </summary>
        /// <param name="unitParameter">ユニットのパラメータ名</param>
        public void StartCreatingUnit(string unitParameter) {
            // World.UniqueID is read and then incremented, so each element gets its own ID from
            // the same counter that BuildingManager.Create advances.
            QueueCollection.Add(new ProductionQueueElement(Name, this, unitParameter, World.UniqueID++));
        }

        /// <summary>
        /// ボタンの研究をキューに加えます。選択肢のある研究は、有効な最初の選択肢を選びます。
        /// </summary>
        public void StartResearching(ButtonParameter button) {
            var element = new ResearchQueueElement(Name, this, button.TargetParameter, World.UniqueID++);
            ((Technology)element.Research).SelectedIndex = System.Array.FindIndex(button.Selectors, s => s.IsEnabled);
            QueueCollection.Add(element);
        }

        /// <summary>
        /// 格子状の位置(PositionIndex)のボタンを押します。
        /// </summary>
        public void PushButton(int index) {
            // Only the first shown and enabled button at that index is used; behaviours other than
            // the two handled here do nothing.
            var button = Parameter.ButtonParameters.FirstOrDefault(b => b.PositionIndex == index && b.IsShown(this) && b.IsEnabled(this));
            if (button == null) return;
            if (button.Behavior == ButtonBehavior.ExecuteDirectly) button.ExecuteDirectly(this);
            if (button.Behavior == ButtonBehavior.BUILD_AND_CREATE) StartCreatingUnit(button.TargetParameter);
        }

        /// <summary>
        /// 駐留している全ユニットを解放します。
        /// </summary>
        public void ReleaseAllUnit() {
            // Every stationed unit is released before the list is emptied.
            foreach (var unit in StationList) {
                unit.IsStay = false;
            }
            StationList.Clear();
        }

        internal override ObjectParameter GetObjectParameter() {
            return Parameter;
        }

        /// <summary>
        /// 弾の火力補正(Bonus)を受ける特徴(パラメータのTag)。
        /// </summary>
        internal override List<string> Type() {
            return Parameter.Tag.ToList();
        }

        internal override bool IsSearched(int factionIndex) {
            return isSearched[factionIndex];
        }

        internal override bool IsShown(int factionIndex) {
            // Unlike IsSearched, this is whether the cell is visible right now, not a remembered
            // value.
            return this.World.Map.IsShownArea(this.World.Factions[factionIndex], gridIndex);
        }

        internal override void Terminate() {
            // 視野を地図から外す
            if (!ReferenceEquals(RTSObject, null)) {
                var none = new RTS.ViewRangeParameter();
                this.World.RTSWorld.Map.ChangeView(ref none, ref currentViewing);
            }
            base.Terminate();
        }


        /// <summary>
        /// Tests a circle against the square footprint centred on Position's X and Z, with a side
        /// of Size times GridSize. Corner regions use the distance to the nearest corner, side
        /// regions the distance along one axis, and a centre inside the square always hits. With a
        /// side of 4 and a radius of 1, a centre 3 away along X misses (3 - 2 = 1 is not below 1),
        /// while one 2.5 away hits.
        /// </summary>
        public override bool IsHit(float posX, float posY, float radius) {
            float dx = this.Position.X - posX;
            float dy = this.Position.Z - posY;
            float length = this.Parameter.Size * Define.GridSize;
            if (dx >= length / 2 && dy >= length / 2) {
                dx = dx - (length / 2);
                dy = dy - (length / 2);
                return dx * dx + dy * dy < radius * radius;
            } else if (dx <= -length / 2 && dy >= length / 2) {
                dx = dx + (length / 2);
                dy = dy - (length / 2);
                return dx * dx + dy * dy < radius * radius;
            } else if (dx >= length / 2 && dy <= -length / 2) {
                dx = dx - (length / 2);
                dy = dy + (length / 2);
                return dx * dx + dy * dy < radius * radius;
            } else if (dx <= -length / 2 && dy <= -length / 2) {
                dx = dx + (length / 2);
                dy = dy + (length / 2);
                return dx * dx + dy * dy < radius * radius;
            } else if (dx <= -length / 2) {
                dx = dx + (length / 2);
                return dx > -radius;
            } else if (dx >= length / 2) {
                dx = dx - (length / 2);
                return dx < radius;
            } else if (dy <= -length / 2) {
                dy = dy + (length / 2);
                return dy > -radius;
            } else if (dy >= length / 2) {
                dy = dy - (length / 2);
                return dy < radius;
            }
            return true;
        }

        /// <summary>
        /// 指定されたIDを持つ弾を取得します。
        /// </summary>
        /// <param name="kindName"></param>
        /// <returns></returns>
        public BulletParameter GetModifiedBulletParameter(string kindName) {
            // Returns the first entry whose bulletKindName matches, or null when none does.
            return this.modifiedBulletParameters
                .FirstOrDefault(a => a.bulletKindName == kindName);
        }


        private const int SearchEnemyTime = 10;//敵発見までの時間

        /// <summary>
        /// One entry per faction, indexed like World.Factions.
        /// </summary>
        private bool[] isSearched;
        private Vector2DI gridIndex;
        public BuildingParameter Parameter;
        /// <summary>
        /// 建設状況の進行度合を取得、または設定します。
        /// </summary>
        public float Progress;
        internal bool[] SearchedBuilding;
        internal Vector2DF positionOnScreen;
        private int bulletcount;
        private ModifiedBulletParameter[] modifiedBulletParameters;
        internal BulletParameter nowBullet;
        #region 攻撃関連
        private int hitTime; //最後に攻撃をくらった時間
        #endregion

        #region マップ関連
        /// <summary>
        /// Set when the sight changes; Update clears it after sending nextViewing.
        /// </summary>
        private bool isViewingChanged;

        /// <summary>
        /// The range last given to the map; Terminate removes it.
        /// </summary>
        private RTS.ViewRangeParameter currentViewing;
        private RTS.ViewRangeParameter nextViewing;
        #endregion
    }
}
