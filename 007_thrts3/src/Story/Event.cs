namespace thrts3.Story
{
    /// <summary>
    /// Base event. Execute returns true to let the next event in the group run in the same frame;
    /// CanExecute returning false removes the whole group.
    /// </summary>
    public class Event
    {
        /// <summary>
        /// イベント処理を実行します。
        /// </summary>
        /// <returns>指示した操作が完了した場合は、 true。それ以外の場合 false</returns>
        public virtual bool Execute()
        {
            return false;
        }
        
        /// <summary>
        /// 現在の状態でイベント処理を実行できるかどうかを返します。
        /// </summary>
        /// <returns>実行できる場合は true。それ以外の場合は false</returns>
        public virtual bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// 状態をリセットします。
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
