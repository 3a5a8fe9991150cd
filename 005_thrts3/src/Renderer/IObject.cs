using ace;

namespace thrts3.Renderer
{
	/// <summary>
	/// Common size and position data for objects placed on the field.
	/// </summary>
	interface IObject
	{
		/// <summary>
		/// 半径
		/// </summary>
		float Radius { get; set; }
		
		/// <summary>
		/// 横幅方向の大きさ
		/// </summary>
		float Width { get; set; }

		/// <summary>
		/// 縦幅方向の大きさ
		/// </summary>
		float Height { get; set; }

		/// <summary>
		/// 仮想ゲーム座標
		/// </summary>
		ace.Vector3DF Position { get; set; }
	}
}
