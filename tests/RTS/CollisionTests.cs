/*
 * Drives the native RTS world's collision code through its managed wrapper: units pushed out of
 * buildings and out of each other, rectangle hits that let touching buildings stand side by side,
 * circle queries that hand back wrappers with their user data, and the distance and hit helpers.
 * Each world test builds its own 32 by 32 world, adds objects through the RtsWorldSetup helpers
 * and disposes the world at the end.
 */
using Xunit;
using static thrts3.Tests.RTSCore.RtsWorldSetup;

namespace thrts3.Tests.RTSCore
{
    public class CollisionTests
    {
        [Fact]
        public void UpdatePushesANewUnitOutOfABuildingAndOutOfAnotherUnit()
        {
            var world = RTS.World.Create(32, 32, 16, 1, 120, 120);
            Building(world, 328, 168, 48);
            // Produced units start at the building's centre.
            var a = Unit(world, 328, 168);
            // The unit starts at the centre of the 48-wide building; a gap of 0 to 4 means the
            // world moved it just outside the footprint.
            var gap = Gap(a, 328, 168, 48, 48);
            Assert.InRange(gap, 0f, 4f);

            var p = a.GetPosition();
            // The second unit starts where the first one ended up. The six-argument GetDistance
            // subtracts both radii, so a result of at least 0 between the two 7.5 circles means
            // they no longer overlap.
            var b = Unit(world, p.X, p.Y);
            var q = b.GetPosition();
            Assert.True(RTS.Utils.GetDistance(p.X, p.Y, 7.5f, q.X, q.Y, 7.5f) >= 0);
            Assert.True(Gap(b, 328, 168, 48, 48) >= 0);
            world.Dispose();
        }

        [Fact]
        public void IsHitRectangleIsStrictSoBuildingsCanStandSideBySide()
        {
            var world = RTS.World.Create(32, 32, 16, 1, 120, 120);
            // A size-3 building on cells 1..3, as BuildingManager places it.
            Building(world, 40, 40, 48);
            Unit(world, 200, 200, 0);
            var attribute = new RTS.ObjectAttribute(1, 1, 0, System.IntPtr.Zero);
            // The building at (40, 40) spans 16 to 64, which is cells 1 to 3. Cell 3 overlaps it,
            // while cell 4 starts exactly at 64, and touching edges count as no hit.
            bool Cell(int gx, int gy) => world.IsHitRectangle((gx + 0.5f) * 16f, (gy + 0.5f) * 16f, 16f, 16f, 0, ref attribute);

            Assert.True(Cell(3, 2));
            Assert.False(Cell(4, 2));
            Assert.False(Cell(0, 0));
            Assert.True(Cell(12, 12));

            var other = new RTS.ObjectAttribute(2, 2, 0, System.IntPtr.Zero);
            Assert.False(world.IsHitRectangle(40, 40, 16, 16, 0, ref other));
            world.Dispose();
        }

        [Fact]
        public void GetHitCircleListsTheWrappersWithTheirUserData()
        {
            var world = RTS.World.Create(32, 32, 16, 1, 120, 120);
            var owner = new object();
            var unit = Unit(world, 100, 100, 0, owner);
            Unit(world, 300, 300, 0);
            var attribute = new RTS.ObjectAttribute(1, 1, 0, System.IntPtr.Zero);

            // The centres are 20 apart, so a radius of 13 overlaps the unit (7.5 + 13 = 20.5).
            world.GetHitCircle(100, 120, 13, ref attribute);
            Assert.Same(owner, Assert.Single(world.HitObjects).UserData);

            // Touching only (7.5 + 12.5 = 20) is no hit.
            world.GetHitCircle(100, 120, 12.5f, ref attribute);
            Assert.Empty(world.HitObjects);

            unit.Dispose();
            world.GetHitCircle(100, 100, 13, ref attribute);
            Assert.Empty(world.HitObjects);
            world.Dispose();
        }

        [Fact]
        public void UtilsDistanceAndHitForms()
        {
            Assert.Equal(5f, RTS.Utils.GetDistance(0, 0, 3, 4));
            Assert.Equal(7f, RTS.Utils.GetDistance(0, 0, 1, 10, 0, 2));
            // The rectangle is centred on (x2, y2).
            Assert.Equal(7f, RTS.Utils.GetDistance(0, 0, 1, 10, 0, 4, 4));
            // The nearest corner of the 4 by 4 square at (10, 10) is (8, 8), which is 8√2 from the
            // origin; subtracting the radius of 1 gives the expected value.
            Assert.Equal(8f * (float)System.Math.Sqrt(2) - 1, RTS.Utils.GetDistance(0, 0, 1, 10, 10, 4, 4), 4);

            Assert.False(RTS.Utils.IsHit(0, 0, 1, 2, 0, 1));
            Assert.True(RTS.Utils.IsHit(0, 0, 1, 1.9f, 0, 1));
            // The square at (3, 0) has its near edge at x = 1, so a radius of 1 only touches it
            // and a radius of 1.5 overlaps it.
            Assert.False(RTS.Utils.IsHit(0, 0, 1, 3, 0, 4, 4));
            Assert.True(RTS.Utils.IsHit(0, 0, 1.5f, 3, 0, 4, 4));
            Assert.True(RTS.Utils.IsHit(1, 2, 1, 2));
            Assert.False(RTS.Utils.IsHit(1, 2, 1, 3));
        }
    }
}
