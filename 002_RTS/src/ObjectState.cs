/*
 * Names the movement states an object can be in: free, moving, or detouring.
 */
namespace RTS {

	public enum ObjectState{

		Free,
		Move,
		Detour,
	}

}
