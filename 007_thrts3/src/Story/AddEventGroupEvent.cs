/*
 * Event that registers a new event group with an EventManager when it executes, repeating up to
 * its loop limit. This lets one group start other groups.
 */
using System.Linq;

namespace thrts3.Story
{
    public class AddEventGroupEvent : Event
    {
        EventManager eventManager;
        private Event[] events;
        private int loop;
        private int loopCount;

        /// <summary>
        /// イベントグループの監視を開始するイベントを生成します。
        /// </summary>
        /// <param name="eventManager">イベントマネージャー</param>
        /// <param name="loop">ループ回数。省略した場合は一回。-1はループ回数に上限がない事を示します</param>
        /// <param name="events">監視するイベント</param>
        public AddEventGroupEvent(EventManager eventManager, int loop = 1, params Event[] events)
        {
            this.eventManager = eventManager;
            // ToArray copies the params array, so later changes to the caller's array do not
            // affect the stored events.
            this.events = events.ToArray();
            this.loop = loop;
        }
        public override bool Execute()
        {
            if (loop >= 0 && loopCount >= loop)
                return true;

            // Each registration gets its own array copy, but the Event instances are shared, so
            // their counters and state carry over between the groups. If this runs during
            // EventManager.Update, the group is queued and first runs on the next update.
            eventManager.AddEventGroup(events.ToArray());
            loopCount ++;
            
            return true;
        }

        public override bool CanExecute()
        {
            return true;
        }

        public override void Reset()
        {
            loopCount = 0; 
        }
    }

}
