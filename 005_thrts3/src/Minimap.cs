/*
 * Paints the RTS minimap: a base layer of ground colour for every grid cell, and object layers
 * where each unit marks one cell and each building a two by two block in its owner's player
 * colour. Initialize paints the base layer once; the draw methods only write into the RTS minimap
 * and clear nothing themselves.
 */
namespace thrts3
{
    class Minimap
    {
        World World;

        public Minimap(World world)
        {
            World = world;
        }

        internal void Initialize()
        {
            UpdateBaseColor();
        }

        /// <summary>
        /// ミニマップの地形色を更新する
        /// </summary>
        internal void UpdateBaseColor()
        {
            var rtsMinimap = World.RTSWorld.Minimap;

            // Cleared first so the whole grid is repainted from scratch.
            rtsMinimap.ClearBaseColor();

            var groundColor = thrts3.Config.MinimapGroundColor;

            for (int y = 0; y < World.Map.GridHeightCount; y++)
            {
                for (int x = 0; x < World.Map.GridWidthCount; x++)
                {
                    rtsMinimap.WriteBaseColor(x, y, 1, 1, groundColor.R, groundColor.G, groundColor.B);
                }
            }
        }

        internal void DrawMovableObjects(int playerIndex)
        {
            var collection = World.UnitManager.Units;
            foreach (var unit in collection)
            {
                var pos = unit.Position;
                // The cell comes from X and Z truncated by GridSize, and the colour from
                // Config.PlayerColors at the owner's PlayerID, so that table needs an entry per
                // player ID.
                int posInd_X = (int)(pos.X / Define.GridSize);
                int posInd_Y = (int)(pos.Z / Define.GridSize);
                var playerInd = unit.faction.PlayerID;
                var color = thrts3.Config.PlayerColors[playerInd];
                World.RTSWorld.Minimap.WriteMovableObjectColor(posInd_X, posInd_Y, 1, 1, color.R, color.G, color.B);
            }
        }

        internal void DrawFixedObjects(int playerIndex)
        {
            var collection = World.BuildingManager.Buildings;
            foreach (var building in collection)
            {
                var pos = building.Position;
                int posInd_X = (int)(pos.X / Define.GridSize);
                int posInd_Y = (int)(pos.Z / Define.GridSize);
                var playerInd = building.faction.PlayerID;
                var color = thrts3.Config.PlayerColors[playerInd];
                // Buildings are written as 2 by 2 cells starting at the cell of their position.
                World.RTSWorld.Minimap.WriteFixedObjectColor(posInd_X, posInd_Y, 2, 2, color.R, color.G, color.B);
            }
        }
    }
}
