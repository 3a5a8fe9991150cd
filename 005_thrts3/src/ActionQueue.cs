/*
 * Holds an ordered list of work elements and drives each one from admission to removal. Add asks
 * the element CanAddQueue and then OnAdd, and appends and indexes it only when both return true;
 * otherwise it calls OnCanceled on the element. Update advances the first Parallels elements by
 * speed, and drops an element only when IsCompleted and OnCompleted both return true, so an
 * element whose completion step fails keeps its place and is retried next update. Cancel and
 * Update remove an element from the list and the ID dictionary together, which keeps the two in
 * step.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace thrts3 {
    /// <summary>
    /// 作業キューです。
    /// </summary>
    public class ActionQueue : IEnumerable<ActionQueueElement> {
        /// <summary>
        /// 似たことを行える(この行動を代行できる)数を取得、または設定します。
        /// </summary>
        public int Parallels {
            get;
            set;
        }

        /// <summary>
        /// Queue order; the head is the first element worked on.
        /// </summary>
        private readonly LinkedList<ActionQueueElement> _actionQueueList;
        /// <summary>
        /// Holds the same elements as the list, keyed by UniqueId. A duplicate UniqueId makes
        /// Dictionary.Add throw after OnAdd has already run.
        /// </summary>
        private readonly Dictionary<int, ActionQueueElement> _uniqueIDtoQueue = new Dictionary<int, ActionQueueElement>();

        public ActionQueue() {
            _actionQueueList = new LinkedList<ActionQueueElement>();

            this.Parallels = 1;
        }

        /// <summary>
        /// リストの先頭から。
        /// </summary>
        /// <param name="speed"></param>
        public void Update(int speed) {
            if (!_actionQueueList.Any()) {
                return;
            }

            var node = _actionQueueList.First;
            // Runs the first Parallels elements each tick. If the list holds fewer, all of them
            // are run.
            for (int i = 0; i < this.Parallels && node != null; i++) {
                var nextNode = node;
                if (nextNode == null) {
                    throw new System.NullReferenceException("Invalid Action : null");
                }
                // The next node is taken before the current one may be removed, so a removal does
                // not break the walk.
                node = nextNode.Next;

                if (nextNode.Value == null) {
                    throw new System.NullReferenceException("Invalid Action Element : null");
                }

                var action = nextNode.Value;
                action.Update(speed);
                // An element that completes but whose OnCompleted returns false stays and still
                // takes one of the Parallels slots. With Parallels 1, only the head is advanced,
                // and the next element starts advancing only from the update after the head is
                // removed.
                if (action.IsCompleted() && action.OnCompleted()) {
                    _uniqueIDtoQueue.Remove(action.UniqueId);
                    _actionQueueList.Remove(nextNode);
                }
            }
        }

        /// <summary>
        /// 指定された生産を中止します。
        /// 追加した要素のuniqueIdを指定してください。
        /// </summary>
        /// <param name="uniqueId">指定されたオブジェクトを追加する際に生成されたID</param>
        public void Cancel(int uniqueId) {
            // Unknown IDs are ignored. OnCanceled runs before the element leaves the list.
            if (_uniqueIDtoQueue.ContainsKey(uniqueId)) {
                _uniqueIDtoQueue[uniqueId].OnCanceled();
                _actionQueueList.Remove(_uniqueIDtoQueue[uniqueId]);
                _uniqueIDtoQueue.Remove(uniqueId);
            }
        }

        public void Add(ActionQueueElement queue) {
            if (queue.CanAddQueue(this) && queue.OnAdd()) {
                _uniqueIDtoQueue.Add(queue.UniqueId, queue);
                _actionQueueList.AddLast(queue);
                return;
            }

            queue.OnCanceled();
        }

        /// <summary>
        /// 作業キューを列挙するイテレータを返します。
        /// </summary>
        /// <returns></returns>
        public IEnumerator<ActionQueueElement> GetEnumerator() {
            return _actionQueueList.GetEnumerator();
        }

        /// <summary>
        /// 作業キューを列挙するイテレータを返します。
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
