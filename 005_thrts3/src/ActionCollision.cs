/*
 * Picks an attack target for a unit. It asks the RTS world for objects inside a circle, then scans
 * the hits for the nearest enemy unit and the nearest enemy building that the attacker can fire
 * at. FindEnemy is the public entry and calls GetEnemiesFrom with the default type 0. The query
 * attribute, the hit list and its count live in shared static fields, so each call overwrites what
 * the previous call left there.
 */
using System;

using System.Collections.Generic;
using System.Drawing;
using RTS;

namespace thrts3
{
	/// <summary>
	/// 攻撃時の当たり判定
	/// </summary>
	public class ActionCollision
	{
		/// <summary>
		/// Reused filter for the circle query; GetEnemiesFrom overwrites its group and mask fields
		/// on every call before querying.
		/// </summary>
		public static RTS.ObjectAttribute CollisionAttribute = new RTS.ObjectAttribute();

		/// <summary>
		/// Results of the latest query, still readable after GetEnemiesFrom returns;
		/// CollisionObjects refers to the world's own HitObjects list.
		/// </summary>
		public static int CollisionCount = 0;
		public static List<RTS.Object> CollisionObjects;

		static private RTS.PointF[] points = new RTS.PointF[16];

		public static WorkObject FindEnemy(World world,Unit unit, float x, float y, float minRadius, float maxRadius,float speed)
		{
			return GetEnemiesFrom(world,unit, x, y, minRadius, maxRadius,speed);
		}

		private static List<Unit> Units = new List<Unit>();

		/// <summary>
		/// With type 0 the nearest unit is preferred and the nearest building is the fallback; with
		/// type 1 only a building is returned. A speed of 0 adds a range test: a candidate must lie
		/// within maxRadius of the attacker and, when minRadius is non-zero, outside minRadius.
		/// </summary>
		static private WorkObject GetEnemiesFrom(World world, Unit unit, float x, float y, float minRadius, float maxRadius, float speed,int type=0)
		{
			CollisionAttribute.TypeGroup = 3072u;
			CollisionAttribute.Group = CollisionAttribute.TypeGroup;
			CollisionAttribute.Mask = 1u;
			CollisionAttribute.TypeMask = unit.faction.TeamOthers;

			// Broad phase: only objects within maxRadius of (x, y) that pass the attribute filter
			// end up in HitObjects.
			world.RTSWorld.GetHitCircle(x, y, maxRadius, ref CollisionAttribute);
			CollisionObjects = world.RTSWorld.HitObjects;
			CollisionCount = CollisionObjects.Count;

			Unit nearestUnit = null;
			Building nearestBuilding = null;
			// Starts far above any real distance, so the first valid candidate always replaces it.
			float minimumUnitDistance = 3.3230698e+35f;
			float minimumBuildingDistance = 3.3230698e+35f;

			for (int i = 0; i < CollisionCount; i++)
			{
				Unit targetUnit = CollisionObjects[i].UserData as Unit;
				Building targetBuild = CollisionObjects[i].UserData as Building;
				if (targetUnit != null)
				{
					if (Helper.IsSameTeam(unit.faction, targetUnit.faction)) continue;

					// The distance is truncated to int, so candidates at 4.2 and 4.9 both count as
					// 4, and the strict comparison below keeps the one seen first.
					int distance_i = (int)Utls.GetDistance(targetUnit, unit);
					// A null bullet parameter means the attacker has nothing that applies to this
					// target at this distance, so the target is skipped.
					if ((unit != null) && (unit.GetModifiedBulletParameter(targetUnit, distance_i) == null)) continue;

					// Stationary case: skip targets whose hit shape does not reach within
					// maxRadius of the attacker, and, when minRadius is set, targets already
					// inside minRadius.
					if (speed == 0f && (targetUnit.IsHit(unit.Position.X,unit.Position.Z,maxRadius) == false || 
						(minRadius != 0f && targetUnit.IsHit(unit.Position.X, unit.Position.Z, minRadius))))
						continue; // if not in maxRadius of target unit don't proceed
					if (distance_i < minimumUnitDistance)
					{
						nearestUnit = targetUnit;
						minimumUnitDistance = distance_i;
					}
				} else if (targetBuild != null && targetBuild.State != BuildingStatus.ConstructionPlanned)
				{
					// Buildings in the ConstructionPlanned state never reach this point, so they
					// are never targeted.
					if (Helper.IsSameTeam(unit.faction, targetBuild.faction)) continue;

					int distance_i = (int)Utls.GetDistance(targetBuild, unit);
					if ((unit != null) && (unit.GetModifiedBulletParameter(targetBuild, distance_i) == null)) continue;
					// Same range rule as for units, written as an accept test: a moving attacker
					// accepts any building, and a stationary one needs the building inside
					// maxRadius and, if minRadius is set, outside it.
					if (speed != 0f || (targetBuild.IsHit(unit.Position.X, unit.Position.Z, maxRadius) && 
						(minRadius == 0f || (minRadius != 0f && targetBuild.IsHit(unit.Position.X, unit.Position.Z, minRadius) == false))))
					{
						if (distance_i < minimumBuildingDistance)
						{
							nearestBuilding = targetBuild;
							minimumBuildingDistance = distance_i;
						}
					}
				}
			} // end for count

			// The bullet parameters are fetched again for the two winners, with distance -1
			// instead of the measured one.
			BulletParameter bulletU = nearestUnit != null ? unit.GetModifiedBulletParameter(nearestUnit, -1f) : null;
			BulletParameter bulletB = nearestBuilding != null ? unit.GetModifiedBulletParameter(nearestBuilding, -1f) : null;

			// When the chosen unit has no bullet but the chosen building has one, the building is
			// returned before the type rules are applied.
			if (bulletU == null) 
				if (bulletB != null) 
				return nearestBuilding;

			if (type == 0)
			{
				if (nearestUnit != null) return nearestUnit;
				else return nearestBuilding;
			}
			else if (type == 1)
			{
				if (nearestBuilding != null) return nearestBuilding;
			}
			return null;
		}// end getEnemiesFrom()
	}
}
