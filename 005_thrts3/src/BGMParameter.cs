namespace thrts3
{
	/// <summary>
	/// BGMのパラメータを格納したクラスです。
	/// </summary>
	public class BGMParameter
	{
		/// <summary>
		/// 名称を格納したのプロパティです。
		/// </summary>
		public string Name = "";

		/// <summary>
		/// BGMのパスを格納したプロパティです。
		/// </summary>
		public string Path = "";

		/// <summary>
		/// ループ再生するときの巻き戻し位置を格納したプロパティです。
		/// </summary>
		public float LoopStartingPoint = 0;
	}
}
