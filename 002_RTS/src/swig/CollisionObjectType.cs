/*
 * Numbers the collision shapes, with circle as zero and rectangle as one.
 */
namespace RTS.swig {

	public enum CollisionObjectType {
		CollisionObjectType_Circle = 0,
		CollisionObjectType_Rectangle = 1,
	}

}
