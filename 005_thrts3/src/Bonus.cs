namespace thrts3
{
	/// <summary>
	/// 火力補正および防御補正を格納したクラスです。
	/// </summary>
	public class Bonus
	{
		/// <summary>
		/// 火力補正を掛ける対象の特徴を格納したプロパティです。
		/// </summary>
		public string name;

		/// <summary>
		/// 火力補正の値を格納したプロパティです。
		/// </summary>
		public float damage;

		/// <summary>
		/// 対象の特徴と火力補正の値を指定して作成します。
		/// </summary>
		/// <param name="name">対象の特徴</param>
		/// <param name="damage">火力補正の値</param>
		public Bonus(string name, int damage)
		{
			this.name = name;
			this.damage = damage;
		}
	}
}
