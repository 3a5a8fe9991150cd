using ace;

namespace thrts3.Command
{
	/// <summary>
	/// UIレイヤーからFieldレイヤーへ伝達するコマンドの種類
	/// </summary>
	enum UIToFieldCommandType : byte
	{
		/// <summary>
		/// なし
		/// </summary>
		None = 0,

		/// <summary>
		/// 位置に対しクリックした。
		/// </summary>
		ClickPosition,

		/// <summary>
		/// 特定の対象に対しクリックした。
		/// </summary>
		ClickObject,

		/// <summary>
		/// 警戒位置指定
		/// </summary>
		AlertPosition,

		/// <summary>
		/// 退却位置指定
		/// </summary>
		RetreatPosition,

		/// <summary>
		/// ボタン直接実行
		/// </summary>
		ExecuteButtonDirectly,

		/// <summary>
		/// ボタン実行(位置)
		/// </summary>
		ExecuteButtonWithPosition,

		/// <summary>
		/// ボタン実行(建設)
		/// </summary>
		ExecuteButtonBuilding,
	}
}
