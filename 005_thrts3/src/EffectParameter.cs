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
	}
}
