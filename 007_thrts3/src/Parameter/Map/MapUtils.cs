/*
 * Shared helpers for random map generation. Faction start positions are spread around the map
 * centre by team, and starting units are dropped around each stronghold. A square Grid array
 * records reserved cells, so randomly picked resource sites keep apart from the bases and from
 * each other. Tree clusters grow around those sites, and a shared TreeParameter list rejects
 * overlapping trees; the same list later anchors decorative accessories. Every random choice draws
 * from the caller's Random, so a fixed seed gives the same layout only while the order and number
 * of draws stays unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3.Parameter.Map
{
    public class MapUtils
    {
        /// <summary>
        /// Places twelve workers in a 4-by-3 block and one scout ahead of the stronghold, with
        /// offsets in world units. i % 4 - 1 gives X offsets of -16, 0, 16 and 32, and 6 + i / 4
        /// gives Z offsets of 96, 112 and 128. Worker 5, for example, sits at (0, 0, 112) from
        /// strongholdPosition, and the scout sits at (16, 0, 192).
        /// </summary>
        public static void CreateInitalizeUnits(World world, thrts3.Faction faction, Vector3DF strongholdPosition)
        {
            for (int i = 0; i < 12; i++)
            {
                world.UnitManager.Create(typeof(thrts3.Parameter.Unit.Worker).FullName, faction, strongholdPosition + new Vector3DF(16.0f * (i % 4 - 1), 0.0f, 16.0f * (6 + i / 4)));

            }
            world.UnitManager.Create(typeof(thrts3.Parameter.Unit.Scout).FullName, faction, strongholdPosition + new Vector3DF(16.0f, 0.0f, 192.0f));
        }

        /// <summary>
        /// マップ装飾生成
        /// </summary>
        public static void CreateMapAccessory(World world, MapAccessoryParameter[] mapAccessories, int count, float radius, TreeParameter tree, Random rand)
        {
            // Each accessory lands at a uniform random point in a square of half-width radius
            // around the tree's 3D position. It gets a random rotation from 0 to 360 and a random
            // model index, and a count of zero places nothing.
            for (int i = 0; i < count; i++)
            {
                var param = mapAccessories[rand.Next(mapAccessories.Count())];

                world.Map.AddMapAccessory(param, tree.Get3DPosition() + new Vector3DF(radius * (float)(rand.NextDouble() * 2 - 1), 0, radius * (float)(rand.NextDouble() * 2 - 1)), (float)rand.NextDouble() * 360, rand.Next(param.ModelPaths.Count()));
            }
        }

        /// <summary>
        /// 木々の重なりのチェック
        /// </summary>
        public static bool IsHitTree(TreeParameter tree, List<TreeParameter> TreeParam)
        {
            foreach (var param in TreeParam)
            {
                // The comparison is by reference, so a tree already in the list is not tested
                // against itself.
                if (tree != param)
                {
                    var r1 = param.Radius;
                    var r2 = tree.Radius;
                    var p1 = param.Get2DPosition();
                    var p2 = tree.Get2DPosition();

                    // Two trees collide when the squared distance between centres is at most the
                    // squared sum of their radii, so touching circles count as a hit. With both
                    // radii at the default 32, centres must be more than 64 units apart, measured
                    // without Offset.
                    if ((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y) <= (r1 + r2) * (r1 + r2))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Shuffles the factions, groups them by Team, shuffles the groups, then gives each group
        /// an equal angular sector starting from a random angle. Members of a group share the first
        /// half of their sector, each in the middle of its own slice. Teammates therefore sit side
        /// by side, and an empty half-sector separates the teams. The result is written by
        /// PlayerID, so the IDs must run from 0 to factions.Count() - 1.
        /// </summary>
        public static Vector2DI[] CalculateFactionPosition(thrts3.Faction[] factions, Vector2DI mapSize, Random rand)
        {
            var factionPositions = new Vector2DI[factions.Count()];

            var rfactions = RandamSort(factions, rand);

            var groupFactions = rfactions.GroupBy(f => f.Team).ToArray().Select(f => f.ToArray()).ToArray();

            var rgroupFactions = RandamSort(groupFactions, rand);

            double angleUnit = Math.PI * 2 / rgroupFactions.Count();
            double basicAngle = Math.PI * 2.0 * rand.NextDouble();

            double angle = basicAngle;


            foreach (var groupFaction in rgroupFactions)
            {
                double angleDisp = angleUnit * 0.5;
                int angleSum = groupFaction.Count();
                int angleCount = 0;

                foreach (var faction in groupFaction)
                {
                    var angle2 = angle + (angleDisp / angleSum * angleCount);

                    angle2 += (angleDisp / angleSum) / 2.0;

                    double cos = Math.Cos(angle2);
                    double sin = Math.Sin(angle2);

                    // Points lie on an ellipse at 0.7 of the half map size around the centre.
                    // Example: two teams of one faction each, basicAngle 0, on a 192 map. The
                    // first faction is at angle π/4, where sin = cos ≈ 0.707, so x = z ≈ 96 + 96 ·
                    // 0.707 · 0.7 ≈ 143.5, truncated to 143. The second is at 5π/4 and lands at
                    // 48.
                    double x = mapSize.X / 2 + mapSize.X / 2f * sin * 0.7f;
                    double z = mapSize.Y / 2 + mapSize.Y / 2f * cos * 0.7f;

                    factionPositions[faction.PlayerID].X = (int)x;
                    factionPositions[faction.PlayerID].Y = (int)z;
                    angleCount++;
                }


                angle += angleUnit;
            }

            return factionPositions;
        }


        /// <summary>
        /// Orders the elements by a random key from 0 to 1023. OrderBy is stable, so equal keys
        /// keep their incoming order. The input array is left as it was.
        /// </summary>
        private static T[] RandamSort<T>(T[] array, Random rand)
        {
            return array.Select(a => Tuple.Create(rand.Next(1024), a)).ToArray().OrderBy(a => a.Item1).Select(a => a.Item2).ToArray();
        }






        /// <summary>
        /// ランダムリソース生成
        /// </summary>
        public static void RandomCreateResources(ref Grid[] grids, Vector2DI mapsize, World world, List<TreeParameter> TreeParam, Random rand)
        {
            List<Vector2DI> reservePointList = new List<Vector2DI>();

            // Ten thousand random centres are tried, and each accepted one reserves a radius-12
            // disc, so later centres inside it are rejected and the kept sites stay apart. How
            // many sites survive depends on how much space the bases reserved beforehand.
            for (int i = 0; i < 10000; i++)
            {
                MapUtils.CreateReservePoint(ref grids, mapsize, new Vector2DI(rand.Next(mapsize.X), rand.Next(mapsize.Y)), 12, ref reservePointList);
            }

            foreach (var p in reservePointList)
            {
                // GetRandomResource can return None, which matches no case, so such a site stays
                // empty.
                switch (MapUtils.GetRandomResource(rand))
                {
                    case ResourceType.Alchohole:
                        world.ResourceManager.CreateRectangular("Alchohole01", p);
                        break;
                    case ResourceType.Faith:
                        world.ResourceManager.CreateRectangular("Faith01", p);
                        break;
                    case ResourceType.Tree:
                        MapUtils.CreateTrees(world, mapsize.X, p, TreeParam, rand);
                        break;
                }
            }
        }

        /// <summary>
        /// 予約ポイント生成
        /// </summary>
        public static bool CreateReservePoint(ref Grid[] grids, Vector2DI mapsize, Vector2DI center, int radius, ref List<Vector2DI> reservePointList)
        {
            // A centre is rejected when its own cell is already reserved or when it lies near an
            // edge. On a 192-wide map only X and Y from 3 to 189 pass.
            if (grids[center.Y * mapsize.X + center.X].Type == GridType.Reserved) { return false; }
            if (center.X < 3 || center.X > mapsize.X - 3) { return false; }
            if (center.Y < 3 || center.Y > mapsize.Y - 3) { return false; }

            MapUtils.SetReserved(ref grids, center, radius);
            reservePointList.Add(center);

            return true;
        }

        /// <summary>
        /// 予約
        /// </summary>
        public static bool SetReserved(ref Grid[] grids, Vector2DI center, int radius)
        {
            // The side length comes from the square root of the array length, so the grid is taken
            // to be square. Every cell is visited, and each one whose Euclidean distance from
            // center is at most radius becomes Reserved. A center off the map still marks any
            // cells within reach.
            var size = (int)Math.Sqrt(grids.Length);
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                {
                    var dist = Math.Sqrt((center.X - x) * (center.X - x) + (center.Y - y) * (center.Y - y));
                    if (radius >= dist)
                    {
                        grids[y * size + x].Type = GridType.Reserved;
                    }
                }
            return true;
        }

        /// <summary>
        /// 森生成
        /// </summary>
        public static void CreateTrees(World world, int mapSize, Vector2DI center, List<TreeParameter> TreeParam, Random rand)
        {
            // The counter advances only when a candidate clears every recorded tree. Each
            // candidate is offset by -9 to 8 cells from center on both axes.
            for (int i = 0; i < 5;)
            {
                var t = new TreeParameter(new Vector2DI(center.X + rand.Next(18) - 9, center.Y + rand.Next(18) - 9), new Vector3DF());
                if (!MapUtils.IsHitTree(t, TreeParam))
                {
                    MapUtils.addTree(world, mapSize, t.Grid, new Vector3DF(), TreeParam, rand);
                    i++;
                }
            }

        }

        /// <summary>
        /// 木を増やす
        /// </summary>
        private static void addTree(World world, int mapSize, Vector2DI pos, Vector3DF offset, List<TreeParameter> TreeParam, Random rand)
        {
            // A position outside 0 to mapSize - 1 on either axis is dropped without creating a
            // resource or recording a tree.
            if (pos.X + offset.X < 0) { return; }
            if (pos.X + offset.X >= mapSize) { return; }

            if (pos.Y + offset.Z < 0) { return; }
            if (pos.Y + offset.Z >= mapSize) { return; }

            // The tree is created at its cell scaled by Define.GridSize plus the offset, with a
            // random factor in [0.8, 1.2) and a random value from 0 to 99.
            world.ResourceManager.CreateCircular(
                "Tree",
                new Vector3DF(
                    pos.X * Define.GridSize,
                    0,
                    pos.Y * Define.GridSize
                ) + offset,
                0,
                ((float)rand.NextDouble() * 0.4f + 0.8f),
                rand.Next(100)
            );

            // Recording the tree lets later IsHitTree checks and CreateMapAccessory calls see it.
            TreeParam.Add(new TreeParameter(pos, offset));
        }

        /// <summary>
        /// リソースの種類を取得
        /// </summary>
        private static ResourceType GetRandomResource(Random rand)
        {
            // Weighted pick using ResourceExistFrequency. With weights 1, 1 and 3 the sum is 5, so
            // rf runs from 0 to 4. A value of 1 gives Alchohole, 2 gives Faith, 3 or 4 gives Tree,
            // and 0 falls through to None.
            var rf = rand.Next() % ResourceExistFrequency.GetSum();
            if (rf > 0 && rf <= ResourceExistFrequency.Alchohole) { return ResourceType.Alchohole; }
            if (rf > ResourceExistFrequency.Alchohole && rf <= ResourceExistFrequency.Alchohole + ResourceExistFrequency.Faith) { return ResourceType.Faith; }
            if (rf > ResourceExistFrequency.Alchohole + ResourceExistFrequency.Faith && rf <= ResourceExistFrequency.Alchohole + ResourceExistFrequency.Faith + ResourceExistFrequency.Tree) { return ResourceType.Tree; }
            return ResourceType.None;
        }
    }

    public class TreeParameter
    {
        public Vector2DI Grid { get; private set; }
        public Vector3DF Offset { get; private set; }
        /// <summary>
        /// Collision radius read by IsHitTree, in the same world units as Get2DPosition.
        /// </summary>
        public float Radius = 32.0f;

        public TreeParameter(Vector2DI grid, Vector3DF offset)
        {
            this.Grid = grid;
            this.Offset = offset;
        }

        public Vector3DF Get3DPosition()
        {
            return new Vector3DF(Grid.X * Define.GridSize, 0, Grid.Y * Define.GridSize) + Offset;
        }

        /// <summary>
        /// Unlike Get3DPosition, this does not add Offset, so overlap checks use the unshifted cell
        /// position.
        /// </summary>
        public Vector2DF Get2DPosition()
        {
            return new Vector2DF(Grid.X * Define.GridSize, Grid.Y * Define.GridSize);
        }


    }

    public class Grid
    {
        /// <summary>
        /// Starts as None; SetReserved switches cells to Reserved, and CreateReservePoint reads
        /// this to reject taken centres.
        /// </summary>
        public GridType Type;

        public Grid()
        {
            Type = GridType.None;
        }
    }
    public class ResourceExistFrequency
    {
        /// <summary>
        /// Relative weights for GetRandomResource. They are mutable statics, so changing one alters
        /// every later pick.
        /// </summary>
        public static int Alchohole = 1;
        public static int Faith = 1;
        public static int Tree = 3;

        /// <summary>
        /// リソースの種類の乱数を決める上限数
        /// </summary>
        public static int GetSum()
        {
            return Alchohole + Faith + Tree;
        }
    }
}
