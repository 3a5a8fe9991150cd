namespace thrts3
{
	/// <summary>
	/// ゲームの初期化に使用するパラメータを定義したクラスです。
	/// </summary>
	public class InitializationParameter
	{
		/// <summary>
		/// ミッションを格納したプロパティです。
		/// </summary>
		public string Mission;

		/// <summary>
		/// チームの数を格納したプロパティです。
		/// </summary>
		public int TheNumberOfTeam = 0;

		/// <summary>
		/// プレイヤーのパラメータのコレクションを格納したプロパティです。
		/// </summary>
		public PlayerParameter[] PlayerParameters = new PlayerParameter[0];

		/// <summary>
		/// プレイヤーのパラメータを定義したクラスです。
		/// </summary>
		public class PlayerParameter
		{
			/// <summary>
			/// プレイヤー名を格納したプロパティです。
			/// </summary>
			public string Name = "";

			/// <summary>
			/// 所属チーム番号を格納したプロパティです。
			/// </summary>
			public int Team = 0;

			/// <summary>
			/// 陣営を格納したプロパティです。
			/// </summary>
			public string Faction = "";
		}
	}
}
