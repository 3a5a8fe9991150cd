/*
 * Runs one technology's research through an ActionQueue. The constructor looks up the Technology
 * by name or throws, and takes TechTime as the goal. OnAdd checks that the TechnologyManager can
 * start the research and that resources suffice, pays four costs and registers the research.
 * Update accumulates speed until the goal is reached; OnCompleted reports completion to the
 * manager and lets the queue drop the element. OnCanceled refunds and cancels only if payment
 * happened.
 */
using System.Linq;

namespace thrts3 {
    /// <summary>
    /// 研究処理の作業キュー要素。
    /// </summary>
    internal class ResearchQueueElement : ActionQueueElement {
        /// <summary>
        /// 研究内容です。
        /// </summary>
        public object Research {
            get {
                return _research;
            }
            private set { }
        }

        private readonly object _research;


        private bool _isComplete;
        /// <summary>
        /// True only after OnAdd has paid. ActionQueue.Add calls OnCanceled on rejected elements,
        /// and this flag keeps those from being refunded.
        /// </summary>
        private bool _isPaid;
        private readonly int _goal;
        private int _current;

        public ResearchQueueElement(string representedName, WorkObject owner, string name, int uniqueId) :
            base(representedName, owner, name, uniqueId) {
            Technology param;
            if (this.Faction.TechnologyManager.TryGetTechnology(name, out param)) {
                _research = param;
            } else {
                // An unknown technology name throws, so no element is created for it.
                throw new NotFoundException("{0} : {1} が見つかりません。", owner.GetType().FullName, name);
            }

            this.Owner = owner;
            this.Name = param.Name;
            _goal = param.Parameter.TechTime;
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

            // With TechTime 10 and speed 4, the third update reaches 12 and completes the
            // research.
            _isComplete = _current >= _goal;
        }

        /// <summary>
        /// ActionQueueに加えた際の処理。
        /// </summary>
        /// <returns></returns>
        public override bool OnAdd() {
            var tech = (Technology)_research;
            if (!this.Faction.TechnologyManager.CanExec(tech)) {
                return false;
            }
            // 資源不足ならNG
            if (this.Faction.Resources.Where((t, i) => tech.Parameter.Costs[i] > t).Any()) {
                return false;
            }
            for (int i = 0; i < 4; i++) {
                this.Faction.Resources[i] -= tech.Parameter.Costs[i];
            }
            _isPaid = true;
            // Registration comes after payment, and OnCanceled undoes both.
            this.Faction.TechnologyManager.Add(this.Owner, tech);
            return true;
        }

        /// <summary>
        /// 完了時の処理
        /// </summary>
        /// <returns></returns>
        public override bool OnCompleted() {
            this.Faction.TechnologyManager.OnComplete((Technology)_research);
            // Returning true lets ActionQueue remove the element in the same update.
            return true;
        }

        /// <summary>
        /// ActionQueueでキャンセルした際の処理。
        /// </summary>
        public override void OnCanceled() {
            if (!_isPaid) {
                return;
            }
            var tech = (Technology)_research;
            for (int i = 0; i < 4; i++) {
                this.Faction.Resources[i] += tech.Parameter.Costs[i];
            }
            this.Faction.TechnologyManager.Cancel(tech);
        }

        /// <summary>
        /// ActionQueue中で完了されているか。
        /// </summary>
        /// <returns></returns>
        public override bool IsCompleted() {
            return _isComplete;
        }

        /// <summary>
        /// 進捗率を返します。
        /// </summary>
        /// <returns></returns>
        public override float GetProgress() {
            return (float)_current / _goal;
        }
    }
}
