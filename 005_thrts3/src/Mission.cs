namespace thrts3
{
	/// <summary>
	/// ミッションを定義するクラスです。
	/// </summary>
	public class Mission
	{
		/// <summary>
		/// ミッションで遊ぶことのできるマップの名前を格納したプロパティです。
		/// </summary>
		public string[] SelectableMaps = new string[0];

		/// <summary>
		/// ミッションで選ぶことのできる陣営の名前を格納したプロパティです。
		/// </summary>
		public string[] SelectableFactions = new string[0];

		/// <summary>
		/// ミッションのモードを格納したプロパティです。
		/// </summary>
		public MissionMode Mode;

		/// <summary>
		/// ミッションが「一般制圧」、「勢力制圧」などの時に、制圧する必要のある相手勢力の最小数を格納したプロパティです。
		/// </summary>
		public int MinimumTheNumberOfExternalFactions;

		/// <summary>
		/// ミッションが「一般制圧」、「勢力制圧」などの時に、制圧する必要のある相手勢力の最大数を格納したプロパティです。
		/// </summary>
		public int MaximumTheNumberOfExternalFactions;

		/// <summary>
		/// ゲーム開始時に実行する処理を登録したメソッドです。
		/// </summary>
		/// <param name="world">ワールド</param>
		public virtual void OnInitialize(World world) { }
		
		/// <summary>
		/// ゲーム更新時に実行する処理を登録したメソッドです。
		/// </summary>
		/// <param name="world">ワールド</param>
		public virtual void OnUpdate(World world) { }

		/// <summary>
		/// ミッションを強制的に勝利させる処理を登録したメソッドです。
		/// </summary>
		/// <param name="world">ワールド</param>
		public virtual void ForceToWin(World world) { }

		/// <summary>
		/// ミッションの主目的を表示する処理を登録したメソッドです。
		/// </summary>
		/// <param name="world">ワールド</param>
		protected virtual void ShowMainAims(World world) { }
	}
}
