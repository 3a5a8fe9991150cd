/*
 * Base for one-shot view changes. Subclasses set action to a faction method taking a position and
 * radius, and Execute calls it once until Reset.
 */
using System;

namespace thrts3.Story
{
    public class ViewEvent : Event
    {
        protected Faction faction;
        protected Vector3DF position;
        protected float radius;
        protected bool isExecuted;
        /// <summary>
        /// This is null unless a subclass assigns it. Execute on a plain ViewEvent would throw
        /// NullReferenceException.
        /// </summary>
        protected Action<Vector3DF, float> action;

        /// <summary>
        /// 陣営の視界を加算/削減します。
        /// </summary>
        /// <param name="faction">陣営</param>
        /// <param name="position">視界の座標</param>
        /// <param name="radius">視界の半径</param>
        public ViewEvent(Faction faction, Vector3DF position, float radius)
        {
            this.faction = faction;
            this.position = position;
            this.radius = radius;
        }

        public override bool Execute()
        {
            // Once applied, later calls from EventManager's replay of the group return true
            // without adding or removing the view again.
            if(isExecuted)
                return true;

            action(position, radius);

            isExecuted = true;
            return true;
        }

        public override bool CanExecute()
        {
            return true;
        }

        public override void Reset()
        {
            isExecuted = false;
        }
    }

}
