namespace RTS.swig {

	/// <summary>
	/// Position or size of a 3D box, as CollisionObject3DBox.GetPosition and GetSize return it. It
	/// stays in RTS.swig so that it never hides the engine's Vector3DF in files that use RTS.
	/// </summary>
	internal struct Vector3DF {
		public float X;
		public float Y;
		public float Z;

		public Vector3DF(float x, float y, float z) {
			X = x;
			Y = y;
			Z = z;
		}
	}

}
