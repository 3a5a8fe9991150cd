/*
 * Describes the field's grid size and parameters and answers fog questions for one grid cell by
 * asking the RTS map with the faction's PlayerID. It also keeps placed map accessories. Initialize
 * must be called before use, since World and the grid counts come only from it. GenerateMapTips
 * builds a row-major tile list from the grid and the resource manager's rectangular resources, and
 * MapAccessory is a plain record of one placed accessory.
 */
using System.Collections.Generic;
using ace;
using thrts3.Renderer;

namespace thrts3
{
    public class Map
    {
        public int GridWidthCount { get; private set; }
        public int GridHeightCount { get; private set; }
        public World World { get; private set; }
        public MapParameter Parameter { get; private set; }
        public Dictionary<string, ResourceParameter> ResourceParameters = new Dictionary<string, ResourceParameter>();

        /// <summary>
        /// 名前の付いた範囲(マップファイルのイベント範囲)
        /// </summary>
        public List<EventArea> EventAreas = new List<EventArea>();
        List<MapAccessory> mapAccessories = new List<MapAccessory>();

        internal void Initialize(World world, MapParameter parameter, int gridWidthCount, int gridHeightCount)
        {
            World = world;
            Parameter = parameter;
            GridWidthCount = gridWidthCount;
            GridHeightCount = gridHeightCount;
        }

        public bool IsShownArea(Faction faction, Vector2DI gridIndex)
        {
            var ind = faction.PlayerID;
            // The query rectangle runs from the cell to itself, so exactly one cell is tested.
            return World.RTSWorld.Map.IsShownArea(ind, gridIndex.X, gridIndex.Y, gridIndex.X, gridIndex.Y);
        }

        public bool IsSearchedArea(Faction faction, Vector2DI gridIndex)
        {
            return World.RTSWorld.Map.IsSearchedArea(faction.PlayerID, gridIndex.X, gridIndex.Y, gridIndex.X, gridIndex.Y);
        }

        /// <summary>
        /// Position is truncated to its grid cell; negative coordinates round toward zero.
        /// </summary>
        /// <param name="angle">回転(度)</param>
        /// <param name="modelIndex">パラメータのModelPathsから使うモデルの番号</param>
        public void AddMapAccessory(MapAccessoryParameter parameter, Vector3DF position, float angle = 0, int modelIndex = 0)
        {
            // グリッドを求める
            Vector2DI gridIndex;
            // GridSize is 16, so a position of (40, 0, 70) falls in cell (2, 4).
            gridIndex.X = (int)(position.X / Define.GridSize);
            gridIndex.Y = (int)(position.Z / Define.GridSize);

            // The accessory takes the next shared UniqueID and is listed both locally and in
            // World.CreatedMapAccessaries.
            var mapAccessory = new MapAccessory(parameter, position, gridIndex, World.UniqueID);
            mapAccessory.Angle = angle;
            mapAccessory.ModelIndex = modelIndex;
            World.UniqueID++;

            mapAccessories.Add(mapAccessory);

            World.CreatedMapAccessaries.Add(mapAccessory);
        }

        internal void GenerateMapTips(out List<MapTipType> tips, out int width, out int height)
        {
            tips = new List<MapTipType>();

            width = GridWidthCount;
            height = GridHeightCount;

            // Tiles are stored row by row, so cell (x, y) is at index x + width * y and the list
            // holds width * height entries.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var tip = MapTipType.Plain;

                    tips.Add(tip);
                }
            }

            // Only the one cell holding a rectangular resource's position becomes Tree, whatever
            // its Size; e.g. width 64 and position (56, 0, 72) mark cell (3, 4), index 259.
            // Circular resources leave their cell Plain.
            foreach (var resource in World.ResourceManager.Resources)
            {
                var pos = resource.Position;

                int x = (int)(pos.X / Define.GridSize);
                int y = (int)(pos.Z / Define.GridSize);
                
                if (resource.Parameter.Shape == ResourceShapeType.Rectangular)
                {
                    tips[x + width * y] = MapTipType.Tree;
                }
            }
        }
    }

    class MapAccessory
    {
        public MapAccessoryParameter Parameter { get; private set; }
        public int ID { get; private set; }
        public Vector3DF Position { get; private set; }
        public Vector2DI GridIndex { get; private set; }
        public float Angle { get; set; }
        public int ModelIndex { get; set; }

        public MapAccessory(MapAccessoryParameter parameter, Vector3DF position, Vector2DI gridInd, int id)
        {
            Parameter = parameter;
            Position = position;
            GridIndex = gridInd;
            ID = id;
        }
    }
}
