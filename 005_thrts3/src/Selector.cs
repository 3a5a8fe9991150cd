namespace thrts3
{
	/// <summary>
	/// 選択肢付きの研究ボタンで選べる一つの選択肢を格納したクラスです。
	/// 配列の位置が、陣営の選択した番号になります。
	/// </summary>
	public class Selector
	{
		/// <summary>
		/// 画像へのパスを格納したプロパティです。
		/// </summary>
		public string ImagePath = "";

		/// <summary>
		/// 見出しを格納したプロパティです。
		/// </summary>
		public string Caption = "";

		/// <summary>
		/// 説明を格納したプロパティです。
		/// </summary>
		public string Description = "";

		/// <summary>
		/// 選べるかどうかを格納したプロパティです。
		/// </summary>
		public bool IsEnabled = true;
	}
}
