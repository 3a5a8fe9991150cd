/*
 * Builds a 3D collision map with three 2x2x2 boxes centred on the x axis at 0, 10 and 20. It casts
 * rays and checks which boxes are reported by their UserData names. The third box is in group 2,
 * while every ray passes 1, 1 as its last two arguments.
 */
using System.Linq;
using Xunit;

namespace thrts3.Tests.RTSCore
{
    public class PickingTests
    {
        [Fact]
        public void ARayPicksTheBoxesItPassesThroughWithinTheSegment()
        {
            var map = RTS.CollisionMap3D.Create();
            RTS.CollisionObject3DBox Box(string name, float x, ushort group = 1)
            {
                // The group argument is used for both of the box's last two settings.
                var b = RTS.CollisionObject3DBox.Create(map, 2, 2, 2, group, group);
                b.UserData = name;
                // Centred at half the height, as SelectionWorld does.
                b.SetPosition(x, 1, 0);
                return b;
            }
            Box("a", 0);
            var b2 = Box("b", 10);
            Box("c", 20, 2);
            // Update comes after all boxes are added and before any ray.
            map.Update();
            // Sorting makes the check ignore the order of hits.
            string[] Picked() => map.HitObjects.Select(h => (string)h.UserData).OrderBy(s => s).ToArray();

            map.GetObjectsWithRay(0, 10, 0.5f, 0, -10, 0.5f, 1, 1);
            Assert.Equal(new[] { "a" }, Picked());
            // This ray spans all three boxes, but c, in group 2, is not reported.
            map.GetObjectsWithRay(-20, 1, 0, 30, 1, 0, 1, 1);
            Assert.Equal(new[] { "a", "b" }, Picked());
            // The ray ends at x = 5, before b's face at x = 9.
            map.GetObjectsWithRay(-20, 1, 0, 5, 1, 0, 1, 1);
            Assert.Equal(new[] { "a" }, Picked());
            // x = 5 falls in the gap between a (−1 to 1) and b (9 to 11).
            map.GetObjectsWithRay(5, 10, 0, 5, -10, 0, 1, 1);
            Assert.Empty(map.HitObjects);

            // The disposed box drops out of later rays without another map Update.
            b2.Dispose();
            map.GetObjectsWithRay(-20, 1, 0, 30, 1, 0, 1, 1);
            Assert.Equal(new[] { "a" }, Picked());
            map.Dispose();
        }
    }
}
