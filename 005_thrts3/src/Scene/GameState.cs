namespace thrts3.Scene
{
	/// <summary>
	/// Gameクラスの状態
	/// </summary>
	enum GameState
	{
		/// <summary>
		/// 初期化中
		/// </summary>
		Initializing,
		
		/// <summary>
		/// ロード中
		/// </summary>
		Loading,

		/// <summary>
		/// ロード待ち
		/// </summary>
		WaitLoading,

		/// <summary>
		/// プレイ中
		/// </summary>
		Playing,
 	}
}
