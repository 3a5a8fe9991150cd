namespace RTS {

	/// <summary>
	/// Both circle and rectangle fields sit here together; Radius is read for a circle, Width and
	/// Height for a rectangle.
	/// </summary>
	public struct ViewRangeParameter{

		/// <summary>
		/// 中心
		/// </summary>
		public PointF Center;

		/// <summary>
		/// 円の半径
		/// </summary>
		public float Radius;

		/// <summary>
		/// 矩形の幅
		/// </summary>
		public float Width;

		/// <summary>
		/// 矩形の高さ
		/// </summary>
		public float Height;

		/// <summary>
		/// プレイヤー数
		/// </summary>
		public int Players;
	}

}
