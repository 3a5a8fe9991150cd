/*
 * Story event that runs a callback: either a plain Action, or an Action<World> called with the
 * world captured at construction. It runs once per Execute call until its loop limit is reached.
 * Execute always returns true, so EventManager moves straight on to the next event in the group
 * within the same update.
 */
using System;

namespace thrts3.Story
{
    public class ActionEvent : Event
    {
        World world;
        protected Action action;
        protected Action<World> actionWorld;
        private int loop;
        private int loopCount;

        /// <summary>
        /// 指定したアクションを実行します。
        /// </summary>
        /// <param name="action">実行するアクション</param>
        /// <param name="loop">ループ回数。省略した場合は一回。-1はループ回数に上限がない事を示します</param>
        public ActionEvent(Action action, int loop = 1)
        {
            this.action = action;
            this.loop = loop;
        }

        /// <summary>
        /// 指定したアクションを実行します。
        /// </summary>
        /// <param name="world">ワールド</param>
        /// <param name="actionWorld">実行するアクション</param>
        /// <param name="loop">ループ回数。省略した場合は一回。-1はループ回数に上限がない事を示します</param>
        public ActionEvent(World world, Action<World> actionWorld, int loop = 1)
        {
            this.world = world;
            this.actionWorld = actionWorld;
            this.loop = loop;
        }

        public override bool Execute()
        {
            // A negative loop such as -1 disables the limit. With loop = 1, the first call runs
            // the callback and every later call returns true without running it, until Reset sets
            // the count back to 0.
            if (loop >= 0 && loopCount >= loop)
                return true;

            // Each constructor fills only one of the two delegates, so both are null-checked and
            // whichever is null is skipped.
            if(action != null)
            action();
            if (actionWorld != null)
            actionWorld(world);
            // The count advances even if both delegates are null.
            loopCount ++;

            return true;
        }

        public override bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// EventManager.ResetEvent calls this for every event in the current group, which lets the
        /// callback run again.
        /// </summary>
        public override void Reset()
        {
            loopCount = 0; 
        }
    }

}
