/*
 * Gates a technology button. IsShown decides visibility from the owner's technology state, and
 * IsEnabled decides clickability from resources and CanExec.
 */
using thrts3;

namespace thrts3.Parameter.Button
{
	internal class TechnologyButtonBase : ButtonParameter
	{
		public override bool IsShown(Object o)
		{
			object target = o;
			if (target is thrts3.Unit)
			{
				return IsAvailable((WorkObject)target);
			}
			thrts3.Building building = target as thrts3.Building;
			if (building != null)
			{
				// Buildings must also be complete, while units skip that check.
				return building.IsComplete && IsAvailable(building);
			}
			return false;
		}

		public override bool IsEnabled(Object o)
		{
			object target = o;
			if (target is thrts3.Unit || target is thrts3.Building)
			{
				// Unlike IsShown, this does not test IsComplete.
				return CanAfford((WorkObject)target);
			}
			return false;
		}

		bool IsAvailable(WorkObject owner)
		{
			thrts3.Technology technology;
			owner.faction.TechnologyManager.TryGetTechnology(TargetParameter, out technology);
			// The button is hidden when requirements are unmet or the technology is already
			// finished.
			if (!owner.faction.TechnologyManager.MeetRequirements(technology))
			{
				return false;
			}
			return !owner.faction.TechnologyManager.IsFinished(technology);
		}

		bool CanAfford(WorkObject owner)
		{
			thrts3.Technology technology;
			owner.faction.TechnologyManager.TryGetTechnology(TargetParameter, out technology);
			// Each of the four slots must cover its cost. With Resources {0, 100, 0, 0} against
			// Costs {0, 150, 0, 0}, slot 1 fails and CanExec is never reached.
			for (int i = 0; i < 4; i++)
			{
				if (owner.faction.Resources[i] < technology.Parameter.Costs[i])
				{
					return false;
				}
			}
			return owner.faction.TechnologyManager.CanExec(technology);
		}
	}
}
