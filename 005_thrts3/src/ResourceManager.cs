/*
 * Creates resources from the map's named ResourceParameters and tracks them by slot and by ID.
 * Both factories check the parameter's shape first and return null for the wrong one, then take a
 * free slot, build the Resource with the shared UniqueID, list it in World.CreatedObjects and
 * advance the counter.
 */
using System;
using System.Collections.Generic;

namespace thrts3
{
    public class ResourceManager
    {
        public World World { get; private set; }

        public IReadOnlyCollection<Resource> Resources { get { return resources; } }

        Queue<Int32> emptyIndex = new Queue<int>();
        List<Resource> resources = new List<Resource>();
        Dictionary<Int32, Resource> uniqueIDToObject = new Dictionary<int, Resource>();

        internal ResourceManager(World world)
        {
            World = world;
        }

        /// <summary>
        /// Unknown IDs give null.
        /// </summary>
        public Resource GetResource(int id)
        {
            if (uniqueIDToObject.ContainsKey(id))
            {
                return uniqueIDToObject[id];
            }

            return null;
        }

        /// <summary>
        /// Grid coordinates are multiplied by GridSize, and odd sizes are shifted half a cell so
        /// the square centres on a cell: gridPosition (3, 4) with Size 3 gives (56, 0, 72), and
        /// with Size 2 gives (48, 0, 64). A name missing from Map.ResourceParameters makes the
        /// dictionary indexer throw.
        /// </summary>
        public Resource CreateRectangular(string parameter, Vector2DI gridPosition)
        {
            // マップチップから放置物パラメータ取得
            var resourceParam = World.Map.ResourceParameters[parameter];
            if (resourceParam.Size == 0)
            {
                // 矩形パラメータじゃないので作れない
                return null;
            }

            var index = 0;
            if (emptyIndex.Count > 0)
            {
                index = emptyIndex.Dequeue();
            }
            else
            {
                resources.Add(null);
                index = resources.Count - 1;
            }

            Vector3DF pos = new Vector3DF();
            pos.X = gridPosition.X * Define.GridSize;
            pos.Z = gridPosition.Y * Define.GridSize;

            // グリッドが奇数個の場合は、半ズレする
            if (resourceParam.Size % 2 == 1)
            {
                // Adds half of the 16-unit GridSize.
                pos.X = pos.X + 8.0f;
                pos.Z = pos.Z + 8.0f;
            }

            pos.Y = 0;

            var resource = new Resource(World, pos, World.UniqueID, resourceParam);
            resources[index] = resource;
            uniqueIDToObject.Add(resource.ID, resource);
            World.CreatedObjects.Add(resource);

            World.UniqueID++;

            return resource;
        }

        /// <summary>
        /// Places a circular resource at a free position; returns null unless Radius is positive.
        /// </summary>
        /// <param name="angle">回転(度)</param>
        /// <param name="scale">大きさの倍率</param>
        /// <param name="variation">見た目(モデル)を選ぶための乱数</param>
        public Resource CreateCircular(string parameter, Vector3DF position, float angle = 0, float scale = 1, int variation = 0)
        {
            // マップチップから放置物パラメータ取得
            var resourceParam = World.Map.ResourceParameters[parameter];
            // Zero or negative Radius means the parameter cannot make a circular resource.
            if (resourceParam.Radius <= 0)
            {
                // 円形パラメータじゃないので作れない
                return null;
            }

            var index = 0;
            if (emptyIndex.Count > 0)
            {
                index = emptyIndex.Dequeue();
            }
            else
            {
                resources.Add(null);
                index = resources.Count - 1;
            }

            // The Resource constructor replaces Position with the one the RTS engine reports, so
            // it can differ from the argument.
            var resource = new Resource(World, position, World.UniqueID, resourceParam);
            resource.FrontAngle = angle;
            resource.Scale = scale;
            resource.Variation = variation;
            resources[index] = resource;
            uniqueIDToObject.Add(resource.ID, resource);
            World.CreatedObjects.Add(resource);

            World.UniqueID++;

            return resource;
        }
    }
}
