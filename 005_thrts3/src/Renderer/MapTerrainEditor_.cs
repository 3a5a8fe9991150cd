/*
 * Implements the abstract terrain editor by forwarding each call to a Map. Raising goes to
 * RaiseHeightWithCircle, and DrawTerrain also passes along the map-chip list given at
 * construction.
 */
using System.Collections.Generic;
using asd;

namespace thrts3.Renderer
{
	class MapTerrainEditor_ : MapTerrainEditor
	{
		Map map;
		IList<MapChipType> mapchips;

		/// <summary>
		/// クラスの初期化を行う。
		/// </summary>
		/// <param name="map">マップへのポインタ</param>
		public MapTerrainEditor_(Map map, IList<MapChipType> mapchips)
		{
			this.map = map;
			this.mapchips = mapchips;
		}

		internal override void LoadTerrain(byte[] buffer)
		{
			map.LoadTerrain(buffer);
		}

		public override void AssignSurfaceWithCircle(int surfaceIndex, float x, float y, float radius, float value, float fallout)
		{
			map.AssignSurfaceWithCircle(surfaceIndex, x, y, radius, value, fallout);
		}

		public override int GetSurfaceIndex(MapChipParameter chip)
		{
			return map.GetSurfaceIndex(chip);
		}

		public override void AddChip(MapChipParameter chip)
		{
			map.AddChip(chip);
		}

		public override void RaiseWithCircle(float x, float y, float radius, float value, float fallout)
		{
			map.RaiseHeightWithCircle(x, y, radius, value, fallout);
		}

		/// <summary>
		/// The list reference kept from the constructor is passed on every draw, so later changes
		/// the caller makes to that list are seen here.
		/// </summary>
		public override void DrawTerrain(int seed, int[] baseSurfaceIndexs, int obstacleSurfaceIndex, int forestSurfaceIndex)
		{
			map.DrawTerrain(mapchips, seed, baseSurfaceIndexs, obstacleSurfaceIndex, forestSurfaceIndex);
		}
	}
}
