namespace thrts3
{
	/// <summary>
	/// エフェクトに関するパラメータを格納したクラスです。
	/// </summary>
	public class EffectParameter
	{
		/// <summary>
		/// エフェクトへのパスを格納したプロパティです。
		/// </summary>
		public string EffectPath = "";

		/// <summary>
		/// 名称を格納したプロパティです。
		/// </summary>
		public string Name = "";

		/// <summary>
		/// 表示の拡大率を格納したプロパティです。
		/// </summary>
		public float Scale = 1.0f;
	}
}
