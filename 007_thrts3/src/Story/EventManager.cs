/*
 * Runs story event groups. Each update walks every group from its first event, stopping at the
 * first event whose Execute returns false, and drops a group once an event's CanExecute returns
 * false. Completed events are re-executed on every update and rely on their own counters to return
 * true without acting again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3.Story
{
    public class EventManager
    {
        class EventSet
        {
            public Event[] Events;
        }

        private bool isUpdating;
        private List<EventSet> eventSets = new List<EventSet>();
        private List<EventSet> newEventSets = new List<EventSet>();

        private EventSet currentEventSet;

        /// <summary>
        /// 処理を更新して、次のフレームのワールドを描画できるようにします。
        /// </summary>
        public void Update()
        {
            isUpdating = true;

            for (int i = 0; i < eventSets.Count; i++)
            {
                bool isEmpty = false;
                currentEventSet = eventSets[i];
                // Execute returning false stops this group for the current update only. The same
                // event is tried again next time.
                for (int j = 0; j < currentEventSet.Events.Count(); j++)
                {
                    if (!currentEventSet.Events[j].CanExecute())
                    {
                        isEmpty = true;
                        break;
                    }

                    if (!currentEventSet.Events[j].Execute())
                        break;
                }

                // i is decremented after RemoveAt so the group that shifts into slot i is not
                // skipped.
                if (isEmpty)
                {
                    eventSets.RemoveAt(i);
                    i --;
                }
            }

            currentEventSet = null;
            isUpdating = false;
            // Groups added during the loop are appended afterwards, so eventSets is not modified
            // mid-iteration. They first run on the next Update.
            eventSets.AddRange(newEventSets);
            newEventSets.Clear();
        }

        /// <summary>
        /// イベントグループの監視を開始します。
        /// </summary>
        /// <param name="events">監視するイベント</param>
        public void AddEventGroup(params Event[] events)
        {
            EventSet eventSet = new EventSet();
            eventSet.Events = events;

            // isUpdating is true only inside Update, for example when an AddEventGroupEvent adds a
            // group.
            if(isUpdating)
                newEventSets.Add(eventSet);
            else
                eventSets.Add(eventSet);
        }
        
        /// <summary>
        /// 現在更新しているイベントグループのイベントの状態をリセットします。
        /// </summary>
        public void ResetEvent()
        {
            // currentEventSet is set only during Update. Called from an event's Execute, such as
            // an ActionEvent callback, this resets the whole group so it replays from the start on
            // the next update. Outside Update it does nothing.
            if (currentEventSet == null)
                return;

            foreach (var e in currentEventSet.Events)
            {
                e.Reset();
            }
        }

        /// <summary>
        /// Camera snapshot written by each CameraMoveEvent constructor and read by
        /// CameraRestoreEvent as its target.
        /// </summary>
        public Vector3DF CameraFocus;
        public float CameraDistance;
        public float CameraRotation;
    }
}
