namespace thrts3
{
	/// <summary>
	/// 陣営の状態
	/// </summary>
	public enum FactionState
	{
		/// <summary>
		/// 通常
		/// </summary>
		Normal,

		/// <summary>
		/// プレイ中(Normalと同じ)
		/// </summary>
		Playing = Normal,

		/// <summary>
		/// この陣営が勝利した。
		/// </summary>
		Win,

		/// <summary>
		/// この陣営が敗北した。
		/// </summary>
		Lose,
	}
}
