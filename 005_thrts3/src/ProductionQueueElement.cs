/*
 * Produces units of one UnitParameter through an ActionQueue. The constructor looks up the
 * parameter by name and replaces Name with the parameter's text, which then keys unit counts,
 * queue matching and UnitManager.Create. OnAdd checks the kind's limit against existing and
 * already queued units and against the faction's resources, then pays. Update accumulates speed
 * toward MakingTime. Once IsCompleted allows it, OnCompleted spawns the units, returning false
 * while supply is short so that the queue retries each update. OnCanceled refunds what was paid.
 */
using System.Linq;

namespace thrts3 {
    /// <summary>
    /// ユニット生産の作業キュー要素。
    /// </summary>
    internal class ProductionQueueElement : ActionQueueElement {
        /// <summary>
        /// バリアント情報を得ます。
        /// </summary>
        public object UnitParam {
            get {
                return _unitParam;
            }
            private set { }
        }

        private readonly UnitParameter _unitParam;
        private bool _isComplete;
        private int _goal;
        private int _current;
        /// <summary>
        /// The amounts actually paid, which OnCanceled refunds. They stay zero when OnAdd rejects
        /// before paying, so refunding a rejected element adds nothing.
        /// </summary>
        private int[] _payedCosts = new int[4];

        public ProductionQueueElement(string representedName, WorkObject owner, string name, int uniqueId) :
            base(representedName, owner, name, uniqueId) {
            UnitParameter param = this.Faction.UnitParameters.ContainsKey(name) ? this.Faction.UnitParameters[name] : null;
            if (param != null) {
                _unitParam = param;
            } else {
                // An unknown unit name throws, so no element is created for it.
                throw new NotFoundException("{0} : {1} が見つかりません。", owner.GetType().FullName, name);
            }

            this.Owner = owner;
            this.Name = param.ToString();
        }

        /// <summary>
        /// 処理を行えるか。
        /// </summary>
        /// <param name="willBeQueue"></param>
        /// <returns></returns>
        public override bool CanAddQueue(ActionQueue willBeQueue) {
            return true;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="speed"></param>
        public override void Update(int speed) {
            if (_isComplete) {
                return;
            }
            _current += speed;

            // The goal is reread on every update. With speed 3 and MakingTime 10, the element
            // finishes on the fourth update, at 12.
            _goal = _unitParam.MakingTime;
            _isComplete = _current >= _goal;
        }

        /// <summary>
        /// ActionQueueに加えた際の処理。
        /// </summary>
        /// <returns></returns>
        public override bool OnAdd() {
            int productCount = 0;
            if (this.Faction.UnitCountByKinds.ContainsKey(this.Name)) {
                productCount = this.Faction.UnitCountByKinds[this.Name];
            }
            // When the limit is already reached this returns false, so the element is not
            // queued.
            if (productCount >= _unitParam.MaxExists) {
                return false;// すでに限界数までキューに入っている
            }
            // Counts same-name elements in every queue of the faction's buildings; this element is
            // not in any queue yet. With MaxExists 5 and 2 units existing, 2 are skipped, so a
            // third queued element rejects this one and 2 + 2 + 1 stays within 5.
            bool produceCount =
                this.Faction.World.BuildingManager.Buildings.Where(a => a.faction.PlayerID == this.Faction.PlayerID)
                    .SelectMany(b => b.QueueCollection.Where(x => x.Name == this.Name)).Skip(
                        System.Math.Max(System.Math.Min(_unitParam.MaxExists - 1, _unitParam.MaxExists - productCount - 1), 0)).Any();
            if (produceCount) {
                return false;// キューに入っている全体のバランスで、既に生産できなくなっている
            }

            if (_unitParam.Costs.Length > _payedCosts.Length) {
                _payedCosts = new int[_unitParam.Costs.Length];
            }

            // 資源不足ならNG
            if (this.Faction.Resources.Where((t, i) => _unitParam.Costs[i] > t).Any()) {
                return false;
            }

            // コストを払う。
            for (int i = 0; i < _unitParam.Costs.Length; i++) {
                this.Faction.Resources[i] -= _unitParam.Costs[i];
                _payedCosts[i] = _unitParam.Costs[i];
            }

            return true;
        }

        /// <summary>
        /// 完了時の処理
        /// </summary>
        /// <returns></returns>
        public override bool OnCompleted() {
            return CreateUnit();
        }

        /// <summary>
        /// ユニットをワールドに追加し、
        /// IDなどコードでの設定を行います。
        /// </summary>
        protected bool CreateUnit() {
            if (_unitParam == null) {
                return false;
            }

            // The whole batch needs room: weight 2 with 3 concurrent productions needs 6 free
            // supply, otherwise nothing is made and the element waits.
            if (this.Faction.FreeSupply < _unitParam.PopulationWeight * _unitParam.ConcurrentProductions) {
                return false;
            }

            Unit unit = null;
            // unit ends up holding the last one created, so only that one decides the result.
            for (int i = 0; i < _unitParam.ConcurrentProductions; i++) {
                this.PutUnit(out unit);
            }

            if (unit == null) {
                return false;
            }


            return true;
        }

        /// <summary>
        /// ユニットを登場させます。
        /// </summary>
        private void PutUnit(out Unit unit) {
            unit = this.Faction.World.UnitManager.Create(this.Name, this.Faction, this.Owner.Position, null);
            // Only Building owners raise UnitCreated.
            if (unit != null && this.Owner is Building) ((Building)this.Owner).OnUnitCreated(unit);
        }

        /// <summary>
        /// ActionQueueでキャンセルした際の処理。
        /// </summary>
        public override void OnCanceled() {
            for (int i = 0; i < 4; i++) {
                this.Faction.Resources[i] += _payedCosts[i];
            }
        }

        /// <summary>
        /// ActionQueue中で完了されているか。
        /// </summary>
        /// <returns></returns>
        public override bool IsCompleted() {
            if (_unitParam == null) {
                return false;
            }

            if (_goal > _current) {
                return false;
            }

            // A kind with MaxExists 0 never completes.
            if (_unitParam.MaxExists == 0) {
                return false;
            }
            int count = 0;
            // The lookup key is the parameter's type name, not this.Name. A kind with no entry counts as 0.
            this.Faction.UnitCountByKinds.TryGetValue(_unitParam.GetType().FullName, out count);
            if (count >= _unitParam.MaxExists) {
                return false;
            }

            return _isComplete;
        }

        /// <summary>
        /// 進捗率を返します。
        /// </summary>
        /// <returns></returns>
        public override float GetProgress() {
            if (_unitParam == null) {
                return 0;
            }
            if (_isComplete) {
                return 1;
            }
            return _current / (float)_goal;

        }
    }
}
