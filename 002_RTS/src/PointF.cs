namespace RTS {

	/// <summary>
	/// 平面上の座標。X はワールドの X、Y はワールドの Z。
	/// </summary>
	public struct PointF {

		public float X;

		public float Y;

		public PointF(float x, float y) {
			X = x;
			Y = y;
		}
	}

}
