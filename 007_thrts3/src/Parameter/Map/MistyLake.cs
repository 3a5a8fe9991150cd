/*
 * Builds the MistyLake map as a staged iterator. It yields the map size first, then continues only
 * when the caller resumes it. It places each faction's stronghold, starting units and nearby
 * resources, scatters random resources and plants over the rest, and yields a terrain-drawing
 * action followed by 0. All placement draws from one Random seeded with seed. One grid and one
 * tree list are shared by every step, so the bases are reserved before the random resources are
 * scattered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3.Parameter.Map
{
    public class MistyLake : MapParameter
    {
        Random rand;
        List<TreeParameter> TreeParam;

        public MistyLake()
        {
            this.Name = "霧の湖";
        }

        public override IEnumerable<object> Generate(World world, MapSize mapsize, int seed)
        {
            var mapSize = new Vector2DI();
            // Any size other than Standard (192), Large (256) or Huge (512) leaves the default
            // Vector2DI.
            if (mapsize == MapSize.Standard) { mapSize = new Vector2DI(192, 192); }
            if (mapsize == MapSize.Large) { mapSize = new Vector2DI(256, 256); }
            if (mapsize == MapSize.Huge) { mapSize = new Vector2DI(512, 512); }
            yield return mapSize;

            // 資源を置くためのパラメータ
            world.Map.ResourceParameters.Add("Tree", new thrts3.Parameter.Resource.TreeMistyLake());
            // These keys must match the names passed later to CreateRectangular and
            // CreateCircular, so they are registered before any resource is created.
            world.Map.ResourceParameters.Add("Alchohole01", new thrts3.Parameter.Resource.Alchohole01());
            world.Map.ResourceParameters.Add("Faith01", new thrts3.Parameter.Resource.Faith01());

            this.rand = new Random(seed);

            var grids = new Grid[mapSize.X * mapSize.Y];
            for (int i = 0; i < grids.Length; i++)
            {
                grids[i] = new Grid();
            }

            this.TreeParam = new List<TreeParameter>();

            var factionPositions = MapUtils.CalculateFactionPosition(world.Factions, mapSize, rand);


            // factionPositions is filled by PlayerID, so reading it by loop index assumes each
            // faction's PlayerID equals its position in world.Factions.
            for (int idx = 0; idx < world.Factions.Count(); idx++)
            {

                var f = world.Factions[idx];
                var fpos = factionPositions[idx];


                // Uses the faction's stronghold building with the lowest ModelLevel.
                var stronghold = f.BuildingParameters.Where(b => b.Value.IsStronghold).OrderBy(b => b.Value.ModelLevel).FirstOrDefault();
                var worker = f.UnitParameters.Where(b => b.Value.IsFarmer).FirstOrDefault();

                var u = world.BuildingManager.Create(stronghold.Value.GetType().FullName, f, fpos, 1000000000);
                // Reserving radius 30 around the base, and 20 around each starting resource and
                // the tree cluster, keeps RandomCreateResources from placing sites on top of them.
                MapUtils.SetReserved(ref grids, fpos, 30);

                MapUtils.CreateInitalizeUnits(world, f, u.Position);
                world.ResourceManager.CreateRectangular("Alchohole01", fpos + new Vector2DI(10, 10));
                MapUtils.SetReserved(ref grids, fpos + new Vector2DI(10, 10), 20);
                // Subtracting (10, -10) puts Faith at X - 10, Y + 10, mirrored in X from the
                // Alchohole site.
                world.ResourceManager.CreateRectangular("Faith01", fpos - new Vector2DI(10, -10));
                MapUtils.SetReserved(ref grids, fpos - new Vector2DI(10, -10), 20);

                var p = new Vector2DI(fpos.X - 9, fpos.Y - 9);
                MapUtils.CreateTrees(world, mapSize.X, p, this.TreeParam, this.rand);
                MapUtils.SetReserved(ref grids, p, 20);
            }
            MapUtils.RandomCreateResources(ref grids, mapSize, world, TreeParam, rand);


            var t = new thrts3.Parameter.MapAccessory.PlantMistyLake();
            // Each tree gets 0 to 4 plants within 32 units. CreateMapAccessory adds no trees, so
            // TreeParam.Count stays fixed during this loop.
            for (int i = 0; i < TreeParam.Count; i++)
            {
                MapUtils.CreateMapAccessory(world, new thrts3.Parameter.MapAccessory.PlantMistyLake[] { t }, this.rand.Next(5), 32.0f, TreeParam[i], this.rand);
            }

            // The action captures seed and runs only when the caller invokes it, after this
            // iterator has yielded it.
            Action<MapTerrainEditor> terrainedit = e =>
            {
                var g1 = new thrts3.Parameter.MapChip.MistyLakeGrass();
                var g2 = new thrts3.Parameter.MapChip.MistyLakeSoil();
                e.AddChip(g1);
                e.AddChip(g2);
                var gi1 = e.GetSurfaceIndex(g1);
                var gi2 = e.GetSurfaceIndex(g2);

                e.DrawTerrain(seed, new[] { gi1 }, gi2, gi2);
            };
            yield return terrainedit;
            yield return 0;
        }
    }
}
