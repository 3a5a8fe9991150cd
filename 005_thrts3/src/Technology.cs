namespace thrts3
{
    /// <summary>
    /// テクノロジーの発生を
    /// 
    /// buildingもしくはfactionのクラスから生成した場合、
    /// 
    /// 完成するまで各クラスが保持しておいて、進捗をここに計算させる
    /// </summary>
    public class Technology
    {
        /// <summary>
        /// テクノロジーのパラメータ
        /// </summary>
        public TechnologyParameter Parameter { get; private set; }

        /// <summary>
        /// テクノロジーの研究名（同名の研究はできません）
        /// </summary>
        public string Name
        {
            get
            {
                // Name is the parameter's name, and the manager keys in-progress and finished
                // research by it.
                return Parameter.Name;
            }
        }

        /// <summary>
        /// すでに選択済みか
        /// </summary>
        internal int SelectedIndex = -1;

        /// <summary>
        /// テクノロジー初期化
        /// </summary>
        /// <param name="tp">テクノロジーのパラメータ</param>
        public Technology( TechnologyParameter tp )
        {
            Parameter = tp;
        }
    }
}
