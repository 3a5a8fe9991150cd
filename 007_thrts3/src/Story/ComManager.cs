/*
 * Simple computer-player logic built from components. ComManager updates its components each time
 * it is updated and drops those that report they are disabled. A building component queues a unit
 * every period building updates. Once enough of its produced units stand idle, it hands them to a
 * units component, which sends them at a building of another team.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3.Story
{
    internal class ComManager
    {
        List<ComCompornent> components = new List<ComCompornent>();

        public void Add(ComCompornent component)
        {
            components.Add(component);
        }

        public void Update()
        {
            // Disabled components are removed before the loop, so Update is never called on a
            // component whose IsEnabled is false at that point.
            components.RemoveAll(b => !b.IsEnabled());
            foreach (var e in components)
            {
                e.Update();
            }
        }
    }

    /// <summary>
    /// IsEnabled decides how long a component stays in the manager. Update defaults to doing
    /// nothing, and SimpleAttackingBuildingComponent relies on that default, doing its work from
    /// the building's Updated event instead.
    /// </summary>
    abstract class ComCompornent
    {
        public abstract bool IsEnabled();

        public virtual void Update() { }
    }

    class SimpleAttackingUnitsComponent : ComCompornent
    {
        Unit[] units;
        Building target;
        World world;
        int time;


        /// <summary>
        /// The array must be non-empty, because the world is read from its first element.
        /// </summary>
        public SimpleAttackingUnitsComponent(Unit[] units)
        {
            this.units = units;
            world = units[0].World;
        }

        void FindTarget()
        {
            target = null;
            // This guard guarantees that FirstOrDefault below finds an existing unit, so result is
            // not null.
            if (!this.IsEnabled())
                return;
            var result = units.FirstOrDefault(b => b.Exists());
            // The group's team is taken from the first unit that still exists.
            Faction faction = result.faction;

            // The enemy faction is used only to check that some hostile faction is still playing;
            // the target can be a building of any hostile faction.
            Faction enemy = world.Factions.FirstOrDefault(b => !Helper.IsSameTeam(b, faction) && b.State == FactionState.Playing);
            if (enemy == null)
            {
                target = null;
                return;
            }

            // This picks the first building, in BuildingManager order, that is not on the same
            // team. Distance plays no part, and it may be null if no such building exists.
            var building = world.BuildingManager.Buildings.Where(b => !Helper.IsSameTeam(b.faction, faction)).FirstOrDefault();
            target = building;

        }

        public override void Update()
        {
            // A new target is looked for only when there is none or the old one no longer exists.
            // The order then goes to every unit ID in the array, dead ones included.
            if (target == null || !target.Exists())
            {
                FindTarget();
                if (target != null)
                    world.UnitManager.SelectTarget(units.Select(b => b.ID).ToArray(), target,
                        false, true);
            }

            time++;
        }

        public override bool IsEnabled()
        {
            // The component stays alive while at least one of its units exists.
            return units.Any(b => b.Exists());
        }
    }


    class SimpleAttackingBuildingComponent : ComCompornent
    {
        ComManager manager;
        Building building;

        /// <summary>
        /// The index stays -1 if no BUILD_AND_CREATE button makes the unit, and then production never starts.
        /// </summary>
        int buttonIndex = -1;

        int time;
        /// <summary>
        /// The default of 1 is always replaced by the constructor argument.
        /// </summary>
        int period = 1;
        List<Unit> units = new List<Unit>();
        private int unitCount;

        /// <summary>
        /// threshold is the number of idle units needed before a batch is sent to attack. The
        /// handlers subscribed here drive all of this component's work.
        /// </summary>
        public SimpleAttackingBuildingComponent(ComManager manager, Building building, string unitParameter,int period,int threshold)
        {
            this.manager = manager;
            this.building = building;
            this.period = period;
            this.unitCount = threshold;
            this.building.Updated += Updated;
            this.building.UnitCreated += UnitCreated;

            // The first button that both builds units and targets unitParameter wins.
            for (int i = 0; i < this.building.Parameter.ButtonParameters.Count; i++)
            {
                if (this.building.Parameter.ButtonParameters[i].Behavior == ButtonBehavior.BUILD_AND_CREATE &&
                    this.building.Parameter.ButtonParameters[i].TargetParameter == unitParameter)
                {
                    buttonIndex = i;
                    break;
                }
            }
        }

        void Updated(Building b)
        {
            // period must be non-zero, or % throws DivideByZeroException. For example, with period
            // = 300 production is requested at building updates 0, 300, 600 and so on.
            if (time % period == 0 && buttonIndex >= 0)
            {
                building.StartCreatingUnit(
                    building.Parameter.ButtonParameters[buttonIndex].TargetParameter);
            }

            // Every tenth building update, the component prunes destroyed units and counts those
            // standing still and not escaping.
            if (time % 10 == 0)
            {
                units.RemoveAll(e => !e.Exists());

                if (units.Count(o => o.ActualAction == Unit.UnitActualAction.Stop &&
                !o.IsEscaping) >= unitCount)
                {
                    // All tracked live units are handed over, not only the idle ones. With a
                    // threshold of 5, 6 live units of which 5 are stopped all go together.
                    manager.Add(new SimpleAttackingUnitsComponent(units.ToArray()));
                    units.Clear();
                }
            }


            time++;
        }

        /// <summary>
        /// Every unit the building produces is tracked from here on.
        /// </summary>
        void UnitCreated(Building b, Unit u)
        {
            units.Add(u);
        }

        /// <summary>
        /// Once the building is gone, ComManager drops this component on its next update.
        /// </summary>
        public override bool IsEnabled()
        {
            return building.Exists();
        }
    }
}
