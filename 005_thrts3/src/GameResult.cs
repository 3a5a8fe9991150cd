namespace thrts3
{
	/// <summary>
	/// ゲームの結果
	/// </summary>
	public class GameResult
	{
		/// <summary>
		/// 結果の状態
		/// </summary>
		public enum GameState
		{
			/// <summary>
			/// 勝利
			/// </summary>
			Win,
			/// <summary>
			/// 敗北
			/// </summary>
			Lose,
			/// <summary>
			/// 決まっていない
			/// </summary>
			None,
		}

		/// <summary>
		/// Holds Win, Lose or None; as an enum field it defaults to Win, the first member, unless
		/// assigned.
		/// </summary>
		public GameState State;
	}
}
