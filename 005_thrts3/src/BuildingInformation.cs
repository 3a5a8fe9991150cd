namespace thrts3
{
	/// <summary>
	/// 建設状況
	/// </summary>
	enum BuildingStatus
	{
		/// <summary>
		/// Tracks a building from plan to completion.
		/// </summary>
		None,
		ConstructionPlanned,
		UnderConstruction,
		Build,
	}

	/// <summary>
	/// 建設予定地のグリッドの状態
	/// </summary>
	enum BuildingGridState
	{
		/// <summary>
		/// The result of checking a planned building grid.
		/// </summary>
		Success,
		OutOfArea,
		Collide,
	}
}
