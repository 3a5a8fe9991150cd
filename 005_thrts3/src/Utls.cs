/*
 * Static helpers for game logic: hit queries against the RTS world through one shared attribute,
 * angle conversions, and edge-to-edge distance and range tests between objects. A hit query is a
 * sequence of calls: SetGroup and SetMask, then GetHitCircle or GetHitRectangle, then
 * GetHitObjects before the next query. The attribute is static, so its settings stay in force for
 * every later query until changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3
{
    public class Utls
    {
        /// <summary>
        /// GetHitCircle and GetHitRectangle search with this attribute, set up like ActionCollision's:
        /// SetGroup takes the object kinds (Define.UnitMask...), SetMask the teams.
        /// </summary>
        static RTS.ObjectAttribute hitAttribute = new RTS.ObjectAttribute();

        /// <summary>
        /// Sets TypeGroup and Group to the same value and resets Mask to 1. SetMask writes
        /// TypeMask, a different field, so the two calls can come in either order.
        /// </summary>
        public static void SetGroup(uint group)
        {
            hitAttribute.TypeGroup = group;
            hitAttribute.Group = group;
            hitAttribute.Mask = 1u;
        }

        public static void SetMask(uint mask)
        {
            hitAttribute.TypeMask = mask;
        }

        /// <summary>
        /// 円に当たるオブジェクトを探します。結果はGetHitObjectsで取得します。
        /// </summary>
        public static void GetHitCircle(World world, float x, float z, float radius)
        {
            world.RTSWorld.GetHitCircle(x, z, radius, ref hitAttribute);
        }

        /// <summary>
        /// 回転した矩形に当たるオブジェクトを探します。angleはGetAnglePIの角度で、heightがその向きの長さです。
        /// </summary>
        public static void GetHitRectangle(World world, float x, float z, float width, float height, float angle)
        {
            // The RTS rectangle turns from X toward Z, the other way round from GetAnglePI.
            world.RTSWorld.GetHitRectangle(x, z, width, height, -angle, ref hitAttribute);
        }

        /// <summary>
        /// 直前のGetHitCircle、GetHitRectangleで当たったオブジェクトを取得します。
        /// </summary>
        public static IEnumerable<Object> GetHitObjects(World world)
        {
            // ToList takes a snapshot that survives the next query. The as cast gives null for
            // entries whose user data is not an Object.
            return world.RTSWorld.HitObjects.Select(o => o.UserData as Object).ToList();
        }

        /// <summary>
        /// 向き(x, z)の角度を、Z軸からX軸への度(ユニットのFrontAngleと同じ)で取得します。
        /// </summary>
        public static float GetAngle(float x, float z)
        {
            // Atan2(x, z) measures from +Z toward +X: (1, 0) gives 90, (0, 1) gives 0, and (0, -1)
            // gives 180.
            return (float)(Math.Atan2(x, z) / Math.PI * 180.0);
        }

        /// <summary>
        /// GetAngleと同じ角度をラジアンで取得します。
        /// </summary>
        public static float GetAnglePI(float x, float z)
        {
            return (float)Math.Atan2(x, z);
        }

        /// <summary>
        /// Picks the RTS overload by type. Two units are measured circle to circle with their
        /// radii. A unit and a non-unit are measured with the unit's circle, always passed first,
        /// against the other's grid size as width and height. Returns 0 when either object is null
        /// or neither is a unit.
        /// </summary>
        public static float GetDistance(thrts3.Object o1, thrts3.Object o2)
        {
            if (o1 == null || o2 == null)
            {
                return 0;
            }

            if (o1 is thrts3.Unit)
            {
                if (o2 is thrts3.Unit)
                {
                    return RTS.Utils.GetDistance
                    (
                        o1.Position.X,
                        o1.Position.Z,
                        o1.RTSObject.GetRadius(),
                        o2.Position.X,
                        o2.Position.Z,
                        o2.RTSObject.GetRadius()
                    );
                }
                else
                {
                    return RTS.Utils.GetDistance
                    (
                        o1.Position.X,
                        o1.Position.Z,
                        o1.RTSObject.GetRadius(),
                        o2.Position.X,
                        o2.Position.Z,
                        o2.RTSObject.GetGridSize(),
                        o2.RTSObject.GetGridSize()
                    );
                }
            }
            else if (o2 is thrts3.Unit)
            {
                return RTS.Utils.GetDistance
                (
                    o2.Position.X,
                    o2.Position.Z,
                    o2.RTSObject.GetRadius(),
                    o1.Position.X,
                    o1.Position.Z,
                    o1.RTSObject.GetGridSize(),
                    o1.RTSObject.GetGridSize()
                );
            }
			else
			{
				return 0;
			}
        }

        /// <summary>
        /// Same dispatch as GetDistance; true when range is at least the distance, and false for
        /// null input or two non-units.
        /// </summary>
        public static bool IsinRange(thrts3.Object o1, thrts3.Object o2, float range)
        {
            if (o1 == null || o2 == null)
            {
                return false;
            }

            if (o1 is thrts3.Unit)
            {
                if (o2 is thrts3.Unit)
                {
                    return range >= RTS.Utils.GetDistance
                    (
                        o1.Position.X,
                        o1.Position.Z,
                        o1.RTSObject.GetRadius(),
                        o2.Position.X,
                        o2.Position.Z,
                        o2.RTSObject.GetRadius()
                    );
                }
                else
                {
                    return range >= RTS.Utils.GetDistance
                    (
                        o1.Position.X,
                        o1.Position.Z,
                        o1.RTSObject.GetRadius(),
                        o2.Position.X,
                        o2.Position.Z,
                        o2.RTSObject.GetGridSize(),
                        o2.RTSObject.GetGridSize()
                    );
                }
            }
            else if (o2 is thrts3.Unit)
            {
                return range >= RTS.Utils.GetDistance
                (
                    o2.Position.X,
                    o2.Position.Z,
                    o2.RTSObject.GetRadius(),
                    o1.Position.X,
                    o1.Position.Z,
                    o1.RTSObject.GetGridSize(),
                    o1.RTSObject.GetGridSize()
                );
            }

            return false;
        }
    }
}
