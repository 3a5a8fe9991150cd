/*
 * Internal wrapper that holds a table handle for one collision map and passes every call to the
 * CollisionModulePINVOKE entry of the same name. The public RTS.CollisionMap3D owns one instance.
 * It runs GetObjectsWithRay first and then reads the hits through GetHitObjectCount and
 * GetHitObjectUserData. It ends the map with Release.
 */
namespace RTS.swig {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps the native set of 3D boxes. Like the other reference-counted types, it is released
/// through Release.
/// </summary>
internal class CollisionMap3D {
  private HandleRef swigCPtr;

  internal CollisionMap3D(IntPtr cPtr) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper yields handle zero, which Register never issues because its counter starts at
  /// 1, so any entry given it throws ObjectDisposedException.
  /// </summary>
  internal static HandleRef getCPtr(CollisionMap3D obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  public static CollisionMap3D Create() {
    IntPtr cPtr = CollisionModulePINVOKE.CollisionMap3D_Create();
    return (cPtr == IntPtr.Zero) ? null : new CollisionMap3D(cPtr);
  }

  public void Update() {
    CollisionModulePINVOKE.CollisionMap3D_Update(swigCPtr);
  }

  public void GetObjectsWithRay(float fromX, float fromY, float fromZ, float toX, float toY, float toZ, ushort group, ushort mask) {
    CollisionModulePINVOKE.CollisionMap3D_GetObjectsWithRay(swigCPtr, fromX, fromY, fromZ, toX, toY, toZ, group, mask);
  }

  public int GetHitObjectCount() {
    return CollisionModulePINVOKE.CollisionMap3D_GetHitObjectCount(swigCPtr);
  }

  public IntPtr GetHitObjectUserData(int index) {
    return CollisionModulePINVOKE.CollisionMap3D_GetHitObjectUserData(swigCPtr, index);
  }

  /// <summary>
  /// Returns the count left after the decrement. At zero every box of the map loses its handle as
  /// well, so any box still alive throws on its next call.
  /// </summary>
  public int Release() {
    return CollisionModulePINVOKE.CollisionMap3D_Release(swigCPtr);
  }

}

}
