namespace thrts3
{
	/// <summary>
	/// 設定されたタイプの弾のパラメータを継承した弾であり、
	/// 種類の強制設定のためのクラスです。
	/// </summary>
	class ModifiedBulletParameter : BulletParameter
	{
		/// <summary>
		/// タイプを格納したプロパティです。
		/// </summary>
		public string bulletKindName;
		
		/// <summary>
		/// 継承先のタイプのパラメータを格納したプロパティです。
		/// </summary>
		public BulletParameter Param { get; private set; }
	}
}
