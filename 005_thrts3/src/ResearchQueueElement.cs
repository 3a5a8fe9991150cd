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
        private readonly int _goal;
        private int _current;

        public ResearchQueueElement(string representedName, WorkObject owner, string name, int uniqueId) :
            base(representedName, owner, name, uniqueId) {
            object param = new object();
            // A freshly created object is never null, so this check always passes and the
            // exception branch is never reached.
            if (param != null) {
                _research = param;
            } else {
                throw new NotFoundException("{0} : {1} が見つかりません。", owner.GetType().FullName, name);
            }

            this.Owner = owner;
            // Name is replaced by param.ToString(), so it no longer holds the name passed in.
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

            // Progress only grows when speed is positive; completion is latched once _current
            // reaches _goal.
            _current += speed;

            _isComplete = _current >= _goal;
        }

        /// <summary>
        /// ActionQueueに加えた際の処理。
        /// </summary>
        /// <returns></returns>
        public override bool OnAdd() {
            return true;
        }

        /// <summary>
        /// 完了時の処理
        /// </summary>
        /// <returns></returns>
        public override bool OnCompleted() {
            return true;
        }

        /// <summary>
        /// ActionQueueでキャンセルした際の処理。
        /// </summary>
        public override void OnCanceled() {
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
            // _goal is never assigned and stays 0, so this division yields Infinity or NaN.
            return (float)_current / _goal;
        }
    }
}
