using ace;

namespace thrts3
{
	/// <summary>
	/// Texture paths for one terrain chip; the name doubles as the display text.
	/// </summary>
	public class MapChipParameter
	{
		public string Name = string.Empty;
		public string DiffuseTexturePath = string.Empty;
		public string NormalTexturePath = string.Empty;
		public string MetalnessTexturePath = string.Empty;

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// A named set of map chips; BaseSurfaceIndexes is expected to line up with MapChips one for
	/// one.
	/// </summary>
	public class MapChipGroupParameter
	{
		public string Name = string.Empty;
		public string[] MapChips = new string[0];
		/// <summary>
		/// マップチップグループに登録したマップチップのサーフェス番号
		/// </summary>
		public int[] BaseSurfaceIndexes = new int[0];

		/// <summary>
		/// Surface numbers for obstacle and forest areas, passed to DrawTerrain alongside the base
		/// indexes.
		/// </summary>
		public int ObstacleSurfaceIndex;
		public int ForestSurfaceIndex;

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// 地面描画クラス
	/// </summary>
	public abstract class MapTerrainEditor
	{
		internal abstract void LoadTerrain(byte[] buffer);

		/// <summary>
		/// 軟障害物を設置する
		/// </summary>
		/// <param name="surfaceIndex">軟障害物番号</param>
		/// <param name="x">座標</param>
		/// <param name="y">座標</param>
		/// <param name="radius">半径</param>
		/// <param name="value">価値</param>
		/// <param name="fallout">フォールオフ</param>
		public abstract void AssignSurfaceWithCircle(int surfaceIndex, float x, float y, float radius, float value, float fallout);

		/// <summary>
		/// 指定したマップチップに対応する番号を取得する
		/// </summary>
		/// <param name="chip">マップチップ</param>
		/// <returns></returns>
		public abstract int GetSurfaceIndex(MapChipParameter chip);

		/// <summary>
		/// マップチップを追加する
		/// </summary>
		/// <param name="chip">マップチップ</param>
		public abstract void AddChip(MapChipParameter chip);

		/// <summary>
		/// 陸を隆起する
		/// </summary>
		/// <param name="x">座標</param>
		/// <param name="y">座標</param>
		/// <param name="radius">半径</param>
		/// <param name="value">価値</param>
		/// <param name="fallout">フォールオフ</param>
		public abstract void RaiseWithCircle(float x, float y, float radius, float value, float fallout);
		/// <summary>
		/// 地面を描く
		/// </summary>
		/// <param name="seed">乱数の種</param>
		/// <param name="baseSurfaceIndexs">マップチップの割り当て番号</param>
		/// <param name="obstacleSurfaceIndex">軟障害物番号</param>
		/// <param name="forestSurfaceIndex">硬障害物番号</param>
		public abstract void DrawTerrain(int seed, int[] baseSurfaceIndexs, int obstacleSurfaceIndex, int forestSurfaceIndex);
	}
}
