using System;
using System.Collections.Generic;
using System.Linq;

namespace RTS.swig {

	/// <summary>
	/// A group move (behind swig.Rank). Move lays the members out in rows across the direction of
	/// travel, lowest RankPriority in front (in 007 scouts and defenders have 0, workers 11), and
	/// the rank runs until every member has stopped.
	/// </summary>
	internal class CoreRank : CoreHandle {
		public readonly CoreWorld World;
		public readonly List<CoreObject> Members = new List<CoreObject>();
		public bool Running;

		public CoreRank(CoreWorld world) {
			World = world;
		}

		public void Add(CoreObject o) {
			lock(World) {
				if(o.Rank == this) {
					return;
				}
				if(o.Rank != null) {
					o.Rank.Remove(o);
				}
				o.Rank = this;
				Members.Add(o);
			}
		}

		public void Remove(CoreObject o) {
			lock(World) {
				if(Members.Remove(o)) {
					o.Rank = null;
					Running = Members.Count > 0 && Running;
				}
			}
		}

		public void Move(PointF pos) {
			lock(World) {
				if(Members.Count == 0) {
					Running = false;
					return;
				}
				float cx = Members.Average(m => m.Position.X), cy = Members.Average(m => m.Position.Y);
				float d = Geometry.Distance(cx, cy, pos.X, pos.Y);
				float fx = d > 0 ? (pos.X - cx) / d : 0, fy = d > 0 ? (pos.Y - cy) / d : 1;
				float spacing = Members.Max(m => m.Radius) * 2 + 4;
				int columns = (int)Math.Ceiling(Math.Sqrt(Members.Count));
				var ordered = Members.OrderBy(m => m.RankPriority)
					.ThenBy(m => Geometry.Distance(m.Position.X, m.Position.Y, pos.X, pos.Y)).ToList();
				for(int i = 0; i < ordered.Count; i++) {
					float side = (i % columns - (columns - 1) / 2f) * spacing, back = i / columns * spacing;
					ordered[i].Move(new PointF(pos.X - fy * side - fx * back, pos.Y + fx * side - fy * back));
				}
				Update();
			}
		}

		public void Update() {
			lock(World) {
				Running = Members.Any(m => m.State != eRTSObjectState.RTSOBJECT_STATE_FREE);
			}
		}

		/// <summary>
		/// The common speed of the rank: that of its slowest member.
		/// </summary>
		public float CalcSpeed() {
			lock(World) {
				return Members.Count == 0 ? 0 : Members.Min(m => m.Speed);
			}
		}
	}

}
