using System;

namespace RTS.swig {

	/// <summary>
	/// 2D shape tests of the core. Overlap is strict: shapes that only touch do not hit, so a
	/// building whose edge lies on a cell boundary does not block the next cell.
	/// </summary>
	internal static class Geometry {

		public static float Distance(float x1, float y1, float x2, float y2) {
			return (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
		}

		/// <summary>
		/// Distance from a point to the axis-aligned rectangle centred on (cx, cy); 0 inside.
		/// </summary>
		public static float PointRect(float x, float y, float cx, float cy, float w, float h) {
			float dx = Math.Max(Math.Abs(x - cx) - w / 2, 0), dy = Math.Max(Math.Abs(y - cy) - h / 2, 0);
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public static float PointSegment(float px, float py, float sx, float sy, float ex, float ey) {
			float dx = ex - sx, dy = ey - sy, len = dx * dx + dy * dy;
			float t = len > 0 ? Math.Max(0, Math.Min(1, ((px - sx) * dx + (py - sy) * dy) / len)) : 0;
			return Distance(px, py, sx + dx * t, sy + dy * t);
		}

		/// <summary>
		/// Whether the segment passes through the open interior of the axis-aligned rectangle.
		/// </summary>
		public static bool SegmentCrossesRect(float sx, float sy, float ex, float ey, float cx, float cy, float w, float h) {
			float t0 = 0, t1 = 1;
			return Clip(sx - cx, ex - sx, w / 2, ref t0, ref t1) && Clip(sy - cy, ey - sy, h / 2, ref t0, ref t1) && t0 < t1;
		}

		static bool Clip(float o, float d, float half, ref float t0, ref float t1) {
			if(d == 0) {
				return Math.Abs(o) < half;
			}
			float a = (-half - o) / d, b = (half - o) / d;
			t0 = Math.Max(t0, Math.Min(a, b));
			t1 = Math.Min(t1, Math.Max(a, b));
			return true;
		}

		/// <summary>
		/// Distance from a segment to an axis-aligned rectangle that it does not cross: the nearest
		/// pair is an end of the segment or a corner of the rectangle.
		/// </summary>
		public static float SegmentRect(float sx, float sy, float ex, float ey, float cx, float cy, float w, float h) {
			if(SegmentCrossesRect(sx, sy, ex, ey, cx, cy, w, h)) {
				return 0;
			}
			float d = Math.Min(PointRect(sx, sy, cx, cy, w, h), PointRect(ex, ey, cx, cy, w, h));
			for(int i = 0; i < 4; i++) {
				d = Math.Min(d, PointSegment(cx + (i % 2 == 0 ? -w : w) / 2, cy + (i < 2 ? -h : h) / 2, sx, sy, ex, ey));
			}
			return d;
		}

		/// <summary>
		/// Rectangle (centre, size, rotation in radians) against an axis-aligned rectangle, by
		/// separating axes.
		/// </summary>
		public static bool RectRect(float cx, float cy, float w, float h, float rot, float bx, float by, float bw, float bh) {
			float c = (float)Math.Cos(rot), s = (float)Math.Sin(rot), dx = bx - cx, dy = by - cy;
			float[] axes = { 1, 0, 0, 1, c, s, -s, c };
			for(int i = 0; i < axes.Length; i += 2) {
				float ax = axes[i], ay = axes[i + 1];
				float ra = w / 2 * Math.Abs(ax * c + ay * s) + h / 2 * Math.Abs(-ax * s + ay * c);
				float rb = bw / 2 * Math.Abs(ax) + bh / 2 * Math.Abs(ay);
				if(Math.Abs(ax * dx + ay * dy) >= ra + rb) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Distance from a point to a rotated rectangle, measured in the rectangle's own frame.
		/// </summary>
		public static float PointRotatedRect(float x, float y, float cx, float cy, float w, float h, float rot) {
			float c = (float)Math.Cos(rot), s = (float)Math.Sin(rot), dx = x - cx, dy = y - cy;
			return PointRect(dx * c + dy * s, -dx * s + dy * c, 0, 0, w, h);
		}
	}

	/// <summary>
	/// What every core object has: the handle CollisionModulePINVOKE gave it and a reference count.
	/// </summary>
	internal class CoreHandle {
		public IntPtr Handle;
		public int Ref = 1;
	}

}
