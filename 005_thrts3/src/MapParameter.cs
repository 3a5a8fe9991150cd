namespace thrts3
{
	/// <summary>
	/// マップに関するパラメータを格納したクラスです。
	/// </summary>
	public class MapParameter
	{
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
