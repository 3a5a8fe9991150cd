/*
 * Animation states that Unit and UniqueUnit views map to cross-fades.
 */
namespace thrts3
{
	enum MotionState
	{
		Idle,
		Move,
		Destroyed,
		Build,
		GetResource0,
		GetResource1,
		GetResource2,
	}
}
