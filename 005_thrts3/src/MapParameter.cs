using System.Collections.Generic;

namespace thrts3
{
	/// <summary>
	/// マップに関するパラメータを格納したクラスです。
	/// </summary>
	public class MapParameter
	{
		/// <summary>
		/// 名称を格納したプロパティです。
		/// </summary>
		public string Name = "";

		/// <summary>
		/// マップファイルへのパスを格納したプロパティです。
		/// </summary>
		public string ParameterFilePath = "";

		/// <summary>
		/// マップを生成します。最初にマップのサイズ(Vector2DI)を返し、ワールドにオブジェクトを配置した後、
		/// 地形を描く処理(Action&lt;MapTerrainEditor&gt;)を返します。
		/// </summary>
		/// <param name="world">ワールド</param>
		/// <param name="size">マップの大きさ</param>
		/// <param name="seed">乱数の種</param>
		public virtual IEnumerable<object> Generate(World world, MapSize size, int seed)
		{
			// The base map places nothing; its size is GetMapSize's.
			yield return GetMapSize();
		}

		/// <summary>
		/// マップのサイズを取得します。
		/// </summary>
		/// <returns>マップのサイズ。省略時は256。</returns>
		public virtual Vector2DI GetMapSize()
		{
			// The default map is 256 by 256; subclasses override this to change it.
			return new Vector2DI(256, 256);
		}
	}
}
