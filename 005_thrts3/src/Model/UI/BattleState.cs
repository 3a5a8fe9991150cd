/*
 * Battle-screen UI sub-states; this enum defines no transitions between them.
 */
namespace thrts3.Model.UI
{
	enum BattleState
	{
		None,
		Normal,
		SelectMinimap,
		SelectArea,
		SelectPosition,
		Building,
	}
}
