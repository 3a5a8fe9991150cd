/*
 * Wraps native collision, map, minimap, rank, object and world handles as managed classes whose
 * methods pass their stored pointer to CollisionModulePINVOKE and return its result. Each wrapper
 * holds a HandleRef and an ownership flag. getCPtr turns a wrapper, or null, into the handle that
 * other wrappers pass along, which is how a World reaches RTSObject.Create and Rank.Create. Map,
 * Minimap and Utils delete their native object in Dispose or their finalizer.
 * CollisionObject3DBox, Rank, RTSObject and World throw from Dispose while they own the pointer
 * and expose AddRef and Release instead.
 */
namespace RTS.swig {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Has no finalizer, so a wrapper that is merely dropped never triggers any native cleanup.
/// </summary>
internal class CollisionObject3DBox : IDisposable {
  /// <summary>
  /// HandleRef keeps this wrapper reachable for the garbage collector until a native call that uses
  /// the pointer returns. It is reset to a zero handle once the wrapper gives the pointer up.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper is responsible for the native object; Create sets it.
  /// </summary>
  protected bool swigCMemOwn;

  internal CollisionObject3DBox(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so a null argument reaches native code as a null pointer
  /// instead of throwing here.
  /// </summary>
  internal static HandleRef getCPtr(CollisionObject3DBox obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// For an owning instance, such as one from Create, this clears the ownership flag and then
  /// throws MethodAccessException with the handle still set. A second call finds the flag false,
  /// drops the handle without any native call and suppresses finalization.
  /// </summary>
  public virtual void Dispose() {
    // Locking on the instance keeps Dispose and Release from changing the handle and flag at the
    // same time.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new global::System.MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  public Vector3DF GetPosition() {
    return CollisionModulePINVOKE.CollisionObject3DBox_GetPosition(swigCPtr);
  }

  public Vector3DF GetSize() {
    return CollisionModulePINVOKE.CollisionObject3DBox_GetSize(swigCPtr);
  }

  public void SetPosition(float x, float y, float z) {
    CollisionModulePINVOKE.CollisionObject3DBox_SetPosition(swigCPtr, x, y, z);
  }

  public IntPtr GetUserData() {
    return CollisionModulePINVOKE.CollisionObject3DBox_GetUserData(swigCPtr);
  }

  /// <summary>
  /// This method neither pins nor frees whatever the pointer refers to; the caller keeps that
  /// memory valid.
  /// </summary>
  public void SetUserData(IntPtr userData) {
    CollisionModulePINVOKE.CollisionObject3DBox_SetUserData(swigCPtr, userData);
  }

  /// <summary>
  /// Returns null when the native call yields a zero pointer; otherwise the new wrapper owns the
  /// box. Group and mask are 16-bit here.
  /// </summary>
  public static CollisionObject3DBox Create(CollisionMap3D map, float xsize, float ysize, float zsize, ushort group, ushort mask) {
    IntPtr cPtr = CollisionModulePINVOKE.CollisionObject3DBox_Create(CollisionMap3D.getCPtr(map), xsize, ysize, zsize, group, mask);
    CollisionObject3DBox ret = (cPtr == IntPtr.Zero) ? null : new CollisionObject3DBox(cPtr, true);
    return ret;
  }

  public void AddRef() {
    CollisionModulePINVOKE.CollisionObject3DBox_AddRef(swigCPtr);
  }

  /// <summary>
  /// Releases the native reference, then zeroes the handle and ownership flag. Later calls
  /// therefore send a null pointer, and Dispose finds a zero handle and does nothing native.
  /// </summary>
  public void Release() {
    lock(this) {
      CollisionModulePINVOKE.CollisionObject3DBox_Release(swigCPtr);
      swigCMemOwn = false;
      swigCPtr = new HandleRef(null, IntPtr.Zero);
      System.GC.SuppressFinalize(this);
    }
  }

}

/// <summary>
/// An owned Map, such as one from the public constructor, is deleted natively on Dispose or
/// finalization. A Map from World.GetMap is not owned and only drops its handle.
/// </summary>
internal class Map : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal Map(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Map obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// If the wrapper is collected without being disposed, this still deletes an owned native map.
  /// SuppressFinalize in Dispose stops it from running a second time.
  /// </summary>
  ~Map() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // The flag is cleared before the native delete, so a repeated Dispose cannot delete the
          // same object twice.
          CollisionModulePINVOKE.delete_Map(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Allocates a native map with these grid dimensions and player count and takes ownership of it.
  /// </summary>
  public Map(float gridSize, int widthCount, int heightCount, int playerCount) : this(CollisionModulePINVOKE.new_Map(gridSize, widthCount, heightCount, playerCount), true) {
  }

  /// <summary>
  /// The ViewRangeParameter is passed by reference, so native code works on the caller's struct
  /// itself.
  /// </summary>
  public void AddView(ref ViewRangeParameter view) {
    CollisionModulePINVOKE.Map_AddView(swigCPtr, ref view);
  }

  public void RemoveView(ref ViewRangeParameter view) {
    CollisionModulePINVOKE.Map_RemoveView(swigCPtr, ref view);
  }

  /// <summary>
  /// Argument order is to, then from, both by reference; swapping them still compiles.
  /// </summary>
  public void ChangeView(ref ViewRangeParameter to, ref ViewRangeParameter from) {
    CollisionModulePINVOKE.Map_ChangeView(swigCPtr, ref to, ref from);
  }

  public IntPtr GetLightMap(int playerIndex) {
    return CollisionModulePINVOKE.Map_GetLightMap(swigCPtr, playerIndex);
  }

  /// <summary>
  /// This overload takes four cell coordinates (sx, sy, ex, ey) and the one below takes a single
  /// index. The managed side checks neither against GetWidthCount or GetHeightCount.
  /// </summary>
  public bool IsShownArea(int playerIndex, int sx, int sy, int ex, int ey) {
    bool ret = CollisionModulePINVOKE.Map_IsShownArea__SWIG_0(swigCPtr, playerIndex, sx, sy, ex, ey);
    return ret;
  }

  public bool IsSearchedArea(int playerIndex, int sx, int sy, int ex, int ey) {
    bool ret = CollisionModulePINVOKE.Map_IsSearchedArea__SWIG_0(swigCPtr, playerIndex, sx, sy, ex, ey);
    return ret;
  }

  public bool IsShownArea(int playerIndex, int index) {
    bool ret = CollisionModulePINVOKE.Map_IsShownArea__SWIG_1(swigCPtr, playerIndex, index);
    return ret;
  }

  public bool IsSearchedArea(int playerIndex, int index) {
    bool ret = CollisionModulePINVOKE.Map_IsSearchedArea__SWIG_1(swigCPtr, playerIndex, index);
    return ret;
  }

  public int GetWidthCount() {
    int ret = CollisionModulePINVOKE.Map_GetWidthCount(swigCPtr);
    return ret;
  }

  public int GetHeightCount() {
    int ret = CollisionModulePINVOKE.Map_GetHeightCount(swigCPtr);
    return ret;
  }

}

/// <summary>
/// Follows the same ownership rules as Map: it is deleted natively only when owned, as after the
/// public constructor, and not when obtained from World.GetMinimap.
/// </summary>
internal class Minimap : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal Minimap(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Minimap obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Minimap() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          CollisionModulePINVOKE.delete_Minimap(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// A null map is passed as a zero handle through Map.getCPtr; the new native minimap is owned by
  /// this wrapper.
  /// </summary>
  public Minimap(Map map, int width, int height) : this(CollisionModulePINVOKE.new_Minimap(Map.getCPtr(map), width, height), true) {
  }

  public void WriteBaseColor(int gridX, int gridY, int width, int height, byte r, byte g, byte b) {
    CollisionModulePINVOKE.Minimap_WriteBaseColor(swigCPtr, gridX, gridY, width, height, r, g, b);
  }

  public void WriteFixedObjectColor(int gridX, int gridY, int width, int height, byte r, byte g, byte b) {
    CollisionModulePINVOKE.Minimap_WriteFixedObjectColor(swigCPtr, gridX, gridY, width, height, r, g, b);
  }

  public void WriteMovableObjectColor(int gridX, int gridY, int width, int height, byte r, byte g, byte b) {
    CollisionModulePINVOKE.Minimap_WriteMovableObjectColor(swigCPtr, gridX, gridY, width, height, r, g, b);
  }

  public void ClearBaseColor() {
    CollisionModulePINVOKE.Minimap_ClearBaseColor(swigCPtr);
  }

  /// <summary>
  /// No managed state tracks whether StartUpdate and EndUpdate calls are paired; each goes straight
  /// to native code.
  /// </summary>
  public void StartUpdate(int playerIndex, bool isResetted) {
    CollisionModulePINVOKE.Minimap_StartUpdate(swigCPtr, playerIndex, isResetted);
  }

  public void EndUpdate() {
    CollisionModulePINVOKE.Minimap_EndUpdate(swigCPtr);
  }

  public void WriteSelectedObjectColor(int gridX, int gridY, int width, int height, byte r, byte g, byte b) {
    CollisionModulePINVOKE.Minimap_WriteSelectedObjectColor(swigCPtr, gridX, gridY, width, height, r, g, b);
  }

  public void ClearSelectedMinimap() {
    CollisionModulePINVOKE.Minimap_ClearSelectedMinimap(swigCPtr);
  }

  /// <summary>
  /// Returns a raw native pointer; this method neither copies nor frees the image it points to.
  /// </summary>
  public IntPtr GetImage() {
    return CollisionModulePINVOKE.Minimap_GetImage(swigCPtr);
  }

  public IntPtr GetSelectedImage() {
    return CollisionModulePINVOKE.Minimap_GetSelectedImage(swigCPtr);
  }

}

/// <summary>
/// Has no finalizer, and Dispose throws while the wrapper owns the pointer, so native lifetime is
/// handled through AddRef and Release.
/// </summary>
internal class Rank : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal Rank(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Rank obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new global::System.MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// The object is passed by handle, so a null RTSObject reaches native code as a null pointer.
  /// </summary>
  public void AddObject(RTSObject o) {
    CollisionModulePINVOKE.Rank_AddObject(swigCPtr, RTSObject.getCPtr(o));
  }

  public void RemoveObject(RTSObject o) {
    CollisionModulePINVOKE.Rank_RemoveObject(swigCPtr, RTSObject.getCPtr(o));
  }

  public void FinishAdding() {
    CollisionModulePINVOKE.Rank_FinishAdding(swigCPtr);
  }

  public void Update() {
    CollisionModulePINVOKE.Rank_Update(swigCPtr);
  }

  public void Move(PointF pos) {
    CollisionModulePINVOKE.Rank_Move(swigCPtr, pos);
  }

  public float CalcSpeed(RTSObject o) {
    float ret = CollisionModulePINVOKE.Rank_CalcSpeed(swigCPtr, RTSObject.getCPtr(o));
    return ret;
  }

  public int GetGroupNumber() {
    int ret = CollisionModulePINVOKE.Rank_GetGroupNumber(swigCPtr);
    return ret;
  }

  public bool IsRunning() {
    bool ret = CollisionModulePINVOKE.Rank_IsRunning(swigCPtr);
    return ret;
  }

  public int GetRef() {
    int ret = CollisionModulePINVOKE.Rank_GetRef(swigCPtr);
    return ret;
  }

  public int AddRef() {
    int ret = CollisionModulePINVOKE.Rank_AddRef(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Returns the native result. Unlike CollisionObject3DBox.Release, it leaves the handle and
  /// ownership flag unchanged, so the wrapper still holds the pointer afterwards.
  /// </summary>
  public int Release() {
    int ret = CollisionModulePINVOKE.Rank_Release(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Returns null when the native call yields a zero pointer; otherwise it returns an owning
  /// wrapper created against the given world's handle.
  /// </summary>
  public static Rank Create(World world) {
    IntPtr cPtr = CollisionModulePINVOKE.Rank_Create(World.getCPtr(world));
    Rank ret = (cPtr == IntPtr.Zero) ? null : new Rank(cPtr, true);
    return ret;
  }

}

/// <summary>
/// Every accessor is a single native call, so no value is cached on the managed side, and repeated
/// getters always read current native state.
/// </summary>
internal class RTSObject : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal RTSObject(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(RTSObject obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new global::System.MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  public int GetID() {
    int ret = CollisionModulePINVOKE.RTSObject_GetID(swigCPtr);
    return ret;
  }

  public void SetID(int id) {
    CollisionModulePINVOKE.RTSObject_SetID(swigCPtr, id);
  }

  public int GetObjectType() {
    int ret = CollisionModulePINVOKE.RTSObject_GetObjectType(swigCPtr);
    return ret;
  }

  public void SetObjectType(int value) {
    CollisionModulePINVOKE.RTSObject_SetObjectType(swigCPtr, value);
  }

  public int GetRankPriority() {
    int ret = CollisionModulePINVOKE.RTSObject_GetRankPriority(swigCPtr);
    return ret;
  }

  public void SetRankPriority(int value) {
    CollisionModulePINVOKE.RTSObject_SetRankPriority(swigCPtr, value);
  }

  public IntPtr GetUserData() {
    return CollisionModulePINVOKE.RTSObject_GetUserData(swigCPtr);
  }

  public void SetUserData(IntPtr userData) {
    CollisionModulePINVOKE.RTSObject_SetUserData(swigCPtr, userData);
  }

  public PointF GetFrontDirection() {
    return CollisionModulePINVOKE.RTSObject_GetFrontDirection(swigCPtr);
  }

  /// <summary>
  /// The native int is cast straight to eRTSObjectState; a value with no named member still passes
  /// through unchanged.
  /// </summary>
  public eRTSObjectState GetState() {
    eRTSObjectState ret = (eRTSObjectState)CollisionModulePINVOKE.RTSObject_GetState(swigCPtr);
    return ret;
  }

  public PointF GetPosition() {
    return CollisionModulePINVOKE.RTSObject_GetPosition(swigCPtr);
  }

  public void SetPosition(PointF pos) {
    CollisionModulePINVOKE.RTSObject_SetPosition(swigCPtr, pos);
  }

  public int GetPathfindingIndex() {
    int ret = CollisionModulePINVOKE.RTSObject_GetPathfindingIndex(swigCPtr);
    return ret;
  }

  public void SetPathfindingIndex(int index) {
    CollisionModulePINVOKE.RTSObject_SetPathfindingIndex(swigCPtr, index);
  }

  /// <summary>
  /// Pathfinding and collision masks and groups are unsigned 32-bit here, unlike the 16-bit group
  /// and mask of CollisionObject3DBox.Create.
  /// </summary>
  public uint GetPathfindingMask() {
    uint ret = CollisionModulePINVOKE.RTSObject_GetPathfindingMask(swigCPtr);
    return ret;
  }

  public void SetPathfindingMask(uint mask) {
    CollisionModulePINVOKE.RTSObject_SetPathfindingMask(swigCPtr, mask);
  }

  public uint GetCollisionGroup() {
    uint ret = CollisionModulePINVOKE.RTSObject_GetCollisionGroup(swigCPtr);
    return ret;
  }

  public void SetCollisionGroup(uint group) {
    CollisionModulePINVOKE.RTSObject_SetCollisionGroup(swigCPtr, group);
  }

  public uint GetCollisionMask() {
    uint ret = CollisionModulePINVOKE.RTSObject_GetCollisionMask(swigCPtr);
    return ret;
  }

  public void SetCollisionMask(uint mask) {
    CollisionModulePINVOKE.RTSObject_SetCollisionMask(swigCPtr, mask);
  }

  public bool GetHit() {
    bool ret = CollisionModulePINVOKE.RTSObject_GetHit(swigCPtr);
    return ret;
  }

  public void SetHit(bool hit) {
    CollisionModulePINVOKE.RTSObject_SetHit(swigCPtr, hit);
  }

  public int GetGridSize() {
    int ret = CollisionModulePINVOKE.RTSObject_GetGridSize(swigCPtr);
    return ret;
  }

  public void SetGridSize(int size) {
    CollisionModulePINVOKE.RTSObject_SetGridSize(swigCPtr, size);
  }

  /// <summary>
  /// The movable form takes a radius and the fixed form takes a size; both forward the value
  /// unchanged.
  /// </summary>
  public void ChangeToMovableObject(float radius) {
    CollisionModulePINVOKE.RTSObject_ChangeToMovableObject(swigCPtr, radius);
  }

  public void ChangeToFixedObject(float size) {
    CollisionModulePINVOKE.RTSObject_ChangeToFixedObject(swigCPtr, size);
  }

  public float GetSpeed() {
    float ret = CollisionModulePINVOKE.RTSObject_GetSpeed(swigCPtr);
    return ret;
  }

  public void SetSpeed(float speed) {
    CollisionModulePINVOKE.RTSObject_SetSpeed(swigCPtr, speed);
  }

  public float GetRadius() {
    float ret = CollisionModulePINVOKE.RTSObject_GetRadius(swigCPtr);
    return ret;
  }

  public void SetRadius(float radius) {
    CollisionModulePINVOKE.RTSObject_SetRadius(swigCPtr, radius);
  }

  /// <summary>
  /// The index is not checked here against GetPathPointCount.
  /// </summary>
  public PointF GetPathPoint(int index) {
    return CollisionModulePINVOKE.RTSObject_GetPathPoint(swigCPtr, index);
  }

  public int GetPathPointCount() {
    int ret = CollisionModulePINVOKE.RTSObject_GetPathPointCount(swigCPtr);
    return ret;
  }

  public int CalcGridSize() {
    int ret = CollisionModulePINVOKE.RTSObject_CalcGridSize(swigCPtr);
    return ret;
  }

  public int CalcSize() {
    int ret = CollisionModulePINVOKE.RTSObject_CalcSize(swigCPtr);
    return ret;
  }

  public void Update() {
    CollisionModulePINVOKE.RTSObject_Update(swigCPtr);
  }

  /// <summary>
  /// Only forwards to native code; swigCPtr and swigCMemOwn are left as they are.
  /// </summary>
  public void Free() {
    CollisionModulePINVOKE.RTSObject_Free(swigCPtr);
  }

  public void Move(PointF position) {
    CollisionModulePINVOKE.RTSObject_Move__SWIG_0(swigCPtr, position);
  }

  /// <summary>
  /// The target is resolved through getCPtr, so a null target is sent as a null pointer.
  /// </summary>
  public void Move(RTSObject target) {
    CollisionModulePINVOKE.RTSObject_Move__SWIG_1(swigCPtr, getCPtr(target));
  }

  public void Move(PointF position, float radiusMin, float radiusMax) {
    CollisionModulePINVOKE.RTSObject_Move__SWIG_2(swigCPtr, position, radiusMin, radiusMax);
  }

  public void ChangeGoalPosition(PointF position) {
    CollisionModulePINVOKE.RTSObject_ChangeGoalPosition(swigCPtr, position);
  }

  public bool DoesBelongToRank() {
    bool ret = CollisionModulePINVOKE.RTSObject_DoesBelongToRank(swigCPtr);
    return ret;
  }

  public void ResignFromRank() {
    CollisionModulePINVOKE.RTSObject_ResignFromRank(swigCPtr);
  }

  /// <summary>
  /// Returns null when the native call yields a zero pointer; otherwise it returns an owning
  /// wrapper bound to the world's handle.
  /// </summary>
  public static RTSObject Create(World world) {
    IntPtr cPtr = CollisionModulePINVOKE.RTSObject_Create(World.getCPtr(world));
    RTSObject ret = (cPtr == IntPtr.Zero) ? null : new RTSObject(cPtr, true);
    return ret;
  }

  public int GetRef() {
    int ret = CollisionModulePINVOKE.RTSObject_GetRef(swigCPtr);
    return ret;
  }

  public int AddRef() {
    int ret = CollisionModulePINVOKE.RTSObject_AddRef(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Like Rank.Release, it returns the native result and leaves this wrapper's handle and flag as
  /// they were.
  /// </summary>
  public int Release() {
    int ret = CollisionModulePINVOKE.RTSObject_Release(swigCPtr);
    return ret;
  }

}

/// <summary>
/// Every shown method is static and needs no instance, yet the class can also hold an owned native
/// instance, which Dispose or the finalizer deletes.
/// </summary>
internal class Utils : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal Utils(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Utils obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Utils() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          CollisionModulePINVOKE.delete_Utils(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Creates a native instance and takes ownership of it; the static methods below work without
  /// one.
  /// </summary>
  public Utils() : this(CollisionModulePINVOKE.new_Utils(), true) {
  }

  public static long GetTime() {
    long ret = CollisionModulePINVOKE.Utils_GetTime();
    return ret;
  }

  /// <summary>
  /// The three GetDistance overloads map to separate native entry points by suffix: circle to
  /// circle, point to point, and circle to box.
  /// </summary>
  public static float GetDistance(float x1, float y1, float radius1, float x2, float y2, float radius2) {
    float ret = CollisionModulePINVOKE.Utils_GetDistance__SWIG_0(x1, y1, radius1, x2, y2, radius2);
    return ret;
  }

  public static float GetDistance(float x1, float y1, float x2, float y2) {
    float ret = CollisionModulePINVOKE.Utils_GetDistance__SWIG_1(x1, y1, x2, y2);
    return ret;
  }

  public static float GetDistance(float x1, float y1, float radius1, float x2, float y2, float width2, float height2) {
    float ret = CollisionModulePINVOKE.Utils_GetDistance__SWIG_2(x1, y1, radius1, x2, y2, width2, height2);
    return ret;
  }

  /// <summary>
  /// The IsHit overloads follow the same three shapes as GetDistance, each with its own native
  /// entry point.
  /// </summary>
  public static bool IsHit(float x1, float y1, float radius1, float x2, float y2, float radius2) {
    bool ret = CollisionModulePINVOKE.Utils_IsHit__SWIG_0(x1, y1, radius1, x2, y2, radius2);
    return ret;
  }

  public static bool IsHit(float x1, float y1, float x2, float y2) {
    bool ret = CollisionModulePINVOKE.Utils_IsHit__SWIG_1(x1, y1, x2, y2);
    return ret;
  }

  public static bool IsHit(float x1, float y1, float radius1, float x2, float y2, float width2, float height2) {
    bool ret = CollisionModulePINVOKE.Utils_IsHit__SWIG_2(x1, y1, radius1, x2, y2, width2, height2);
    return ret;
  }

}

/// <summary>
/// Create builds the native world; its handle is what RTSObject.Create and Rank.Create pass on to
/// native code.
/// </summary>
internal class World : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal World(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(World obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          throw new global::System.MethodAccessException("C++ destructor does not have public access");
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
    }
  }

  public void EnableField(int index) {
    CollisionModulePINVOKE.World_EnableField(swigCPtr, index);
  }

  public void AddObstacle(uint mask, int x, int y) {
    CollisionModulePINVOKE.World_AddObstacle(swigCPtr, mask, x, y);
  }

  public void RemoveObstacle(uint mask, int x, int y) {
    CollisionModulePINVOKE.World_RemoveObstacle(swigCPtr, mask, x, y);
  }

  public void Update() {
    CollisionModulePINVOKE.World_Update(swigCPtr);
  }

  /// <summary>
  /// Each call wraps the pointer in a new non-owning Map, so disposing that wrapper never deletes
  /// the world's map. Returns null on a zero pointer.
  /// </summary>
  public Map GetMap() {
    IntPtr cPtr = CollisionModulePINVOKE.World_GetMap(swigCPtr);
    Map ret = (cPtr == IntPtr.Zero) ? null : new Map(cPtr, false);
    return ret;
  }

  /// <summary>
  /// Like GetMap, it returns a new non-owning wrapper on each call, or null on a zero pointer.
  /// </summary>
  public Minimap GetMinimap() {
    IntPtr cPtr = CollisionModulePINVOKE.World_GetMinimap(swigCPtr);
    Minimap ret = (cPtr == IntPtr.Zero) ? null : new Minimap(cPtr, false);
    return ret;
  }

  public int GetRef() {
    int ret = CollisionModulePINVOKE.World_GetRef(swigCPtr);
    return ret;
  }

  public int AddRef() {
    int ret = CollisionModulePINVOKE.World_AddRef(swigCPtr);
    return ret;
  }

  public int Release() {
    int ret = CollisionModulePINVOKE.World_Release(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Returns null when native creation yields a zero pointer; otherwise the wrapper owns the world.
  /// </summary>
  public static World Create(int gridWidthCount, int gridHeightCount, float gridSize, int playerCount, int minimapWidth, int minimapHeight) {
    IntPtr cPtr = CollisionModulePINVOKE.World_Create(gridWidthCount, gridHeightCount, gridSize, playerCount, minimapWidth, minimapHeight);
    World ret = (cPtr == IntPtr.Zero) ? null : new World(cPtr, true);
    return ret;
  }

  /// <summary>
  /// ObjectAttribute is passed by reference, so native code works on the caller's struct. The Is*
  /// queries return a bool, while the Get* forms return nothing.
  /// </summary>
  public bool IsHitPoint(float x, float y, ref ObjectAttribute attribute) {
    bool ret = CollisionModulePINVOKE.World_IsHitPoint(swigCPtr, x, y, ref attribute);
    return ret;
  }

  public void GetHitPoint(float x, float y, ref ObjectAttribute attribute) {
    CollisionModulePINVOKE.World_GetHitPoint(swigCPtr, x, y, ref attribute);
  }

  public bool IsHitCircle(float x, float y, float radius, ref ObjectAttribute attribute) {
    bool ret = CollisionModulePINVOKE.World_IsHitCircle(swigCPtr, x, y, radius, ref attribute);
    return ret;
  }

  public void GetHitCircle(float x, float y, float radius, ref ObjectAttribute attribute) {
    CollisionModulePINVOKE.World_GetHitCircle(swigCPtr, x, y, radius, ref attribute);
  }

  /// <summary>
  /// Takes targetRadius as the last argument; the next overload omits it and calls a different
  /// native entry point.
  /// </summary>
  public bool IsHitLine(float startx, float starty, float endx, float endy, ref ObjectAttribute attribute, float targetRadius) {
    bool ret = CollisionModulePINVOKE.World_IsHitLine__SWIG_0(swigCPtr, startx, starty, endx, endy, ref attribute, targetRadius);
    return ret;
  }

  public bool IsHitLine(float startx, float starty, float endx, float endy, ref ObjectAttribute attribute) {
    bool ret = CollisionModulePINVOKE.World_IsHitLine__SWIG_1(swigCPtr, startx, starty, endx, endy, ref attribute);
    return ret;
  }

  public void GetHitLine(float startx, float starty, float endx, float endy, ref ObjectAttribute attribute) {
    CollisionModulePINVOKE.World_GetHitLine__SWIG_0(swigCPtr, startx, starty, endx, endy, ref attribute);
  }

  /// <summary>
  /// Here radius comes first, unlike IsHitLine where targetRadius comes last; because every
  /// argument is a float, a mix-up still compiles.
  /// </summary>
  public void GetHitLine(float radius, float startx, float starty, float endx, float endy, ref ObjectAttribute attribute) {
    CollisionModulePINVOKE.World_GetHitLine__SWIG_1(swigCPtr, radius, startx, starty, endx, endy, ref attribute);
  }

  public bool IsHitRectangle(float x, float y, float width, float height, float rotation, ref ObjectAttribute attribute) {
    bool ret = CollisionModulePINVOKE.World_IsHitRectangle(swigCPtr, x, y, width, height, rotation, ref attribute);
    return ret;
  }

  public void GetHitRectangle(float x, float y, float width, float height, float rotation, ref ObjectAttribute attribute) {
    CollisionModulePINVOKE.World_GetHitRectangle(swigCPtr, x, y, width, height, rotation, ref attribute);
  }

  /// <summary>
  /// The index is not checked here against GetHitObjectCount.
  /// </summary>
  public IntPtr GetHitObjectUserData(int index) {
    return CollisionModulePINVOKE.World_GetHitObjectUserData(swigCPtr, index);
  }

  public int GetHitObjectCount() {
    int ret = CollisionModulePINVOKE.World_GetHitObjectCount(swigCPtr);
    return ret;
  }

}

}
