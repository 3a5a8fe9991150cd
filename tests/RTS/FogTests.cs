/*
 * Exercises the native fog-of-war map: views counted per player, the searched state a cell keeps
 * after a view leaves, building views whose sight is measured from the footprint, the per-player
 * light map bytes, and the minimap that combines base colours, object colours and fog. Each test
 * makes and disposes its own world, and View builds the views it adds.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace thrts3.Tests.RTSCore
{
    public class FogTests
    {
        /// <summary>
        /// The centre is the middle of cell (cx, cy) in 16-unit cells, so cell (5, 5) gives (88,
        /// 88). Players is a bit mask, so player 1 becomes 2. size sets both the footprint's width
        /// and height, and 0 gives a point view.
        /// </summary>
        static RTS.ViewRangeParameter View(int cx, int cy, float radius, int player, float size = 0)
        {
            var v = new RTS.ViewRangeParameter();
            v.Center.X = (cx + 0.5f) * 16;
            v.Center.Y = (cy + 0.5f) * 16;
            v.Radius = radius;
            v.Width = size;
            v.Height = size;
            v.Players = 1 << player;
            return v;
        }

        [Fact]
        public void ViewsCountPerPlayerAndSearchedCellsStay()
        {
            var world = RTS.World.Create(8, 4, 16, 2, 120, 120);
            var map = world.Map;
            var current = View(0, 0, 16, 0);
            map.AddView(ref current);

            // The arguments are the player and a cell rectangle. A radius of 16 reaches cell (1,
            // 0), 16 away centre to centre, but not cell (1, 1), about 22.6 away. A rectangle
            // counts as shown if any cell in it is shown, as the 0..5 by 0..3 query shows.
            Assert.True(map.IsShownArea(0, 1, 0, 1, 0));
            Assert.False(map.IsShownArea(0, 1, 1, 1, 1));
            Assert.False(map.IsShownArea(1, 0, 0, 0, 0));
            Assert.True(map.IsShownArea(0, 1, 0, 5, 3));

            // Two views on one cell: moving one away leaves it shown.
            var second = View(0, 0, 0, 0);
            map.AddView(ref second);
            var next = View(6, 2, 0, 0);
            // ChangeView takes the new view first and the old one second. Cell (0, 0) stays shown
            // through the radius-0 second view, while cell (1, 0) drops to searched.
            map.ChangeView(ref next, ref current);
            Assert.True(map.IsShownArea(0, 0, 0, 0, 0));
            Assert.False(map.IsShownArea(0, 1, 0, 1, 0));
            Assert.True(map.IsSearchedArea(0, 1, 0, 1, 0));
            Assert.False(map.IsSearchedArea(0, 3, 3, 3, 3));
            Assert.True(map.IsShownArea(0, 6, 2, 6, 2));
            world.Dispose();
        }

        [Fact]
        public void ABuildingSeesItsFootprintPlusItsSight()
        {
            var world = RTS.World.Create(16, 16, 16, 1, 120, 120);
            // Footprint cells 4..6; cell 7 is 8 from it, the corner cell (7, 7) 11.3.
            var view = View(5, 5, 10, 0, 48);
            world.Map.AddView(ref view);
            Assert.True(world.Map.IsShownArea(0, 7, 6, 7, 6));
            Assert.False(world.Map.IsShownArea(0, 7, 7, 7, 7));
            // The centre of cell 8 lies 24 past the footprint's edge at 112, which is beyond the
            // sight of 10.
            Assert.False(world.Map.IsShownArea(0, 8, 5, 8, 5));
            world.Dispose();
        }

        [Fact]
        public void TheLightMapIsRowMajorWithShownExploredAndUnseenValues()
        {
            var world = RTS.World.Create(8, 4, 16, 2, 120, 120);
            world.EnableField(0);
            world.EnableField(1);
            var current = View(0, 0, 0, 0);
            world.Map.AddView(ref current);
            var next = View(6, 2, 0, 0);
            world.Map.ChangeView(ref next, ref current);
            world.Update();

            // The light map has one byte per cell, 8 × 4 = 32, indexed x + y × width, so cell (6,
            // 2) is at index 22. The value is 255 where a cell is shown now, 128 where it was seen
            // before and 0 where it was never seen; player 1 saw none of these cells.
            var light = new byte[world.Map.GetWidthCount() * world.Map.GetHeightCount()];
            Marshal.Copy(world.Map.GetLightMap(0), light, 0, light.Length);
            Assert.Equal(32, light.Length);
            Assert.Equal(255, light[6 + 2 * 8]);
            Assert.Equal(128, light[0]);
            Assert.Equal(0, light[3 + 3 * 8]);
            Marshal.Copy(world.Map.GetLightMap(1), light, 0, light.Length);
            Assert.Equal(0, light[6 + 2 * 8]);
            world.Dispose();
        }

        [Fact]
        public void TheMinimapShowsWhatThePlayerHasSeen()
        {
            var world = RTS.World.Create(120, 120, 16, 2, 120, 120);
            var old = View(10, 10, 48, 0);
            world.Map.AddView(ref old);
            var now = View(50, 50, 48, 0);
            world.Map.ChangeView(ref now, ref old);
            var mm = world.Minimap;
            mm.ClearBaseColor();
            for (int y = 0; y < 120; y++)
                for (int x = 0; x < 120; x++)
                    mm.WriteBaseColor(x, y, 1, 1, 64, 112, 8);

            // Object colours are written between StartUpdate and EndUpdate. Cell (13, 10) lies 48
            // from the old view's centre, inside that view's radius, but well outside the current
            // view.
            mm.StartUpdate(0, false);
            mm.WriteMovableObjectColor(50, 50, 1, 1, 255, 0, 0);
            mm.WriteMovableObjectColor(13, 10, 1, 1, 255, 0, 0);
            mm.WriteFixedObjectColor(10, 10, 2, 2, 0, 0, 255);
            mm.WriteFixedObjectColor(90, 90, 2, 2, 0, 0, 255);
            mm.EndUpdate();

            var image = new byte[120 * 120 * 4];
            Marshal.Copy(mm.GetImage(), image, 0, image.Length);
            byte[] Pixel(int x, int y) => new[] { image[(y * 120 + x) * 4], image[(y * 120 + x) * 4 + 1], image[(y * 120 + x) * 4 + 2], image[(y * 120 + x) * 4 + 3] };
            Assert.Equal(new byte[] { 255, 0, 0, 255 }, Pixel(50, 50));
            Assert.Equal(new byte[] { 64, 112, 8, 255 }, Pixel(52, 50));
            // Seen before, not now: the unit is hidden and the ground dimmed; the building stays.
            Assert.Equal(new byte[] { 32, 56, 4, 255 }, Pixel(13, 10));
            Assert.Equal(new byte[] { 0, 0, 255, 255 }, Pixel(11, 11));
            // Cell (90, 90) was never in any view, so even the building there is drawn black.
            Assert.Equal(new byte[] { 0, 0, 0, 255 }, Pixel(90, 90));

            // The next update starts from empty object layers.
            mm.StartUpdate(0, false);
            mm.EndUpdate();
            Marshal.Copy(mm.GetImage(), image, 0, image.Length);
            Assert.Equal(new byte[] { 64, 112, 8, 255 }, Pixel(50, 50));
            world.Dispose();
        }
    }
}
