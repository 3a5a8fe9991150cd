namespace thrts3 {
    /// <summary>
    /// 作業キューの各要素。
    /// </summary>
    public abstract class ActionQueueElement {
        /// <summary>
        /// 識別番号です。
        /// 同じ番号のものは、キュー内を検索して見つかったものを優先的に使用します。
        /// 特にキューのキャンセルに使用されます。
        /// </summary>
        public int UniqueId {
            get;
            private set;
        }

        /// <summary>
        /// 行動の名前です。<br />
        /// 研究の場合、研究者の名前などが入ります。<br />
        /// 生産関連の処理なら、生産する歩兵などの名前が入ります。
        /// </summary>
        public string Name = string.Empty;

        /// <summary>
        /// 提供名を取得します。
        /// </summary>
        public string ProductDescription {
            get {
                return RepresentedName ?? string.Empty;
            }
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="representedName">提供者から見た行動内容の名称</param>
        /// <param name="owner">提供者</param>
        /// <param name="name">行動の名称</param>
        /// <param name="uniqueId">識別ID</param>
        protected ActionQueueElement(string representedName, WorkObject owner, string name, int uniqueId) {
            // Owner must be non-null: its faction is read here, and the constructor throws
            // otherwise.
            this.RepresentedName = representedName;
            this.Owner = owner;
            // The faction is captured once at construction, so a later change to owner.faction
            // does not affect this element.
            this.Faction = owner.faction;
            this.UniqueId = uniqueId;
            this.Name = name;
        }

        /// <summary>
        /// 提供名です。
        /// </summary>
        protected string RepresentedName;

        /// <summary>
        /// 行動の実行者です。
        /// </summary>
        protected WorkObject Owner;

        /// <summary>
        /// 実行者の所属陣営を取得します。
        /// </summary>
        protected Faction Faction;

        /// <summary>
        /// 指定されたキューに登録可能かどうかを検査します。
        /// </summary>
        /// <param name="willBeQueue">この処理が入るキューです。</param>
        /// <returns>成功すればtrue</returns>
        public abstract bool CanAddQueue(ActionQueue willBeQueue);

        /// <summary>
        /// キューを更新します。
        /// </summary>
        /// <param name="speed">進行量</param>
        public abstract void Update(int speed);

        /// <summary>
        /// キューに追加される際の処理です。
        /// </summary>
        /// <returns>成功すればtrue</returns>
        public abstract bool OnAdd();

        /// <summary>
        /// キューがキャンセルされた際の処理です。
        /// </summary>
        public abstract void OnCanceled();

        /// <summary>
        /// キューが作業完了した際の処理です。
        /// </summary>
        /// <returns>終了できない場合は、falseを返すと続けられます。</returns>
        public abstract bool OnCompleted();

        /// <summary>
        /// 行動が完了したかどうかを検査します。
        /// </summary>
        /// <returns>適切な完了条件を充たしていればYes</returns>
        public abstract bool IsCompleted();

        /// <summary>
        /// 進捗率を取得します。
        /// </summary>
        /// <returns>0f ~ 
        /// 1f までの進捗率</returns>
        public abstract float GetProgress();
    }
}
