/*
 * Keeps a process-wide table from numeric handles to core objects, guarded by a lock on the table
 * itself. Each *_Create or new_* entry builds a core object, links it to its world or collision
 * map and registers it. Entries given a handle resolve it through Get and then delegate. Objects
 * and ranks lock their world, and boxes lock their collision map. Reference counts are therefore
 * raised under one lock per world or map. Release entries drop handles from the table once a count
 * reaches zero.
 */
namespace RTS.swig {

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

/// <summary>
/// The entry points the swig wrappers call. There is no native module: each entry looks up the
/// handle it is given and calls the managed core (CoreWorld, CoreObject, CoreRank, CoreMap,
/// CoreMinimap, CoreCollisionMap3D). Handles are numbers from a table and are never reused, so a
/// stale wrapper meets ObjectDisposedException rather than another object.
/// </summary>
internal static class CollisionModulePINVOKE {
  /// <summary>
  /// Maps handle numbers to core objects. All reads and writes of it happen inside lock (handles).
  /// </summary>
  static readonly Dictionary<long, CoreHandle> handles = new Dictionary<long, CoreHandle>();
  /// <summary>
  /// Only grows. The first handle is 1, so IntPtr.Zero never names a live object.
  /// </summary>
  static long lastHandle;

  /// <summary>
  /// Increments the counter and inserts under the same lock, so two threads never get the same
  /// number. The number is also stored in o.Handle, which Unregister and the World_GetMap and
  /// World_GetMinimap entries rely on.
  /// </summary>
  static IntPtr Register(CoreHandle o) {
    lock (handles) {
      handles.Add(++lastHandle, o);
      return o.Handle = new IntPtr(lastHandle);
    }
  }

  /// <summary>
  /// Dictionary.Remove ignores an absent key, so unregistering a handle twice does nothing.
  /// </summary>
  static void Unregister(CoreHandle o) {
    lock (handles) handles.Remove(o.Handle.ToInt64());
  }

  /// <summary>
  /// A missing handle leaves o null and fails the type test. A handle of another kind also fails
  /// it: a map handle passed to O throws ObjectDisposedException named CoreObject.
  /// </summary>
  static T Get<T>(HandleRef h) where T : CoreHandle {
    CoreHandle o;
    lock (handles) handles.TryGetValue(h.Handle.ToInt64(), out o);
    if (!(o is T)) throw new ObjectDisposedException(typeof(T).Name);
    return (T)o;
  }

  static CoreWorld W(HandleRef h) { return Get<CoreWorld>(h); }
  static CoreObject O(HandleRef h) { return Get<CoreObject>(h); }
  static CoreRank R(HandleRef h) { return Get<CoreRank>(h); }
  static CoreMap M(HandleRef h) { return Get<CoreMap>(h); }
  static CoreMinimap MM(HandleRef h) { return Get<CoreMinimap>(h); }
  static CoreCollisionMap3D C(HandleRef h) { return Get<CoreCollisionMap3D>(h); }
  static CoreBox3D B(HandleRef h) { return Get<CoreBox3D>(h); }

  // World

  public static IntPtr World_Create(int w, int h, float gridSize, int players, int minimapWidth, int minimapHeight) {
    // The map and the minimap are registered before the world. From a fresh table they get handles
    // 1 and 2 and the world gets 3.
    var world = new CoreWorld(w, h, gridSize, players, minimapWidth, minimapHeight);
    Register(world.Map);
    Register(world.Minimap);
    return Register(world);
  }
  /// <summary>
  /// Returns the handle registered in World_Create, so every call yields the same number and
  /// registers nothing new.
  /// </summary>
  public static IntPtr World_GetMap(HandleRef h) { return W(h).Map.Handle; }
  public static IntPtr World_GetMinimap(HandleRef h) { return W(h).Minimap.Handle; }
  public static void World_EnableField(HandleRef h, int index) { W(h).Map.EnableField(index); }
  public static void World_Update(HandleRef h) { W(h).Update(); }
  public static void World_AddObstacle(HandleRef h, uint mask, int x, int y) { W(h).SetObstacle(mask, x, y, true); }
  public static void World_RemoveObstacle(HandleRef h, uint mask, int x, int y) { W(h).SetObstacle(mask, x, y, false); }
  public static int World_GetRef(HandleRef h) { return W(h).Ref; }
  public static int World_AddRef(HandleRef h) { var w = W(h); lock (w) return ++w.Ref; }

  /// <summary>
  /// At 0 the world ends, and with it its map, minimap, objects and ranks.
  /// </summary>
  public static int World_Release(HandleRef h) {
    var w = W(h);
    lock (w) {
      // Handles leave the table before Destroy runs, so a later call through any of them throws
      // instead of reaching a destroyed core object.
      if (--w.Ref > 0) return w.Ref;
      foreach (var o in w.Objects) Unregister(o);
      foreach (var r in w.Ranks) Unregister(r);
      Unregister(w.Map);
      Unregister(w.Minimap);
      Unregister(w);
      w.Destroy();
      return 0;
    }
  }

  /// <summary>
  /// Each Is* form passes false and returns Query's answer. Each Get* form passes true and returns
  /// nothing, and callers then read w.Hits through World_GetHitObjectCount and
  /// World_GetHitObjectUserData.
  /// </summary>
  public static bool World_IsHitPoint(HandleRef h, float x, float y, ref ObjectAttribute a) { return W(h).Query(a, o => o.HitsPoint(x, y), false); }
  public static void World_GetHitPoint(HandleRef h, float x, float y, ref ObjectAttribute a) { W(h).Query(a, o => o.HitsPoint(x, y), true); }
  public static bool World_IsHitCircle(HandleRef h, float x, float y, float r, ref ObjectAttribute a) { return W(h).Query(a, o => o.HitsCircle(x, y, r), false); }
  public static void World_GetHitCircle(HandleRef h, float x, float y, float r, ref ObjectAttribute a) { W(h).Query(a, o => o.HitsCircle(x, y, r), true); }
  public static bool World_IsHitLine__SWIG_0(HandleRef h, float sx, float sy, float ex, float ey, ref ObjectAttribute a, float targetRadius) { return W(h).Query(a, o => o.HitsSegment(sx, sy, ex, ey, targetRadius), false); }
  public static bool World_IsHitLine__SWIG_1(HandleRef h, float sx, float sy, float ex, float ey, ref ObjectAttribute a) { return W(h).Query(a, o => o.HitsSegment(sx, sy, ex, ey, 0), false); }
  public static void World_GetHitLine__SWIG_0(HandleRef h, float sx, float sy, float ex, float ey, ref ObjectAttribute a) { W(h).Query(a, o => o.HitsSegment(sx, sy, ex, ey, 0), true); }
  /// <summary>
  /// This Get form takes the radius before the segment, unlike World_IsHitLine__SWIG_0, which takes
  /// it last.
  /// </summary>
  public static void World_GetHitLine__SWIG_1(HandleRef h, float radius, float sx, float sy, float ex, float ey, ref ObjectAttribute a) { W(h).Query(a, o => o.HitsSegment(sx, sy, ex, ey, radius), true); }
  public static bool World_IsHitRectangle(HandleRef h, float x, float y, float w, float ht, float rot, ref ObjectAttribute a) { return W(h).Query(a, o => o.HitsRectangle(x, y, w, ht, rot), false); }
  public static void World_GetHitRectangle(HandleRef h, float x, float y, float w, float ht, float rot, ref ObjectAttribute a) { W(h).Query(a, o => o.HitsRectangle(x, y, w, ht, rot), true); }
  public static int World_GetHitObjectCount(HandleRef h) { var w = W(h); lock (w) return w.Hits.Count; }
  /// <summary>
  /// The index must lie in [0, World_GetHitObjectCount). Count and read take the world lock
  /// separately, so a query run between them can change the list.
  /// </summary>
  public static IntPtr World_GetHitObjectUserData(HandleRef h, int i) { var w = W(h); lock (w) return w.Hits[i]; }

  // Map

  public static IntPtr new_Map(float gridSize, int w, int h, int players) { return Register(new CoreMap(null, gridSize, w, h, players)); }
  public static void delete_Map(HandleRef h) { var m = M(h); Unregister(m); m.Destroy(); }
  public static void Map_AddView(HandleRef h, ref ViewRangeParameter v) { M(h).AddView(ref v, 1); }
  public static void Map_RemoveView(HandleRef h, ref ViewRangeParameter v) { M(h).AddView(ref v, -1); }
  /// <summary>
  /// Both steps hold m.Sync, so other code holding that lock sees either the old view or the new
  /// one. The old view is removed before the new one is added.
  /// </summary>
  public static void Map_ChangeView(HandleRef h, ref ViewRangeParameter to, ref ViewRangeParameter from) {
    var m = M(h);
    lock (m.Sync) {
      m.AddView(ref from, -1);
      m.AddView(ref to, 1);
    }
  }
  public static int Map_GetWidthCount(HandleRef h) { return M(h).W; }
  public static int Map_GetHeightCount(HandleRef h) { return M(h).H; }
  public static IntPtr Map_GetLightMap(HandleRef h, int player) { return M(h).GetLightMap(player); }
  public static bool Map_IsShownArea__SWIG_0(HandleRef h, int player, int sx, int sy, int ex, int ey) { return M(h).IsArea(true, player, sx, sy, ex, ey); }
  public static bool Map_IsSearchedArea__SWIG_0(HandleRef h, int player, int sx, int sy, int ex, int ey) { return M(h).IsArea(false, player, sx, sy, ex, ey); }
  /// <summary>
  /// Turns a row-major cell index into a one-cell area. With W = 64, index 130 gives x = 130 % 64 =
  /// 2 and y = 130 / 64 = 2.
  /// </summary>
  public static bool Map_IsShownArea__SWIG_1(HandleRef h, int player, int index) { var m = M(h); return m.IsArea(true, player, index % m.W, index / m.W, index % m.W, index / m.W); }
  public static bool Map_IsSearchedArea__SWIG_1(HandleRef h, int player, int index) { var m = M(h); return m.IsArea(false, player, index % m.W, index / m.W, index % m.W, index / m.W); }

  // Minimap

  public static IntPtr new_Minimap(HandleRef map, int width, int height) { return Register(new CoreMinimap(M(map), width, height)); }
  public static void delete_Minimap(HandleRef h) { var m = MM(h); Unregister(m); m.Destroy(); }
  public static void Minimap_ClearBaseColor(HandleRef h) { MM(h).ClearBase(); }
  public static void Minimap_WriteBaseColor(HandleRef h, int x, int y, int w, int ht, byte r, byte g, byte b) { MM(h).WriteBase(x, y, w, ht, r, g, b); }
  public static void Minimap_WriteFixedObjectColor(HandleRef h, int x, int y, int w, int ht, byte r, byte g, byte b) { MM(h).WriteFixed(x, y, w, ht, r, g, b); }
  public static void Minimap_WriteMovableObjectColor(HandleRef h, int x, int y, int w, int ht, byte r, byte g, byte b) { MM(h).WriteMovable(x, y, w, ht, r, g, b); }
  public static void Minimap_WriteSelectedObjectColor(HandleRef h, int x, int y, int w, int ht, byte r, byte g, byte b) { MM(h).WriteSelected(x, y, w, ht, r, g, b); }
  public static void Minimap_ClearSelectedMinimap(HandleRef h) { MM(h).ClearSelected(); }
  public static void Minimap_StartUpdate(HandleRef h, int player, bool isResetted) { MM(h).StartUpdate(player, isResetted); }
  public static void Minimap_EndUpdate(HandleRef h) { MM(h).Compose(); }
  public static IntPtr Minimap_GetImage(HandleRef h) { return MM(h).GetImage(false); }
  public static IntPtr Minimap_GetSelectedImage(HandleRef h) { return MM(h).GetImage(true); }

  // RTSObject

  public static IntPtr RTSObject_Create(HandleRef world) {
    var w = W(world);
    var o = new CoreObject(w);
    // The object joins the world list under the world lock before it gets a handle. World_Release
    // walks that list to unregister the objects.
    lock (w) w.Objects.Add(o);
    return Register(o);
  }
  public static int RTSObject_GetRef(HandleRef h) { return O(h).Ref; }
  public static int RTSObject_AddRef(HandleRef h) { var o = O(h); lock (o.World) return ++o.Ref; }
  public static int RTSObject_Release(HandleRef h) {
    var o = O(h);
    // The handle stays in the table while other references remain, and leaves it only when the
    // count returned is 0.
    int n = o.Release();
    if (n == 0) Unregister(o);
    return n;
  }
  public static int RTSObject_GetID(HandleRef h) { return O(h).ID; }
  public static void RTSObject_SetID(HandleRef h, int id) { O(h).ID = id; }
  public static int RTSObject_GetObjectType(HandleRef h) { return O(h).ObjectType; }
  public static void RTSObject_SetObjectType(HandleRef h, int value) { O(h).ObjectType = value; }
  public static int RTSObject_GetRankPriority(HandleRef h) { return O(h).RankPriority; }
  public static void RTSObject_SetRankPriority(HandleRef h, int value) { O(h).RankPriority = value; }
  public static IntPtr RTSObject_GetUserData(HandleRef h) { return O(h).UserData; }
  public static void RTSObject_SetUserData(HandleRef h, IntPtr userData) { O(h).UserData = userData; }
  public static PointF RTSObject_GetFrontDirection(HandleRef h) { return O(h).FrontDirection; }
  public static int RTSObject_GetState(HandleRef h) { return (int)O(h).State; }
  public static PointF RTSObject_GetPosition(HandleRef h) { return O(h).Position; }
  public static void RTSObject_SetPosition(HandleRef h, PointF p) { O(h).SetPosition(p); }
  public static int RTSObject_GetPathfindingIndex(HandleRef h) { return O(h).PathfindingIndex; }
  public static void RTSObject_SetPathfindingIndex(HandleRef h, int index) { O(h).PathfindingIndex = index; }
  public static uint RTSObject_GetPathfindingMask(HandleRef h) { return O(h).PathfindingMask; }
  public static void RTSObject_SetPathfindingMask(HandleRef h, uint mask) { O(h).SetPathfindingMask(mask); }
  public static uint RTSObject_GetCollisionGroup(HandleRef h) { return O(h).CollisionGroup; }
  public static void RTSObject_SetCollisionGroup(HandleRef h, uint group) { O(h).CollisionGroup = group; }
  public static uint RTSObject_GetCollisionMask(HandleRef h) { return O(h).CollisionMask; }
  public static void RTSObject_SetCollisionMask(HandleRef h, uint mask) { O(h).CollisionMask = mask; }
  public static bool RTSObject_GetHit(HandleRef h) { return O(h).Hit; }
  public static void RTSObject_SetHit(HandleRef h, bool hit) { O(h).Hit = hit; }
  public static int RTSObject_GetGridSize(HandleRef h) { return O(h).GridSize; }
  public static void RTSObject_SetGridSize(HandleRef h, int size) { O(h).GridSize = size; }
  public static int RTSObject_CalcGridSize(HandleRef h) { var o = O(h); return (int)Math.Ceiling(o.GridSize / o.World.GridSize); }
  /// <summary>
  /// Fixed objects report their side, movable ones their diameter, rounded up: a radius of 1.3
  /// gives 2.6 and then 3.
  /// </summary>
  public static int RTSObject_CalcSize(HandleRef h) { var o = O(h); return (int)Math.Ceiling(o.IsFixed ? o.Size : o.Radius * 2); }
  public static void RTSObject_ChangeToMovableObject(HandleRef h, float radius) { O(h).ChangeToMovable(radius); }
  public static void RTSObject_ChangeToFixedObject(HandleRef h, float size) { O(h).ChangeToFixed(size); }
  public static float RTSObject_GetSpeed(HandleRef h) { return O(h).Speed; }
  public static void RTSObject_SetSpeed(HandleRef h, float speed) { O(h).Speed = speed; }
  public static float RTSObject_GetRadius(HandleRef h) { return O(h).Radius; }
  public static void RTSObject_SetRadius(HandleRef h, float radius) { O(h).Radius = radius; }
  public static PointF RTSObject_GetPathPoint(HandleRef h, int index) { var o = O(h); lock (o.World) return o.Path[index]; }
  public static int RTSObject_GetPathPointCount(HandleRef h) { var o = O(h); lock (o.World) return o.Path.Count; }
  public static void RTSObject_Update(HandleRef h) { O(h).Update(); }
  public static void RTSObject_Free(HandleRef h) { O(h).Free(); }
  public static void RTSObject_Move__SWIG_0(HandleRef h, PointF p) { O(h).Move(p); }
  /// <summary>
  /// Reads the target position once, so the mover heads for where the target stood at the call and
  /// does not follow it.
  /// </summary>
  public static void RTSObject_Move__SWIG_1(HandleRef h, HandleRef target) { O(h).Move(O(target).Position); }
  public static void RTSObject_Move__SWIG_2(HandleRef h, PointF p, float radiusMin, float radiusMax) { O(h).Move(p, radiusMax); }
  public static void RTSObject_ChangeGoalPosition(HandleRef h, PointF p) {
    var o = O(h);
    // A stopped object stays stopped. The state test and Move run under the world lock, so no
    // other locked call changes the state between them.
    lock (o.World) if (o.State != eRTSObjectState.RTSOBJECT_STATE_FREE) o.Move(p);
  }
  public static bool RTSObject_DoesBelongToRank(HandleRef h) { return O(h).Rank != null; }
  public static void RTSObject_ResignFromRank(HandleRef h) {
    var o = O(h);
    // Rank.Remove runs only for a member, so resigning twice is harmless.
    lock (o.World) if (o.Rank != null) o.Rank.Remove(o);
  }

  // Rank

  public static IntPtr Rank_Create(HandleRef world) {
    var w = W(world);
    var r = new CoreRank(w);
    lock (w) w.Ranks.Add(r);
    return Register(r);
  }
  public static void Rank_AddObject(HandleRef h, HandleRef o) { R(h).Add(O(o)); }
  public static void Rank_RemoveObject(HandleRef h, HandleRef o) { R(h).Remove(O(o)); }
  // Members may join at any time, so there is nothing to close.
  public static void Rank_FinishAdding(HandleRef h) { R(h); }
  public static void Rank_Move(HandleRef h, PointF p) { R(h).Move(p); }
  public static void Rank_Update(HandleRef h) { R(h).Update(); }
  public static bool Rank_IsRunning(HandleRef h) { return R(h).Running; }
  /// <summary>
  /// The rank reports one speed, and the object handle is not looked up.
  /// </summary>
  public static float Rank_CalcSpeed(HandleRef h, HandleRef o) { return R(h).CalcSpeed(); }
  public static int Rank_GetGroupNumber(HandleRef h) { var r = R(h); lock (r.World) return r.Members.Count; }
  public static int Rank_GetRef(HandleRef h) { return R(h).Ref; }
  public static int Rank_AddRef(HandleRef h) { var r = R(h); lock (r.World) return ++r.Ref; }
  public static int Rank_Release(HandleRef h) {
    var r = R(h);
    lock (r.World) {
      if (--r.Ref > 0) return r.Ref;
      // Iterates over a copy, so Remove may change Members during the loop. The rank is then taken
      // out of the world list, so World_Release does not reach it again.
      foreach (var o in r.Members.ToArray()) r.Remove(o);
      r.World.Ranks.Remove(r);
      Unregister(r);
      return 0;
    }
  }

  // Utils

  public static IntPtr new_Utils() { return Register(new CoreHandle()); }
  public static void delete_Utils(HandleRef h) { Unregister(Get<CoreHandle>(h)); }

  /// <summary>
  /// Microseconds from a monotonic clock (Game.cs runs 50,000 per model tick).
  /// </summary>
  public static long Utils_GetTime() { return (long)(Stopwatch.GetTimestamp() * (1000000.0 / Stopwatch.Frequency)); }
  /// <summary>
  /// Gap between two circles. If Geometry.Distance gives 5 for the centres and the radii are 1 and
  /// 2, the result is 2. Overlapping circles give a negative value.
  /// </summary>
  public static float Utils_GetDistance__SWIG_0(float x1, float y1, float r1, float x2, float y2, float r2) { return Geometry.Distance(x1, y1, x2, y2) - r1 - r2; }
  public static float Utils_GetDistance__SWIG_1(float x1, float y1, float x2, float y2) { return Geometry.Distance(x1, y1, x2, y2); }
  public static float Utils_GetDistance__SWIG_2(float x1, float y1, float r1, float x2, float y2, float w2, float h2) { return Geometry.PointRect(x1, y1, x2, y2, w2, h2) - r1; }
  /// <summary>
  /// Uses a strict comparison, so circles that only touch do not hit. A distance of 3 with radii 1
  /// and 2 returns false.
  /// </summary>
  public static bool Utils_IsHit__SWIG_0(float x1, float y1, float r1, float x2, float y2, float r2) { return Geometry.Distance(x1, y1, x2, y2) < r1 + r2; }
  /// <summary>
  /// Two points hit only when both coordinates are exactly equal, with no tolerance.
  /// </summary>
  public static bool Utils_IsHit__SWIG_1(float x1, float y1, float x2, float y2) { return x1 == x2 && y1 == y2; }
  public static bool Utils_IsHit__SWIG_2(float x1, float y1, float r1, float x2, float y2, float w2, float h2) { return Geometry.PointRect(x1, y1, x2, y2, w2, h2) < r1; }

  // CollisionMap3D and CollisionObject3DBox

  public static IntPtr CollisionMap3D_Create() { return Register(new CoreCollisionMap3D()); }
  /// <summary>
  /// Only validates the handle, so updating a released map throws.
  /// </summary>
  public static void CollisionMap3D_Update(HandleRef h) { C(h); }
  public static void CollisionMap3D_GetObjectsWithRay(HandleRef h, float fx, float fy, float fz, float tx, float ty, float tz, ushort group, ushort mask) { C(h).Ray(fx, fy, fz, tx, ty, tz, group, mask); }
  public static int CollisionMap3D_GetHitObjectCount(HandleRef h) { var c = C(h); lock (c) return c.Hits.Count; }
  /// <summary>
  /// The index must lie in [0, CollisionMap3D_GetHitObjectCount). Each entry is the user data a box
  /// held when the last ray ran.
  /// </summary>
  public static IntPtr CollisionMap3D_GetHitObjectUserData(HandleRef h, int i) { var c = C(h); lock (c) return c.Hits[i]; }
  public static int CollisionMap3D_Release(HandleRef h) {
    var c = C(h);
    lock (c) {
      if (--c.Ref > 0) return c.Ref;
      // Box handles go away with the map. A box wrapper disposed after this throws at SetUserData,
      // before its GCHandle is freed, so boxes must be released before their map.
      foreach (var b in c.Boxes) Unregister(b);
      c.Boxes.Clear();
      Unregister(c);
      return 0;
    }
  }

  public static IntPtr CollisionObject3DBox_Create(HandleRef map, float sx, float sy, float sz, ushort group, ushort mask) {
    var c = C(map);
    var b = new CoreBox3D(c, new Vector3DF(sx, sy, sz), group, mask);
    // The box is added to the map list under the map lock, so a ray running at the same time never
    // sees the list half changed.
    lock (c) c.Boxes.Add(b);
    return Register(b);
  }
  /// <summary>
  /// Takes the map lock that Ray holds, so a ray never reads a position mid-write.
  /// </summary>
  public static void CollisionObject3DBox_SetPosition(HandleRef h, float x, float y, float z) { var b = B(h); lock (b.Map) b.Position = new Vector3DF(x, y, z); }
  public static Vector3DF CollisionObject3DBox_GetPosition(HandleRef h) { return B(h).Position; }
  public static Vector3DF CollisionObject3DBox_GetSize(HandleRef h) { return B(h).Size; }
  public static IntPtr CollisionObject3DBox_GetUserData(HandleRef h) { return B(h).UserData; }
  public static void CollisionObject3DBox_SetUserData(HandleRef h, IntPtr userData) { B(h).UserData = userData; }
  public static int CollisionObject3DBox_AddRef(HandleRef h) { var b = B(h); lock (b.Map) return ++b.Ref; }
  public static int CollisionObject3DBox_Release(HandleRef h) {
    var b = B(h);
    lock (b.Map) {
      if (--b.Ref > 0) return b.Ref;
      // The box leaves the map list first, so later rays stop reporting it. Its handle then leaves
      // the table.
      b.Map.Boxes.Remove(b);
      Unregister(b);
      return 0;
    }
  }
}

}
