/*
 * Generates a map lazily. Generate first yields the field size in cells. Only when the caller
 * keeps enumerating does it register three resource types, set up each faction's stronghold,
 * starting units, Alchohole01 and Faith01 sources and tree patch, and then scatter more resources
 * plus plant and stone accessories. A Grid array with one entry per cell is passed by ref to each
 * placement helper, so reserved areas build up across steps. It ends by yielding a terrain
 * callback and then 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3.Parameter.Map
{
    public class YoukaiMountain : MapParameter
    {
        /// <summary>
        /// Recreated from seed in each Generate call and shared by every random helper below, so
        /// changing the order of those calls changes which numbers each step draws.
        /// </summary>
        Random rand;
        /// <summary>
        /// Reset to empty on each Generate and handed to CreateTrees and RandomCreateResources,
        /// then walked once for plants and once for stones.
        /// </summary>
        List<TreeParameter> TreeParam;

        public YoukaiMountain()
            : base()
        {
            Name = "妖怪の山";
        }


        public override IEnumerable<object> Generate(World world, MapSize mapsize, int seed)
        {
            Vector2DI field = default(Vector2DI);

            // Any other MapSize value leaves field at default(Vector2DI).
            if (mapsize == MapSize.Standard) field = new Vector2DI(192, 192);
            if (mapsize == MapSize.Large) field = new Vector2DI(256, 256);
            if (mapsize == MapSize.Huge) field = new Vector2DI(512, 512);
            // Nothing below runs until the caller advances the enumerator past this size.
            yield return field;

            int w = field.X;
            int h = field.Y;

            // The keys registered here are the strings later passed to
            // ResourceManager.CreateRectangular.
            world.Map.ResourceParameters.Add(
            "Tree",
            new thrts3.Parameter.Resource.TreeYoukaiMountain());
            world.Map.ResourceParameters.Add(
            "Alchohole01",
            new thrts3.Parameter.Resource.Alchohole01());
            world.Map.ResourceParameters.Add(
            "Faith01",
            new thrts3.Parameter.Resource.Faith01());

            rand = new Random(seed);

            // One Grid per cell, e.g. 192 * 192 = 36864 entries for Standard.
            var reserved = new Grid[w * h];
            for (int i = 0; i < reserved.Length; i++)
            {
                reserved[i] = new Grid();
            }

            TreeParam = new List<TreeParameter> { };

            // position[i] belongs to world.Factions[i], so both must keep the same order.
            var position = MapUtils.CalculateFactionPosition(world.Factions, field, rand);

            for (int i = 0; i < world.Factions.Count(); i++)
            {
                var f = world.Factions[i];
                var p = position[i];

                // 勢力の初期配置を作る
                var stronghold = f.BuildingParameters.Where(b => b.Value.IsStronghold).OrderBy(b => b.Value.ModelLevel).FirstOrDefault();
                var farmer = f.UnitParameters.Where(u => u.Value.IsFarmer).FirstOrDefault();

                var obj = world.BuildingManager.Create(stronghold.Value.GetType().FullName, f, p, 1000000000, false, null, true);
                MapUtils.SetReserved(ref reserved, p, 30);

                MapUtils.CreateInitalizeUnits(world, f, obj.Position);

                // Offsets from the stronghold, for example with p=(50,60): Alchohole01 at (60,70),
                // Faith01 at (40,70), and the tree patch from (41,51).
                world.ResourceManager.CreateRectangular(
                "Alchohole01",
                new Vector2DI((p.X + 10), (p.Y + 10)));
                MapUtils.SetReserved(
                    ref reserved,
                    (p + new Vector2DI(10, 10)),
                    20);

                world.ResourceManager.CreateRectangular(
                "Faith01",
                new Vector2DI((p.X - 10), (p.Y + 10)));
                MapUtils.SetReserved(
                     ref reserved,
                     (p + new Vector2DI(10, -10)),
                     20);

                var frplace = new Vector2DI((p.X - 9), (p.Y - 9));
                MapUtils.CreateTrees(
                world,
                field.X,
                frplace,
                this.TreeParam,
                this.rand);
                MapUtils.SetReserved(
                     ref reserved,
                     frplace,
                     20);
            }
            

            MapUtils.RandomCreateResources(ref reserved, field, world, TreeParam, rand);


            var Plant = new thrts3.Parameter.MapAccessory.PlantYoukaiMountain();
            var Stone = new thrts3.Parameter.MapAccessory.StoneYoukaiMountain();
            // rand.Next(2) gives 0 or 1 per tree entry, and rand.Next(5) below gives 0 to 4; all
            // plant calls draw before any stone call.
            for(int i=0; i<TreeParam.Count; i++){
                MapUtils.CreateMapAccessory(
                    world,
                    new [] {Plant},
                    this.rand.Next(2),
                    32.0f,
                            this.TreeParam[i],
                    this.rand);
            }

            for(int i=0; i<TreeParam.Count; i++){
                MapUtils.CreateMapAccessory(
                    world,
                    new [] {Stone},
                    this.rand.Next(5),
                    32.0f,
                            this.TreeParam[i],
                    this.rand);
            }

            // Not run here; the caller invokes it with its own terrain editor after receiving it.
            Action<MapTerrainEditor> callback = e =>
            {
                var grass = new thrts3.Parameter.MapChip.YoukaiMountainGrass();
                var rock = new thrts3.Parameter.MapChip.YoukaiMountainRock();
                var soil = new thrts3.Parameter.MapChip.YoukaiMountainSoil();

                // The chips are added before their surface indices are looked up.
                e.AddChip(grass);
                e.AddChip(rock);
                e.AddChip(soil);


                var grass_s = e.GetSurfaceIndex(grass);
                var rock_s = e.GetSurfaceIndex(rock);
                var soil_s = e.GetSurfaceIndex(soil);

                // Reuses seed, so the terrain follows the same seed as the placements.
                e.DrawTerrain(seed, new[] { grass_s }, rock_s, soil_s);
               
            };



            yield return callback;

            yield return 0;
        }
    }
}
