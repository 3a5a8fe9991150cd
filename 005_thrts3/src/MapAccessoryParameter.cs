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
		/// 配置ごとに一つを選ぶ、アクセサリの3Dモデルへのパスを格納したプロパティです。
		/// </summary>
		public string[] ModelPaths = new string[0];

		/// <summary>
		/// 名称を格納したプロパティです。
		/// </summary>
		public string Name = "";

		/// <summary>
		/// 配置時に回転できるかどうかを格納したプロパティです。
		/// </summary>
		public bool CanBeRotated;

		/// <summary>
		/// アクセサリの表示サイズを格納したプロパティです。
		/// 
		/// </summary>
		public Vector3DF VisibleSize = new Vector3DF();
	}
}
