namespace thrts3
{
	/// <summary>
	/// 内容(thrts3System)が共通で使う値を格納したクラスです。
	/// </summary>
	public static class Common
	{
		/// <summary>
		/// 内容の資源(画像、エフェクト等)のルートフォルダです。
		/// </summary>
		public const string ResPath = "thrts3/";
	}
}
