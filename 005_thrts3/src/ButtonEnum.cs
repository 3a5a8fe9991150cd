namespace thrts3
{
	/// <summary>
	/// Which teams a button's target may belong to.
	/// </summary>
	public enum TargetableTeamType
	{
		Self,
		Ally,
		Enemy,
		All,
	}

	/// <summary>
	/// Whether a button acts at once, needs a target position, or places a building.
	/// </summary>
	public enum ButtonBehavior
	{
		ExecuteDirectly,
		ExecuteWithPosition,
		ExecuteBuilding,
	}
}
