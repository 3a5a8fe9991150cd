/*
 * Numbers object states from zero to two: free, moving, and moving by detour.
 */
namespace RTS.swig {

	public enum eRTSObjectState {
		RTSOBJECT_STATE_FREE = 0,
		RTSOBJECT_STATE_MOVE = 1,
		RTSOBJECT_STATE_MOVE_DETOUR = 2,
	}

}
