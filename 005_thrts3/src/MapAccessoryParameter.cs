namespace thrts3
{
	/// <summary>
	/// マップ上に配置するアクセサリのパラメータを格納したクラスです。
	/// 
	/// </summary>
	public class MapAccessoryParameter
	{
		/// <summary>
		/// アクセサリの3Dモデルへのパスを格納したプロパティです。
		/// 
		/// </summary>
		public string ModelPath = "";

		/// <summary>
		/// アクセサリの表示サイズを格納したプロパティです。
		/// 
		/// </summary>
		public Vector3DF VisibleSize = new Vector3DF();
	}
}
