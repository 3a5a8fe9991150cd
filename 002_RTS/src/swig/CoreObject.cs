using System;
using System.Collections.Generic;

namespace RTS.swig {

	/// <summary>
	/// An object of the world behind swig.RTSObject: a movable circle or a fixed square. Only
	/// objects with a speed above 0 move or get pushed; fixed squares block the grid cells they
	/// cover for pathfinding.
	/// </summary>
	internal class CoreObject : CoreHandle {
		public readonly CoreWorld World;
		public int ID, ObjectType, RankPriority, PathfindingIndex, GridSize;
		public IntPtr UserData;
		public PointF Position, FrontDirection = new PointF(0, 1);
		public eRTSObjectState State;
		public float Speed, Radius, Size;
		public bool IsFixed, Hit;
		public uint CollisionGroup, CollisionMask, PathfindingMask;
		public CoreRank Rank;
		public readonly List<PointF> Path = new List<PointF>();

		int pathIndex, progressIndex, ticksWithoutProgress;
		float bestDistance, stopRange;
		static readonly float[] detourAngles = { 30, -30, 60, -60, 90, -90 };

		public CoreObject(CoreWorld world) {
			World = world;
		}

		PointF Goal {
			get { return Path[Path.Count - 1]; }
		}

		public void ChangeToMovable(float radius) {
			lock(World) {
				if(IsFixed) {
					World.InvalidateFootprints();
				}
				IsFixed = false;
				Radius = radius;
				// GetGridSize is a width in world units: Utls.cs passes it as the width and height of
				// a building next to world positions, so a sword's range of 16 reaches a wall.
				GridSize = (int)Math.Ceiling(radius * 2);
			}
		}

		public void ChangeToFixed(float size) {
			lock(World) {
				IsFixed = true;
				Size = size;
				GridSize = (int)size;
				World.InvalidateFootprints();
			}
		}

		public void SetPathfindingMask(uint mask) {
			lock(World) {
				if(IsFixed && mask != PathfindingMask) {
					World.InvalidateFootprints();
				}
				PathfindingMask = mask;
			}
		}

		/// <summary>
		/// Teleports the object. The game writes back positions it has just read, so state, path and
		/// rank are kept.
		/// </summary>
		public void SetPosition(PointF p) {
			lock(World) {
				if(IsFixed && (p.X != Position.X || p.Y != Position.Y)) {
					World.InvalidateFootprints();
				}
				Position = p;
			}
		}

		/// <summary>
		/// Whether the circle at p overlaps a blocked cell, leaves the map, or overlaps a circle that
		/// counts (and shares a collision group).
		/// </summary>
		bool IsBlocked(PointF p, Func<CoreObject, bool> counts) {
			if(World.IsCircleOnBlockedCell(p, Radius, PathfindingMask)) {
				return true;
			}
			foreach(var o in World.Objects) {
				if(o != this && !o.IsFixed && o.Hit && Hit && counts(o)
					&& (CollisionGroup & o.CollisionMask) != 0 && (o.CollisionGroup & CollisionMask) != 0
					&& Geometry.Distance(p.X, p.Y, o.Position.X, o.Position.Y) < Radius + o.Radius) {
					return true;
				}
			}
			return false;
		}

		static bool Any(CoreObject o) {
			return true;
		}

		static bool Standing(CoreObject o) {
			return o.Speed <= 0 || o.State == eRTSObjectState.RTSOBJECT_STATE_FREE;
		}

		static bool Unmovable(CoreObject o) {
			return o.Speed <= 0;
		}

		/// <summary>
		/// The free position nearest to from (rings of 4 units), the one nearest to prefer among
		/// equals; from itself if none is found within 64 rings.
		/// </summary>
		PointF FindFree(PointF from, PointF prefer, Func<PointF, bool> blocked) {
			const float step = 4;
			for(int ring = 1; ring <= 64; ring++) {
				float rho = ring * step, best = float.MaxValue;
				int n = Math.Max(8, 4 * (int)Math.Ceiling(2 * Math.PI * rho / step / 4));
				PointF found = from;
				for(int i = 0; i < n; i++) {
					double a = 2 * Math.PI * i / n;
					var p = new PointF(from.X + rho * (float)Math.Cos(a), from.Y + rho * (float)Math.Sin(a));
					float d = Geometry.Distance(p.X, p.Y, prefer.X, prefer.Y);
					if(d < best && !blocked(p)) {
						best = d;
						found = p;
					}
				}
				if(best < float.MaxValue) {
					return found;
				}
			}
			return from;
		}

		public void Update() {
			lock(World) {
				if(IsFixed || Speed <= 0) {
					return;
				}
				if(State == eRTSObjectState.RTSOBJECT_STATE_FREE) {
					// Placement: a new object (a unit made at a building's centre) or one another has
					// walked into is pushed to the nearest free position.
					if(IsBlocked(Position, Any)) {
						Position = FindFree(Position, Position, p => IsBlocked(p, Any));
					}
					return;
				}
				Step();
			}
		}

		/// <summary>
		/// Advances by Speed along the path. A blocked step turns aside by up to 90 degrees (Detour).
		/// Movement ends Free: on arrival, when blocked within two radii of the goal, or after 40
		/// ticks with no progress along the path.
		/// </summary>
		void Step() {
			float budget = Speed;
			bool blocked = false;
			while(budget > 0 && pathIndex < Path.Count) {
				var t = Path[pathIndex];
				float d = Geometry.Distance(Position.X, Position.Y, t.X, t.Y);
				if(d < 0.001f) {
					pathIndex++;
					continue;
				}
				if(d <= budget && !IsBlocked(t, Standing)) {
					Turn(t);
					Position = t;
					budget -= d;
					pathIndex++;
					State = eRTSObjectState.RTSOBJECT_STATE_MOVE;
					continue;
				}
				blocked = !TryStep((t.X - Position.X) / d, (t.Y - Position.Y) / d, Math.Min(budget, d));
				break;
			}
			if(pathIndex >= Path.Count) {
				Stop();
				return;
			}
			float toGoal = Geometry.Distance(Position.X, Position.Y, Goal.X, Goal.Y);
			float toNext = Geometry.Distance(Position.X, Position.Y, Path[pathIndex].X, Path[pathIndex].Y);
			if(pathIndex != progressIndex || toNext < bestDistance - 0.5f) {
				progressIndex = pathIndex;
				bestDistance = toNext;
				ticksWithoutProgress = 0;
			}
			if(toGoal <= stopRange || (blocked && toGoal <= Radius * 2 + Speed) || ++ticksWithoutProgress > 40) {
				Stop();
			}
		}

		bool TryStep(float dx, float dy, float length) {
			for(int i = -1; i < detourAngles.Length; i++) {
				double a = i < 0 ? 0 : detourAngles[i] * Math.PI / 180;
				float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
				var p = new PointF(Position.X + (dx * c - dy * s) * length, Position.Y + (dx * s + dy * c) * length);
				if(!IsBlocked(p, Standing)) {
					Turn(p);
					Position = p;
					State = i < 0 ? eRTSObjectState.RTSOBJECT_STATE_MOVE : eRTSObjectState.RTSOBJECT_STATE_MOVE_DETOUR;
					return true;
				}
			}
			return false;
		}

		void Turn(PointF to) {
			float d = Geometry.Distance(Position.X, Position.Y, to.X, to.Y);
			if(d > 0) {
				FrontDirection = new PointF((to.X - Position.X) / d, (to.Y - Position.Y) / d);
			}
		}

		void Stop() {
			Path.Clear();
			pathIndex = 0;
			stopRange = 0;
			State = eRTSObjectState.RTSOBJECT_STATE_FREE;
		}

		/// <summary>
		/// Plans a path to p and is in Move at once. A goal inside a building or resource becomes the
		/// nearest free point on the mover's side, so the mover stops beside it. An object with no
		/// speed (a building given a rally point) stays where it is.
		/// </summary>
		public void Move(PointF p, float range = 0) {
			lock(World) {
				Stop();
				if(IsFixed || Speed <= 0) {
					return;
				}
				p.X = Math.Max(Radius, Math.Min(World.W * World.GridSize - Radius, p.X));
				p.Y = Math.Max(Radius, Math.Min(World.H * World.GridSize - Radius, p.Y));
				if(IsBlocked(p, Unmovable)) {
					p = FindFree(p, Position, q => IsBlocked(q, Unmovable));
				}
				if(Geometry.Distance(p.X, p.Y, Position.X, Position.Y) <= Math.Max(range, 0.001f)) {
					return;
				}
				Path.AddRange(Pathfinder.FindPath(World, Position, p, Radius, PathfindingMask));
				stopRange = range;
				progressIndex = -1;
				State = eRTSObjectState.RTSOBJECT_STATE_MOVE;
			}
		}

		public void Free() {
			lock(World) {
				Stop();
			}
		}

		// Shape tests of the world's hit queries: a circle, or a square of side Size.

		public bool HitsPoint(float x, float y) {
			return IsFixed ? Math.Abs(x - Position.X) < Size / 2 && Math.Abs(y - Position.Y) < Size / 2
				: Geometry.Distance(x, y, Position.X, Position.Y) < Radius;
		}

		public bool HitsCircle(float x, float y, float r) {
			return IsFixed ? Geometry.PointRect(x, y, Position.X, Position.Y, Size, Size) < r
				: Geometry.Distance(x, y, Position.X, Position.Y) < Radius + r;
		}

		public bool HitsSegment(float sx, float sy, float ex, float ey, float r) {
			return IsFixed ? Geometry.SegmentRect(sx, sy, ex, ey, Position.X, Position.Y, Size, Size) < r
					|| Geometry.SegmentCrossesRect(sx, sy, ex, ey, Position.X, Position.Y, Size, Size)
				: Geometry.PointSegment(Position.X, Position.Y, sx, sy, ex, ey) < Radius + r;
		}

		public bool HitsRectangle(float x, float y, float w, float h, float rotation) {
			return IsFixed ? Geometry.RectRect(x, y, w, h, rotation, Position.X, Position.Y, Size, Size)
				: Geometry.PointRotatedRect(Position.X, Position.Y, x, y, w, h, rotation) < Radius;
		}

		public int Release() {
			lock(World) {
				if(--Ref == 0) {
					if(Rank != null) {
						Rank.Remove(this);
					}
					World.Objects.Remove(this);
					if(IsFixed) {
						World.InvalidateFootprints();
					}
				}
				return Ref;
			}
		}
	}

}
