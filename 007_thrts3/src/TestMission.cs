/*
 * Sets up a test scenario on TestMap for the first faction. It registers three resource kinds
 * under string keys that the later create calls use by the same names. It places a finished
 * headquarters and a house, then spawns a heroine and two workers. It scatters trees, deposits,
 * bushes and rocks around the map. Units and trees are placed as offsets from the headquarters'
 * position, so moving it moves that part of the layout. Per-frame updates do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using thrts3;

using thrts3.Parameter.Resource;
using thrts3.Parameter.Building;
using thrts3.Parameter.Unit;

using thrts3.MapAccessory;
using thrts3.Parameter.BGM;

namespace thrts3
{
    /// <summary>
    /// テストに利用するミッションクラス
    /// </summary>
    public class TestMission : Mission
    {
        Unit u;
        
        public TestMission()
        {
            // Maps are listed by the full type name of their parameter class, so renaming or
            // moving TestMap keeps this string correct.
            SelectableMaps = new string[]
            {
                typeof(TestMap).FullName
            };
        }

        // 初期化
        public override void OnInitialize(World world)
        {
            // 資源の追加
            world.Map.ResourceParameters.Add("Tree01", new Tree01());
            world.Map.ResourceParameters.Add("Alchohole01", new Alchohole01());
            world.Map.ResourceParameters.Add("Faith01", new Faith01());

            // 拠点の作成
            var b_hc = world.BuildingManager.Create(typeof(Parameter.Building.Heroine.HomeCenter).FullName,
                world.Factions[0], new Vector2DI(30, 30),
                Define.ProgressComplete);
            // The house is at grid position 40,30, ten steps along the first axis from the
            // headquarters at 30,30. Both buildings are created already complete through
            // Define.ProgressComplete.
            var b_he = world.BuildingManager.Create(typeof(Parameter.Building.HouseEast).FullName,
                world.Factions[0], new Vector2DI(40, 30),
                Define.ProgressComplete);

            // ユニットの配置
            world.UnitManager.Create(typeof(Parameter.Unit.Heroine.Reimu).FullName,
                world.Factions[0], b_hc.Position + new Vector3DF(0, 0, 96));

            // The two workers line up further along z than the heroine, at offsets 160 and 192
            // against her 96.
            world.UnitManager.Create(typeof(Parameter.Unit.WorkerFairly).FullName,
                world.Factions[0], b_hc.Position + new Vector3DF(0, 0, 160));
            world.UnitManager.Create(typeof(Parameter.Unit.WorkerFairly).FullName,
                world.Factions[0], b_hc.Position + new Vector3DF(0, 0, 192));

            // 資源の配置
            world.ResourceManager.CreateRectangular("Alchohole01", new Vector2DI(43, 43));
            // Rectangular deposits use fixed grid positions, not offsets from the headquarters.
            world.ResourceManager.CreateRectangular("Faith01", new Vector2DI(20, 42));

            // Collects every tree position so the loops below can scatter bushes and rocks around
            // the trees.
            List<Vector3DF> treePos = new List<Vector3DF>();

            // Creates a circular Tree01 resource and records its position in one step, so treePos
            // always matches the trees actually placed.
            Action<Vector3DF> addTree = (pos) =>
            {
                world.ResourceManager.CreateCircular("Tree01", pos);
                treePos.Add(pos);
            };

            // All six offsets are negative in both x and z, which groups the trees on one side of
            // the headquarters.
            addTree(b_hc.Position + new Vector3DF(-131.2f, 0, -171.2f));
            addTree(b_hc.Position + new Vector3DF(-179.2f, 0, -134.4f));
            addTree(b_hc.Position + new Vector3DF(-99.2f, 0, -203.2f));
            addTree(b_hc.Position + new Vector3DF(-195.2f, 0, -187.2f));
            addTree(b_hc.Position + new Vector3DF(-148.8f, 0, -123.2f));
            addTree(b_hc.Position + new Vector3DF(-100.8f, 0, -107.2f));

            // マップオブジェクトの配置
            Rock1 rp = new Rock1();
            Bush1 bp = new Bush1();
            // This Random has no fixed seed, so bush and rock placement changes from run to run.
            Random r = new Random();

            foreach (var t in treePos)
            {
                // Each of x and z gets an offset in [-32, 32). For example, if NextDouble returns
                // 0.75, then 0.75*2-1 = 0.5, and 0.5*32 gives 16.
                var delta = new Vector3DF((float)(r.NextDouble() * 2 - 1) * 32, 0, (float)(r.NextDouble() * 2 - 1) * 32);
                // Each bush goes near a randomly chosen tree rather than near t. The loop places
                // one bush per tree, but some trees may get several bushes and others none.
                world.Map.AddMapAccessory(bp, treePos[r.Next(treePos.Count)] + delta);
            }

            // Integer division means six trees give three rocks, scattered the same way as the
            // bushes.
            for (int i = 0; i < treePos.Count / 2; i++)
            {
                var delta = new Vector3DF((float)(r.NextDouble() * 2 - 1) * 32, 0, (float)(r.NextDouble() * 2 - 1) * 32);
                world.Map.AddMapAccessory(rp, treePos[r.Next(treePos.Count)] + delta);
            }
            
            // カメラの座標調整
            world.Factions[0].SetCameraFocus(b_hc.Position);

            // BGM再生
            world.SoundManager.PlayBGM(new BGM02(), 2);
        }

        // 更新
        public override void OnUpdate(World world)
        {
            
        }

    }
}
