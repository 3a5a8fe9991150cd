// Stand-in for the game engine (ace): vectors, colours, rectangles, 4x4 matrix and helpers, with real maths.
using System;

namespace ace
{
	public struct Vector2DF
	{
		public float X;
		public float Y;

		public Vector2DF(float x, float y) { X = x; Y = y; }

		public float SquaredLength => X * X + Y * Y;

		public void Normalize()
		{
			var l = (float)Math.Sqrt(SquaredLength);
			if (l > 0) { X /= l; Y /= l; }
		}

		public static Vector2DF operator +(Vector2DF a, Vector2DF b) => new Vector2DF(a.X + b.X, a.Y + b.Y);
		public static Vector2DF operator -(Vector2DF a, Vector2DF b) => new Vector2DF(a.X - b.X, a.Y - b.Y);
		public static Vector2DF operator *(Vector2DF a, float s) => new Vector2DF(a.X * s, a.Y * s);
		public static Vector2DF operator /(Vector2DF a, float s) => new Vector2DF(a.X / s, a.Y / s);
		public static bool operator ==(Vector2DF a, Vector2DF b) => a.X == b.X && a.Y == b.Y;
		public static bool operator !=(Vector2DF a, Vector2DF b) => !(a == b);
		public override bool Equals(object o) => o is Vector2DF v && v == this;
		public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31);
		public override string ToString() => $"({X}, {Y})";
	}

	public struct Vector2DI
	{
		public int X;
		public int Y;

		public Vector2DI(int x, int y) { X = x; Y = y; }

		public static Vector2DI operator +(Vector2DI a, Vector2DI b) => new Vector2DI(a.X + b.X, a.Y + b.Y);
		public static Vector2DI operator -(Vector2DI a, Vector2DI b) => new Vector2DI(a.X - b.X, a.Y - b.Y);
		public override string ToString() => $"({X}, {Y})";
	}

	public struct Vector3DF
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3DF(float x, float y, float z) { X = x; Y = y; Z = z; }

		public void Normalize()
		{
			var l = (float)Math.Sqrt(X * X + Y * Y + Z * Z);
			if (l > 0) { X /= l; Y /= l; Z /= l; }
		}

		public static float Dot(Vector3DF a, Vector3DF b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

		public static float Distance(Vector3DF a, Vector3DF b)
		{
			var d = a - b;
			return (float)Math.Sqrt(Dot(d, d));
		}

		internal static Vector3DF Cross(Vector3DF a, Vector3DF b) =>
			new Vector3DF(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

		public static Vector3DF operator +(Vector3DF a, Vector3DF b) => new Vector3DF(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3DF operator -(Vector3DF a, Vector3DF b) => new Vector3DF(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Vector3DF operator *(Vector3DF a, float s) => new Vector3DF(a.X * s, a.Y * s, a.Z * s);
		public static Vector3DF operator /(Vector3DF a, float s) => new Vector3DF(a.X / s, a.Y / s, a.Z / s);
		public static bool operator ==(Vector3DF a, Vector3DF b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
		public static bool operator !=(Vector3DF a, Vector3DF b) => !(a == b);
		public override bool Equals(object o) => o is Vector3DF v && v == this;
		public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 977);
		public override string ToString() => $"({X}, {Y}, {Z})";
	}

	public struct Vector4DF
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Vector4DF(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
	}

	public struct Color
	{
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public Color(byte r, byte g, byte b, byte a = 255) { R = r; G = g; B = b; A = a; }

		public static Color White => new Color(255, 255, 255, 255);
	}

	public struct RectF
	{
		public float X;
		public float Y;
		public float Width;
		public float Height;

		public RectF(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
	}

	public struct RectI
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public RectI(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
	}

	/// <summary>
	/// Row-major 4x4 matrix acting on column vectors (Transform3D computes M * (x, y, z, 1) and divides by w).
	/// The Set* methods change this matrix in place and also return it.
	/// </summary>
	public unsafe struct Matrix44
	{
		fixed float values[16];

		float this[int r, int c]
		{
			get { return values[r * 4 + c]; }
			set { values[r * 4 + c] = value; }
		}

		void SetRow(int r, float a, float b, float c, float d)
		{
			this[r, 0] = a; this[r, 1] = b; this[r, 2] = c; this[r, 3] = d;
		}

		/// <summary>Right-handed perspective projection; view depth -zn maps to 0 and -zf to 1.</summary>
		public Matrix44 SetPerspectiveFovRH(float fovY, float aspect, float zn, float zf)
		{
			var ys = 1.0f / (float)Math.Tan(fovY / 2);
			SetRow(0, ys / aspect, 0, 0, 0);
			SetRow(1, 0, ys, 0, 0);
			SetRow(2, 0, 0, zf / (zn - zf), zn * zf / (zn - zf));
			SetRow(3, 0, 0, -1, 0);
			return this;
		}

		/// <summary>Right-handed view matrix: the eye looks along -Z toward the target.</summary>
		public Matrix44 SetLookAtRH(Vector3DF eye, Vector3DF at, Vector3DF up)
		{
			var z = eye - at; z.Normalize();
			var x = Vector3DF.Cross(up, z); x.Normalize();
			var y = Vector3DF.Cross(z, x);
			SetRow(0, x.X, x.Y, x.Z, -Vector3DF.Dot(x, eye));
			SetRow(1, y.X, y.Y, y.Z, -Vector3DF.Dot(y, eye));
			SetRow(2, z.X, z.Y, z.Z, -Vector3DF.Dot(z, eye));
			SetRow(3, 0, 0, 0, 1);
			return this;
		}

		/// <summary>Inverts in place (Gauss-Jordan with partial pivoting); a singular matrix is left unchanged.</summary>
		public Matrix44 SetInverted()
		{
			var a = new float[4, 8];
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
				a[r, 4 + r] = 1;
			}
			for (int c = 0; c < 4; c++)
			{
				int p = c;
				for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
				if (a[p, c] == 0) return this;
				for (int k = 0; k < 8; k++) { var t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
				var d = a[c, c];
				for (int k = 0; k < 8; k++) a[c, k] /= d;
				for (int r = 0; r < 4; r++)
				{
					if (r == c || a[r, c] == 0) continue;
					var f = a[r, c];
					for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
				}
			}
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++) this[r, c] = a[r, 4 + c];
			return this;
		}

		public Vector3DF Transform3D(Vector3DF v)
		{
			var x = this[0, 0] * v.X + this[0, 1] * v.Y + this[0, 2] * v.Z + this[0, 3];
			var y = this[1, 0] * v.X + this[1, 1] * v.Y + this[1, 2] * v.Z + this[1, 3];
			var z = this[2, 0] * v.X + this[2, 1] * v.Y + this[2, 2] * v.Z + this[2, 3];
			var w = this[3, 0] * v.X + this[3, 1] * v.Y + this[3, 2] * v.Z + this[3, 3];
			return new Vector3DF(x / w, y / w, z / w);
		}

		public static Matrix44 operator *(Matrix44 a, Matrix44 b)
		{
			var m = new Matrix44();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
				{
					float s = 0;
					for (int k = 0; k < 4; k++) s += a[r, k] * b[k, c];
					m[r, c] = s;
				}
			return m;
		}
	}

	public static class MathHelper
	{
		/// <summary>Note the engine's argument order: value, max, min.</summary>
		public static float Clamp(float v, float max, float min) => v > max ? max : (v < min ? min : v);
	}
}
