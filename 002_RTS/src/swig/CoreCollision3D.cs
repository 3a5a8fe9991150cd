using System;
using System.Collections.Generic;

namespace RTS.swig {

	/// <summary>
	/// A set of 3D boxes for mouse picking (behind swig.CollisionMap3D). Boxes are tested one by
	/// one, so Update has nothing to rebuild. The map is its own lock.
	/// </summary>
	internal class CoreCollisionMap3D : CoreHandle {
		public readonly List<CoreBox3D> Boxes = new List<CoreBox3D>();

		/// <summary>
		/// User data of the boxes the last ray hit.
		/// </summary>
		public readonly List<IntPtr> Hits = new List<IntPtr>();

		/// <summary>
		/// Collects every box the segment from-to passes through (slab test on t in [0, 1]) whose
		/// group and mask pair with the ray's.
		/// </summary>
		public void Ray(float fx, float fy, float fz, float tx, float ty, float tz, ushort group, ushort mask) {
			lock(this) {
				Hits.Clear();
				float[] from = { fx, fy, fz }, dir = { tx - fx, ty - fy, tz - fz };
				foreach(var b in Boxes) {
					if((group & b.Mask) == 0 || (b.Group & mask) == 0) {
						continue;
					}
					float[] centre = { b.Position.X, b.Position.Y, b.Position.Z }, size = { b.Size.X, b.Size.Y, b.Size.Z };
					float t0 = 0, t1 = 1;
					for(int i = 0; i < 3 && t0 <= t1; i++) {
						float lo = centre[i] - size[i] / 2, hi = centre[i] + size[i] / 2;
						if(dir[i] == 0) {
							if(from[i] < lo || from[i] > hi) {
								t1 = -1;
							}
							continue;
						}
						float a = (lo - from[i]) / dir[i], c = (hi - from[i]) / dir[i];
						t0 = Math.Max(t0, Math.Min(a, c));
						t1 = Math.Min(t1, Math.Max(a, c));
					}
					if(t0 <= t1) {
						Hits.Add(b.UserData);
					}
				}
			}
		}
	}

	/// <summary>
	/// An axis-aligned box: Position is its centre, Size its full extents.
	/// </summary>
	internal class CoreBox3D : CoreHandle {
		public readonly CoreCollisionMap3D Map;
		public Vector3DF Position, Size;
		public ushort Group, Mask;
		public IntPtr UserData;

		public CoreBox3D(CoreCollisionMap3D map, Vector3DF size, ushort group, ushort mask) {
			Map = map;
			Size = size;
			Group = group;
			Mask = mask;
		}
	}

}
