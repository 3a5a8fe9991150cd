/*
 * Team-target and button-behaviour enums; the upper-case names are aliases that share the value of
 * the member they are assigned.
 */
namespace thrts3
{
	public enum TargetableTeamType
	{
		Self,
		Ally,
		Friend = Ally,
		Enemy,
		All,
	}

	public enum ButtonBehavior
	{
		ExecuteDirectly,
		ExecuteWithPosition,
		ExecuteBuilding,
		EXECUTE = ExecuteDirectly,
		OnlyExecute = ExecuteDirectly,
		POSITION = ExecuteWithPosition,
		BUILD = ExecuteBuilding,
		/// <summary>
		/// Has no initializer, so it takes the value after BUILD (2), which is 3 and distinct from
		/// every earlier member.
		/// </summary>
		BUILD_AND_CREATE,
		CreateTarget,
		TECHNOLOGY,
		TECHNOLOGY_WITH_SELECTOR,
		Observed,
		Portal,
	}
}
