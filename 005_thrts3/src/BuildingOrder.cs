/*
 * A base order shared by a group of buildings. It tracks the buildings assigned to the order and
 * the subset currently carrying it out. The base IsValid and IsValidFor always return false, so
 * only subclasses that override them can be taken up by BuildingOrderManager.
 */
using asd;
using RTS_CS;
using System.Collections.Generic;

namespace thrts3
{
    class BuildingOrder
    {
        /// <summary>
        /// HashSet makes a repeated add harmless, and removing an absent building does nothing.
        /// </summary>
        protected HashSet<Building> buildings { get; private set; }
        protected HashSet<Building> engagingUnits { get; private set; }

        public BuildingOrder()
        {
            buildings = new HashSet<Building>();
            engagingUnits = new HashSet<Building>();
        }

        public void AddBuilding( Building building )
        {
            buildings.Add( building );
        }

        public void RemoveBuilding( Building building )
        {
            buildings.Remove( building );
        }

        public virtual void AddEngagingBuilding( Building building )
        {
            engagingUnits.Add( building );
        }

        public virtual void RemoveEnagingBuilding( Building building )
        {
            engagingUnits.Remove( building );
        }

        public virtual bool IsValid()
        {
            return false;
        }

        public virtual bool IsValidFor( Building building )
        {
            return false;
        }
    }
}
