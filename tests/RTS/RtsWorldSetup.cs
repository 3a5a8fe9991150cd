/*
 * Helpers build world objects step by step: Create, position, change to movable or fixed,
 * collision and pathfinding settings, hit, speed, then one Update. Units and buildings share
 * collision group, mask, pathfinding index and mask, so units meet both each other and buildings.
 * Gap measures a unit's clearance from a rectangle.
 */
namespace thrts3.Tests.RTSCore
{
    /// <summary>
    /// Builds objects the way 005 does: Create, SetPosition, ChangeTo*, the setters, Update.
    /// </summary>
    static class RtsWorldSetup
    {
        /// <summary>
        /// Every unit gets radius 7.5; only speed and UserData vary.
        /// </summary>
        public static RTS.Object Unit(RTS.World world, float x, float y, float speed = 2.5f, object userData = null)
        {
            var o = RTS.Object.Create(world);
            o.UserData = userData;
            o.SetPosition(new RTS.PointF(x, y));
            o.ChangeToMovableObject(7.5f);
            o.SetCollisionGroup(1u);
            o.SetCollisionMask(1u);
            o.SetPathfindingIndex(0);
            o.SetPathfindingMask(1);
            o.SetHit(true);
            o.SetSpeed(speed);
            // The Update is the last step, after all setters.
            o.Update();
            return o;
        }

        public static RTS.Object Building(RTS.World world, float x, float y, float size)
        {
            var o = RTS.Object.Create(world);
            o.SetPosition(new RTS.PointF(x, y));
            // The tests treat size as the building's side when they measure Gap.
            o.ChangeToFixedObject(size);
            o.SetSpeed(0);
            o.SetCollisionGroup(1);
            o.SetCollisionMask(1);
            o.SetPathfindingIndex(0);
            o.SetPathfindingMask(1);
            o.SetHit(true);
            o.Update();
            return o;
        }

        /// <summary>
        /// Distance from a unit's circle to an axis-aligned rectangle centred on (x, y).
        /// </summary>
        public static float Gap(RTS.Object unit, float x, float y, float width, float height)
        {
            var p = unit.GetPosition();
            // Passes the unit's own radius, so the result is measured from the circle's edge
            // rather than its centre.
            return RTS.Utils.GetDistance(p.X, p.Y, unit.GetRadius(), x, y, width, height);
        }
    }
}
