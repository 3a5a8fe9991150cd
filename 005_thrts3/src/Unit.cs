/*
 * Drives one unit of the game: the unit wraps an RTSObject that does the actual movement,
 * collision and pathfinding, mirrors its position and facing, keeps the unit's view circle on the
 * map, and holds a queue of orders. Each Update first refreshes the RTSObject, derives the motion
 * state and weapon ranges, moves the view circle, and only then runs the ActionManager. The
 * ActionManager is a state machine over five reusable actions (free, move, attack, gather, build).
 * It takes the next queued order whenever OrderEnagaging is null, and switches actions on the Type
 * that the current action's Update returns. Orders enter through AddOrder and leave through
 * HasNextOrder, ClearOrderQueue, ChangeNextOrder and StopOrderActually, which keep each order's
 * unit registration in step with the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3
{
	/// <summary>
	/// ユニットを表現するクラス。
	/// </summary>
	public class Unit : WorkObject
	{
		/// <summary>
		/// Source of HP, radius, speed, sight, defenses, bullet names and tags; GetObjectParameter
		/// and Type read from it.
		/// </summary>
		public UnitParameter Parameter;

		internal float direction;
		internal Vector2DF positionOnScreen;
		/// <summary>
		/// Set by SetSpeed together with the RTSObject speed, and passed as the speed argument to
		/// every ActionCollision.FindEnemy call here.
		/// </summary>
		public float speed;
		internal Vector2DF Velocity;

		/// <summary>
		/// Built by LoadParameters with one entry per name in Parameter.Bullets, in the same order;
		/// that order decides which bullet GetModifiedBulletParameter picks first.
		/// </summary>
		private ModifiedBulletParameter[] modifiedBulletParameters;
		/// <summary>
		/// The bullet the attack action chose on its latest update; GetModifiedBulletParameter
		/// returns it unchanged when called with choose false, so a swing keeps its bullet.
		/// </summary>
		internal BulletParameter nowBullet;
		/// <summary>
		/// 鉱山から採掘に戻っていないかどうか
		/// </summary>
		public int free;
		/// <summary>
		/// 陽動行動中かどうか
		/// </summary>
		public int Escaping;
		internal WorkObject Geto;

		internal Vector2DF MaptipPos { get; private set; }

		/// <summary>
		/// Pending orders. Every order queued here is registered with AddUnit(this), and every path
		/// that drops one from the queue without engaging it calls RemoveUnit(this).
		/// </summary>
		private Queue<UnitOrder> orders = new Queue<UnitOrder>();
		/// <summary>
		/// The order being carried out. While it is null, ActionManager.Update pulls the next order
		/// from the queue.
		/// </summary>
		internal UnitOrder OrderEnagaging { get; set; }

		public bool IsForbiddenSpelling;
		public bool IsForbiddenAttacking;
		/// <summary>
		/// ホールドポジション状態かどうか
		/// </summary>
		public bool IsHoldPosition { get; private set; }


		public bool IsControl = true;

		/// <summary>
		/// 発動中のスペル
		/// </summary>
		public Spell NowSpell;

		internal ActionManager ActionManager_ { get; private set; }

		/// <summary>
		/// The last three positions, oldest first; the facing is taken over this two-update span,
		/// so a one-update jitter does not swing it.
		/// </summary>
		private Vector3DF[] positionLog = new Vector3DF[3];


		private MoveInfo moveinfo = new MoveInfo();

		public class MoveInfo
		{
			int move = 0;
			Vector3DF position = new Vector3DF();
			float min = 0;
			float max = 0;
			int Status = -1; //停止用
		}

		// 移動時の情報
		public class UnitRank
		{
			/// <summary>
			/// Zero until the first unit of the order starts moving; that unit stores the
			/// destination in pos and sets it to 1, so later units join the same rank.
			/// </summary>
			public int step;
			public RTS.PointF pos;
			public RTS.Rank rank;
			public UnitManager um;
		}

		/// <summary>
		/// 戻り攻撃時の情報
		/// </summary>
		public class ReturnPositionInformation
		{
			/// <summary>
			/// Anchor for an attack; the attack gives up once the unit is more than 128 from it.
			/// </summary>
			public Vector2DF OriginalPosition;
		}

		/// <summary>
		/// 攻撃移動時の情報
		/// </summary>
		public class AttackMoveInformation
		{
			// 移動していた位置
			public Vector2DF OriginalPosition;
			/// <summary>
			/// Used as the destination when Target is null, so the move can resume after an attack.
			/// </summary>
			public Vector2DF TargetPosition;
			public Object Target;
			public float MinRadius;
			public float MaxRadius;
		}

		internal float Radius
		{
			// Forwards to the RTSObject, so the radius used for collision and for range padding is
			// always the RTS one.
			get { return RTSObject.GetRadius(); }
			set { this.RTSObject.SetRadius(value); }
		}

		public enum UnitActualAction
		{
			Free,
			/// <summary>
			/// Stop is an alias of Free, so both compare equal.
			/// </summary>
			Stop = Free,
			Move,
			Attack,
			Privilege,

		}

		/// <summary>
		/// 陽動開始
		/// </summary>
		public bool IsEscaping { get; private set; }

		/// <summary>
		/// 視野距離
		/// </summary>
		public float Sight
		{
			get { return sight; }
			private set
			{
				// Only marks the change; the map view is replaced at the next Update.
				if (sight != value)
				{
					isViewingChanged = true;
					sight = value;
					nextViewing.Radius = value;
				}
			}
		}

		internal Unit(World world, Vector3DF position, int id, UnitParameter param, Faction fac)
			: base(world, position, id)
		{
			Parameter = param;
			faction = fac;
			maxHP = (int)param.HP;

			ChangeToMovableObject(param.Radius);
			RTSObject.SetCollisionGroup(1u);
			// 種類と陣営のビットで攻撃対象の検索(ActionCollision, Utls)に当たる
			RTSObject.SetCollisionMask(1u | Define.UnitMask);
			// The object type combines the unit bit with the team bits, which the enemy search
			// matches against.
			RTSObject.SetObjectType((int)(Define.UnitMask | fac.TeamFriend));
			RTSObject.SetPathfindingIndex(0);
			RTSObject.SetPathfindingMask(1);
			RTSObject.SetRadius(param.Radius);
			RTSObject.SetHit(true);
			RTSObject.SetRankPriority(param.RankPriority);
			RTSObject.SetSpeed(param.Speed);

			// One RTS update is run before Position is read, so the unit starts where the RTS
			// layer placed it; the RTS 2D Y becomes the 3D Z, and the height is 0.
			RTSObject.Update();
			{
				var p = RTSObject.GetPosition();
				Position = new Vector3DF(p.X, 0.0f, p.Y);
			}

			HP = maxHP;
			Velocity.X = 0;
			Velocity.Y = 0;

			UserValues = new Dictionary<string, object>();
			// Both arrays hold one entry per faction, indexed like world.Factions.
			Warnedtime = new int[world.Factions.Length];
			DamageStore = new int[world.Factions.Length];
			for (int i = 0; i < Warnedtime.Length; i++)
			{
				Warnedtime[i] = 0;
			}
			for (int i = 0; i < DamageStore.Length; i++)
			{
				DamageStore[i] = 0;
			}

			IsEscaping = false;

			ActionManager_ = new ActionManager(this);

			// Set through the property, which also puts the radius into nextViewing before the
			// view is built below.
			Sight = param.Sight;
			LoadParameters();

			// Every entry starts at the spawn argument, so the facing does not change until the
			// unit actually moves.
			for (int i = 0; i < positionLog.Length; i++)
			{
				positionLog[i] = position;
			}

			currentViewing.Center.X = Position.X;
			currentViewing.Center.Y = Position.Z;
			currentViewing.Radius = Sight;
			// One bit per player, e.g. PlayerID 2 gives the mask 4.
			currentViewing.Players = 1 << fac.PlayerID;
			nextViewing = currentViewing;

			World.RTSWorld.Map.AddView(ref currentViewing);
			// AddView has already registered this view, so the flag raised by the Sight setter is
			// dropped.
			isViewingChanged = false;
		}

		internal override ObjectParameter GetObjectParameter()
		{
			return Parameter;
		}

		/// <summary>
		/// 弾の火力補正(Bonus)を受ける特徴(パラメータのTag)。
		/// </summary>
		internal override List<string> Type()
		{
			// Returns a new list on each call.
			return Parameter.Tag.ToList();
		}

		/// <summary>
		/// 防御と、陣営の弾のパラメータ(技術などで変わる)の写しをパラメータから取る。
		/// </summary>
		internal void LoadParameters()
		{
			DEF = Parameter.DEF;
			BDEF = Parameter.BDEF;
			SDEF = Parameter.SDEF;
			// The first unit of a faction to use a bullet name creates that faction's copy; later
			// units share it, so a change to that copy reaches all of them.
			foreach (var b in Parameter.Bullets) if (!faction.BulletParameters.ContainsKey(b)) faction.BulletParameters.Add(b, Script.Cache.GetCache<BulletParameter>(b).Create());
			modifiedBulletParameters = Parameter.Bullets.Select(b => new ModifiedBulletParameter(b, faction.BulletParameters[b])).ToArray();
		}

		/// <summary>
		/// The order matters: the RTS step runs first, the motion state is judged against the old
		/// Position, Position is overwritten afterwards, and actions run last on the new position.
		/// </summary>
		internal override void Update()
		{
			RTSObject.Update();

			{
				var p = RTSObject.GetPosition();
				// Position still holds the value from the previous update here, so any RTS
				// displacement counts as moving.
				if (Position.X != p.X || Position.Z != p.Y)
				{
					MotionState = MotionState.Move;
				}
				else
				{
					MotionState = MotionState.Idle;
				}
			}

			// Gathering and building override Move/Idle, but only while in working range.
			if (ActionManager_.ActionNow is UnitActionGetResource)
			{
				var act = ActionManager_.ActionNow as UnitActionGetResource;
				if (act.getting)
				{
					if (act.Type == 0) MotionState = MotionState.GetResource0;
					if (act.Type == 1) MotionState = MotionState.GetResource1;
					if (act.Type == 2) MotionState = MotionState.GetResource2;
				}
			}
			if (ActionManager_.ActionNow is UnitActionBuild && (ActionManager_.ActionNow as UnitActionBuild).building)
			{
				MotionState = MotionState.Build;
			}

			UpdateUnitRange();

			{
				var p = RTSObject.GetPosition();
				Position = new Vector3DF(p.X, 0.0f, p.Y);
			}

			// Shift the log one place and compare the oldest entry with the newest. For example, a
			// move of 5 along X with no Z change gives atan2(5, 0) → about 90 degrees.
			for (int i = 0; i < positionLog.Length - 1; i++)
			{
				positionLog[i] = positionLog[i + 1];
			}
			positionLog[positionLog.Length - 1] = Position;
			var dif_x = positionLog[positionLog.Length - 1].X - positionLog[0].X;
			var dif_y = positionLog[positionLog.Length - 1].Z - positionLog[0].Z;
			if (dif_x != 0.0f || dif_y != 0.0f)
			{
				FrontAngle = (float)Math.Atan2(dif_x, dif_y) / (float)3.1415 * 180.0f;

				nextViewing.Center.X = Position.X;
				nextViewing.Center.Y = Position.Z;
				isViewingChanged = true;

			}

			// The view is swapped on the map at most once per update, covering both sight and
			// position changes.
			if (isViewingChanged)
			{
				World.RTSWorld.Map.ChangeView(ref nextViewing, ref currentViewing);
				currentViewing = nextViewing;
				isViewingChanged = false;
			}

			ActionManager_.Update();

			// Counts updates since the last shot; the attack action resets it when it fires and
			// when it rearms.
			attackTime++;
		}

		internal override bool IsShown(int factionIndex)
		{
			var pos = Position;
			// Cell index by truncating X and Z over the grid size.
			var tippos = new Vector2DI((int)(pos.X / Define.GridSize), (int)(pos.Z / Define.GridSize));
			return World.Map.IsShownArea(World.Factions[factionIndex], tippos);
		}

		internal override bool IsSearched(int factionIndex)
		{
			var pos = Position;
			var tippos = new Vector2DI((int)(pos.X / Define.GridSize), (int)(pos.Z / Define.GridSize));
			return World.Map.IsSearchedArea(World.Factions[factionIndex], tippos);
		}

		/// <summary>
		/// Strict circle overlap on the X/Z plane. For example, radii 8 and 4 at distance 12 give
		/// 144 &lt; 144, which is false, so no hit.
		/// </summary>
		public override bool IsHit(float posX, float posY, float radius)
		{
			var deltaX = Position.X - posX;
			var deltaY = Position.Z - posY;
			// The null check runs before Radius is read, because Radius goes through RTSObject.
			return (RTSObject != null && deltaX * deltaX + deltaY * deltaY < (Radius + radius) * (Radius + radius));
		}

		internal override void Terminate()
		{
			// 視野を地図から外す
			if (!ReferenceEquals(RTSObject, null))
			{
				// Swapping in a default view removes this unit's view from the map before the base
				// teardown.
				var none = new RTS.ViewRangeParameter();
				World.RTSWorld.Map.ChangeView(ref none, ref currentViewing);
			}
			base.Terminate();
		}

		bool isViewingChanged = false;

		RTS.ViewRangeParameter currentViewing;
		RTS.ViewRangeParameter nextViewing;

		/// <summary>
		/// Leaves the ranges untouched when the unit has no bullets. Building ranges come from the
		/// last building bullet in the array. Unit min and max are the largest values over all
		/// other bullets, taken independently; e.g. bullets (0–50) and (20–80) give min 20 and max
		/// 80.
		/// </summary>
		public void UpdateUnitRange()
		{
			if (modifiedBulletParameters != null && modifiedBulletParameters.Length > 0)
			{
				attackUnitmaxRange = 0;
				attackBuildingmaxRange = 0;
				attackUnitminRange = 0;
				attackBuildingminRange = 0;
				// 建物と攻撃対象が違うかもしれないので選定しなおし。
				foreach (var item in modifiedBulletParameters)
				{
					if (item.AttackType == BulletAttackType.BuildAttack)
					{
						attackBuildingminRange = item.MinRange;
						attackBuildingmaxRange = item.MaxRange;
					}

					if (item.AttackType != BulletAttackType.BuildAttack)
					{
						attackUnitminRange = (attackUnitminRange <= item.MinRange) ? item.MinRange : attackUnitminRange;
						attackUnitmaxRange = (attackUnitmaxRange < item.MaxRange) ? item.MaxRange : attackUnitmaxRange;
					}
				}
			}
		}

		public BulletParameter GetModifiedBulletParameter(string kindName)
		{
			// Returns null when no bullet has that kind name.
			return modifiedBulletParameters.FirstOrDefault(a => a.bulletKindName == kindName);
		}


		/// <summary>
		/// 発射する弾の情報を検索して渡す。
		/// 相手が建物か単位かでかわるだろう
		/// </summary>
		public BulletParameter GetModifiedBulletParameter(WorkObject target = null, float distance = -1, bool choose = true)
		{
			// 同じ相手を攻撃
			if (!choose && target != null)
			{
				return nowBullet;
			}
			// デフォルトの相手
			if (target != null && (float)distance == -1)
			{
				distance = Utls.GetDistance(this, target);
			}

			if (modifiedBulletParameters != null && modifiedBulletParameters.Length > 0)
			{
				if (target != null && target is Building)
				{
					foreach (var item in modifiedBulletParameters)
					{
						if (item.AttackType == BulletAttackType.BuildAttack)
						{
							return item;
						}
					}
				}
				if (target != null)
				{
					foreach (var item in modifiedBulletParameters)
					{
						// The first non-building bullet whose [MinRange, MaxRange] contains the
						// distance is chosen, so the array order sets weapon priority; a building
						// with no building bullet for it is shot the same way. If none fits, null
						// is returned (the attack state then closes in with the first bullet).
						if (item.AttackType != BulletAttackType.BuildAttack && (distance >= item.MinRange && distance <= item.MaxRange))
						{
							return item;
						}
					}
				}
				else
				{
					// 相手がまだいなければ、建物用でない最初の弾
					return modifiedBulletParameters.FirstOrDefault(a => a.AttackType != BulletAttackType.BuildAttack);
				}

				return null;
			}

			return null;
		}


		#region 命令に関する

		/// <summary>
		/// Returns false only when a privilege-mode order is engaged and the new order is not
		/// appended. Appended patrols merge into the previous patrol. Any other non-appended order
		/// replaces everything through ClearOrder.
		/// </summary>
		internal bool AddOrder(UnitOrder order, bool isAppend)
		{
			if (OrderEnagaging is UnitOrderPrivilegeMode)
			{
				// In privilege mode, new orders can only queue behind it.
				if (isAppend)
				{
					orders.Enqueue(order);
					order.AddUnit(this);
					return true;
				}
				else
				{
					return false;
				}
			}

			if (order is UnitOrderPatrol)
			{
				if (isAppend)
				{
					UnitOrderPatrol lastPtrol = null;

					// A patrol is merged into the last queued order, or, when the queue is empty,
					// into the engaged order, if that one is a patrol.
					if (orders.Count > 0)
					{
						var op = orders.Last() as UnitOrderPatrol;
						if (op != null)
						{
							lastPtrol = op;
						}
					}
					else
					{
						var ue = OrderEnagaging as UnitOrderPatrol;
						if (ue != null)
						{
							lastPtrol = ue;
						}
					}
					var op2 = order as UnitOrderPatrol;
					if (lastPtrol != null)
					{
						// Only the new patrol's second point is added to the existing route; the
						// new order is then not kept for this unit.
						lastPtrol.Targets.Add(op2.Targets[1]);
						op2.RemoveUnit(this);

					}
					else
					{
						orders.Enqueue(order);
						order.AddUnit(this);
					}
					return true;
				}
			}

			// A non-appended patrol reaches this point too, and replaces the queue like any other
			// order.
			if (!isAppend)
			{
				ClearOrder();
			}

			orders.Enqueue(order);
			order.AddUnit(this);

			return true;
		}

		/// <summary>
		/// Unlike ActionManager.HasNextOrder, this drops head orders until it finds one that passes
		/// both IsValid and IsValidFor, so it can shorten the queue.
		/// </summary>
		public bool HasNextOrder()
		{
			if (!orders.Any())
				return false;

			do
			{
				var o = orders.Peek();

				if (o.IsValid() && o.IsValidFor(this))
					return true;

				o.RemoveUnit(this);
				orders.Dequeue();
			} while (orders.Any());

			return false;
		}

		public void ClearOrderQueue()
		{
			foreach (var item in orders)
			{
				item.RemoveUnit(this);
			}
			orders.Clear();
		}

		/// <summary>
		/// Empties the queue, leaves any rank, then releases the engaged order; the running action
		/// sees the null order on its next update.
		/// </summary>
		public void ClearOrder()
		{
			ClearOrderQueue();
			this.RTSObject.ResignFromRank();
			StopOrder();
		}

		public void StopOrder()
		{
			ActionManager_.StopOrderActually();
		}

		/// <summary>
		/// 実際の行動を取得する。
		/// </summary>
		public UnitActualAction ActualAction
		{
			get { return ActionManager_.ActualAction; }
		}

		/// <summary>
		/// 指定した位置の方を向く。
		/// </summary>
		public void ChangeDirection(Vector3DF target)
		{
			// The same angle as the one taken from movement: degrees from the Z axis toward X.
			FrontAngle = (float)(Math.Atan2(target.X - Position.X, target.Z - Position.Z) / Math.PI * 180.0);
		}

		/// <summary>
		/// 移動の速さを変える。
		/// </summary>
		public void SetSpeed(float speed)
		{
			this.speed = speed;
			RTSObject.SetSpeed(speed);
		}

		#endregion

		#region 行動モデル

		/// <summary>
		/// ユニットの行動を管理するクラス。
		/// </summary>
		internal class ActionManager
		{
			Unit u;

			UnitActionFree actFree;
			UnitActionMove actMove;
			UnitActionAttack actAttack;
			UnitActionGetResource actGetResource;
			UnitActionBuild actBuild;
			UnitAction actNow;
			public UnitActualAction ActualAction { get; private set; }

			internal UnitAction ActionNow
			{
				get { return actNow; }
			}

			/// <summary>
			/// Counts updates spent in the free action; reset by every action change.
			/// </summary>
			internal int FreeTime;

			internal bool DoFindEnemyInstantly;

			/// <summary>
			/// Raised by ChangeNextAction so that Update runs another pass in the same tick.
			/// Starting at 0, one transition gives 1 and a second pass; a further transition gives
			/// 2, which is clamped to 1, and the loop then ends. So there are at most two passes
			/// per update.
			/// </summary>
			internal int retry;


			public ActionManager(Unit unit)
			{
				this.u = unit;
				actFree = new UnitActionFree(u, this);
				actMove = new UnitActionMove(u, this);
				actAttack = new UnitActionAttack(u, this);
				actGetResource = new UnitActionGetResource(u, this);
				actBuild = new UnitActionBuild(u, this);

				ActualAction = UnitActualAction.Free;
				ChangeAction(actFree, null, null);
			}

			/// <summary>
			/// ユニットがなにもしていないかどうか。
			/// </summary>
			public bool IsFree()
			{
				return actNow == actFree;
			}

			public bool Cover(Unit target, bool helpOther = false)
			{
				return true;
			}

			/// <summary>
			/// 更新処理を行う。
			/// </summary>
			public void Update()
			{
				bool newOrder = false;
				ClearInvalidOrder();


				bool isEnable = true;
				if (actNow == actAttack)
				{
					// Attack swings lock order changes; the check is taken only once per update.
					isEnable = actAttack.CanChangeNextAction();
				}

				for (int i = 0; i <= retry; i++)
				{
					// Idle状態で命令を持っていれば次の状態に遷移する。
					// 具体的に言うとフリー状態である。
					if (u.OrderEnagaging == null)
					{
						// 各種類に応じたアクションに遷移する。
						if (isEnable && ChangeNextOrder())
						{
							// newOrder tells the action that the order started this tick, so the
							// move does not finish before the RTS layer begins moving.
							newOrder = true;

							var orderMove = u.OrderEnagaging as UnitOrderMove;
							var orderAttack = u.OrderEnagaging as UnitOrderAttack;
							var orderGetResource = u.OrderEnagaging as UnitOrderGetResource;

							// Order types other than these four become engaged without changing
							// the current action.
							if (orderMove != null)
							{
								ChangeAction(actMove, null, u.OrderEnagaging);
							}
							else if (orderAttack != null)
							{
								ChangeAction(actAttack, null, u.OrderEnagaging);
								// The target is set after ChangeAction because Initialize clears
								// it.
								actAttack.Target = (WorkObject)orderAttack.Target;
							}
							else if (orderGetResource != null)
							{
								ChangeAction(actGetResource, null, u.OrderEnagaging);
								actGetResource.Target = orderGetResource.Target;
							}
							else if (u.OrderEnagaging is UnitOrderBuild)
							{
								ChangeAction(actBuild, null, u.OrderEnagaging);
							}

						}
					}

					Type next;

					object nextValue;
					if (!actNow.IsFinalized)
					{
						// 自身の更新処理
						actNow.Update(newOrder, out next, out nextValue);
					}
					else
					{
						// A finalized action falls back to free.
						next = typeof(UnitActionFree);
						nextValue = null;
					}

					if (next != null)
					{
						// アクションの遷移が発生した。
						if (next == typeof(UnitActionFree))
						{
							ChangeAction(actFree, nextValue, null);
						}
						else if (next == typeof(UnitActionAttack))
						{
							// Attack is entered with a null Order even while OrderEnagaging is
							// still set.
							ChangeAction(actAttack, nextValue, null);
						}
						else if (next == typeof(UnitActionMove))
						{
							// 攻撃移動の命令に戻り、その目標へ移動しなおす
							ChangeAction(actMove, nextValue, u.OrderEnagaging);
							newOrder = true;
						}
					}

					if (retry > 1)
					{
						retry = 1;
					}
				}

				retry = 0;
			}

			/// <summary>
			/// 不正な命令をクリアする。
			/// </summary>
			public void ClearInvalidOrder()
			{
				// Stops at the first order that is valid for this unit; only IsValidFor is
				// checked.
				var next = u.orders.FirstOrDefault();
				while (next != null && !next.IsValidFor(u))
				{
					next.RemoveUnit(u);
					u.orders.Dequeue();
					next = u.orders.FirstOrDefault();
				}
			}

			public bool HasNextOrder()
			{
				return (u.orders.Count > 0);
			}

			/// <summary>
			/// ユニットの持っている行動プロセスから命令を取り出す。
			/// </summary>
			public bool ChangeNextOrder()
			{
				ClearInvalidOrder();

				if (u.orders.Count() > 0)
				{
					var order = u.orders.Dequeue();
					u.OrderEnagaging = order;
					u.IsHoldPosition = false;
					u.OrderEnagaging.AddEngagingUnit(u);
					return true;
				}

				return false;
			}

			/// <summary>
			/// Order is assigned before Initialize because the move, gather and build actions read
			/// it there; build casts it, so it must be a build order.
			/// </summary>
			void ChangeAction(UnitAction act, object nextValue, UnitOrder order)
			{
				FreeTime = 0;

				actNow = act;
				actNow.Order = order;
				actNow.IsFinalized = false;
				actNow.Initialize(nextValue);
			}

			/// <summary>
			/// Does nothing when no order is engaged, and never changes the current action.
			/// </summary>
			public void StopOrderActually()
			{
				if (u.OrderEnagaging != null)
				{
					u.OrderEnagaging.RemoveEnagingUnit(u);
					u.OrderEnagaging.RemoveUnit(u);
					u.OrderEnagaging = null;
				}
			}

			public void ChangeActualAction(UnitActualAction action)
			{
				if (ActualAction != action)
				{
					ActualAction = action;
				}
			}

			/// <summary>
			/// True only when the order's rank, if any, is not running and the RTS object is not
			/// Moving; with a null order, only the RTS state counts.
			/// </summary>
			public bool Endmove(UnitOrderMove order)
			{
				// 移動中は中断不可
				if (order != null && order.unitrank.rank != null && order.unitrank.rank.IsRunning())
				{
					return false;
				}

				// 移動中かどうかの判定
				if (u.RTSObject.GetState() == RTS.ObjectState.Moving)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// ユニットの動作単位となるクラスの、基底クラス。
		/// </summary>
		internal class UnitAction
		{
			/// <summary>
			/// Searches happen when time % 8 == 0, so on the 8th, 16th… update of an action.
			/// </summary>
			protected const int timeFindEnemy = 8; // 敵を探す間隔
			protected const int FindRangePlus = 32; // 敵を探す距離

			protected Unit u;
			protected ActionManager actionManager;
			internal UnitOrder Order;

			internal bool IsFinalized;

			internal int time;

			public UnitAction(Unit unit, ActionManager actionManager)
			{
				this.u = unit;
				this.actionManager = actionManager;
			}

			/// <summary>
			/// このアクションが、新しく選ばれた時に１度だけ呼ばれる。
			/// </summary>
			public virtual void Initialize(object nextValue)
			{
			}

			/// <summary>
			/// 状態を更新する。
			/// </summary>
			public virtual void Update(bool newOrder, out Type next, out object nextValue)
			{
				next = null;
				nextValue = null;
			}

			/// <summary>
			/// このアクションが、終了する時に１度だけ呼ばれる。
			/// </summary>
			public virtual void OnFinalize()
			{
			}

			/// <summary>
			/// Every transition made through here also resets FreeTime and requests another pass in
			/// the same update.
			/// </summary>
			public void ChangeNextAction(Type action, object value, out Type next, out object nextValue)
			{
				next = action;
				nextValue = value;

				actionManager.retry++;
				actionManager.FreeTime = 0;
			}

			public float GetRangeOffset(float range)
			{
				// For example, a range of 40 gives -4, while 32 gives -2.
				if (range > FindRangePlus) return -4.0f;
				return -2;
			}
		}

		/// <summary>
		/// ユニットが自由に行動している状態を表現するクラス。
		/// </summary>
		private class UnitActionFree : UnitAction
		{
			public UnitActionFree(Unit unit, ActionManager actionManager) :
				base(unit, actionManager)
			{
			}

			public override void Initialize(object nextValue)
			{
				time = 0;
				actionManager.ChangeActualAction(UnitActualAction.Free);
			}

			/// <summary>
			/// time is raised before the check, so the first search is on the 8th free update. The
			/// search ring spans the unit weapon ranges, each padded by the unit's radius. Attack
			/// is entered with no value, so it picks its own target.
			/// </summary>
			public override void Update(bool newOrder, out Type next, out object nextValue)
			{
				next = null;
				nextValue = null;

				actionManager.FreeTime++;
				time++;

				// 射程に入った敵を攻撃する
				if (!u.IsForbiddenAttacking && time % timeFindEnemy == 0 && ActionCollision.FindEnemy(u.World, u, u.Position.X, u.Position.Z, u.attackUnitminRange + u.Radius, u.attackUnitmaxRange + u.Radius, u.speed) != null)
				{
					ChangeNextAction(typeof(UnitActionAttack), null, out next, out nextValue);
				}
			}

			public override string ToString()
			{
				return string.Format("Free({0})", time);
			}
		}
		/// <summary>
		/// ユニットが移動している状態を表現するクラス。
		/// </summary>
		private class UnitActionMove : UnitAction
		{
			UnitOrderMove order;
			/// <summary>
			/// This time hides UnitAction.time.
			/// </summary>
			int time;

			public UnitActionMove(Unit unit, ActionManager actionManager) :
				base(unit, actionManager)
			{
			}
			public void SetOrder(UnitOrderMove order)
			{
				this.order = order;
			}

			/// <summary>
			/// Only an AttackMoveInformation value is kept; any other value leaves amInfo null.
			/// </summary>
			public override void Initialize(object nextValue)
			{
				order = (UnitOrderMove)Order;
				actionManager.ChangeActualAction(UnitActualAction.Move);
				time = 0;
				amInfo = null;
				if (nextValue is AttackMoveInformation)
				{
					amInfo = nextValue as AttackMoveInformation;
				}
				attackMove = false;
				if (Order is UnitOrderMove)
				{
					attackMove = (Order as UnitOrderMove).IsAttackMoveMode;
				}
			}

			AttackMoveInformation amInfo;
			bool attackMove;

			public override void Update(bool newOrder, out Type next, out object nextValue)
			{
				next = null;
				nextValue = null;


				// 移動が完了しているか確認する
				var orderMove = u.OrderEnagaging as UnitOrderMove;
				// Checked before the target checks; skipped on the tick the order starts, when the
				// RTS state is not yet Moving.
				if (orderMove != null && !newOrder && actionManager.Endmove(orderMove))
				{
					actionManager.StopOrderActually();

					ChangeNextAction(typeof(UnitActionFree), this, out next, out nextValue);
					return;
				}

				if (order != null && order.Target != null)
				{
					// 途中で目標が消失した
					if (!order.Target.Exists())
					{
						actionManager.StopOrderActually();

						ChangeNextAction(typeof(UnitActionFree), this, out next, out nextValue);
						return;
					}

					if (order.TargetUnit != null)
					{
						// ターゲットの陽動が開始されたら停止
						if (order.TargetUnit.IsEscaping)
						{

							actionManager.StopOrderActually();

							ChangeNextAction(typeof(UnitActionFree), this, out next, out nextValue);
							return;
						}
					}
				}

				if (amInfo != null && amInfo.Target != null)
				{
					// 途中で目標が消失した
					if (!amInfo.Target.Exists())
					{
						actionManager.StopOrderActually();

						ChangeNextAction(typeof(UnitActionFree), this, out next, out nextValue);
						return;
					}

					if (order.TargetUnit != null)
					{
						// ターゲットの陽動が開始されたら停止
						if (order.TargetUnit.IsEscaping)
						{

							actionManager.StopOrderActually();

							ChangeNextAction(typeof(UnitActionFree), this, out next, out nextValue);
							return;
						}
					}
				}

				// 攻撃移動中は、射程に入った敵を攻撃する
				if (attackMove && FindEnemy(orderMove))
				{
					ChangeNextAction(typeof(UnitActionAttack), amInfo, out next, out nextValue);
					return;
				}

				// A path is issued only on the first update of this action; a live target's
				// position wins over the stored point.
				if (time == 0)
				{
					Object target = null;
					Vector2DF positionTarget;
					if (amInfo != null)
					{
						target = amInfo.Target;
						positionTarget = amInfo.TargetPosition;
					}
					else
					{
						target = order.Target;
						positionTarget = new Vector2DF(order.TargetPosition.X, order.TargetPosition.Y);
					}

					RTS.PointF p;

					if (target != null)
					{
						p = target.RTSObject.GetPosition();
					}
					else
					{
						p = new RTS.PointF(positionTarget.X, positionTarget.Y);
					}

					// 隊列に参加して移動
					if (order != null && order.unitrank.rank != null)
					{
						if (order.unitrank.step == 0)
						{
							order.unitrank.pos = p;
						}
						order.unitrank.rank.AddObject(u.RTSObject);
						order.unitrank.step = 1;
					}
					else
					{
						u.RTSObject.Move(p);
					}
				}

				// 移動完了
				if (!newOrder && (actionManager.Endmove(orderMove)))
				{
					actionManager.StopOrderActually();

					next = typeof(UnitActionFree);
					return;
				}

				time++;
			}
			/// <summary>
			/// Runs only on every 8th update of the action. On success it replaces amInfo with the
			/// current position and the order's target, so the move can be resumed.
			/// </summary>
			bool FindEnemy(UnitOrderMove om)
			{
				if (om == null || u.IsForbiddenAttacking || time % timeFindEnemy != 0) return false;
				var minRange = u.attackUnitminRange + u.Radius;
				var maxRange = u.attackUnitmaxRange + u.Radius;
				if (ActionCollision.FindEnemy(u.World, u, u.Position.X, u.Position.Z, minRange, maxRange, u.speed) == null) return false;

				// 攻撃の後で、この命令の目標へ移動しなおすための情報
				amInfo = new AttackMoveInformation { OriginalPosition = new Vector2DF(u.Position.X, u.Position.Z), TargetPosition = om.TargetPosition, Target = om.Target, MinRadius = minRange, MaxRadius = maxRange };
				return true;
			}

			public override string ToString()
			{
				return string.Format("Move");
			}
		}


		/// <summary>
		/// ユニットが攻撃している状態を表現するクラス。
		/// </summary>
		private class UnitActionAttack : UnitAction
		{
			// 攻撃指定
			public WorkObject Target { get; set; }

			/// <summary>
			/// Updates since the chase path was issued; 0 means a path is issued to the target on
			/// the next chase step.
			/// </summary>
			private int localTime;
			/// <summary>
			/// Counts from Initialize and drives the periodic searches: the building check fires
			/// when globalTime % 45 == 44 (updates 44, 89…), and the chase retarget when globalTime
			/// % 40 == 39.
			/// </summary>
			private int globalTime;

			private ReturnPositionInformation rpInfo;
			private AttackMoveInformation amInfo;

			static int BUILDING_UNIT_SEARCHTIME = 45;
			static int ENEMY_SEARCHTIME = 40;

			private float distanceFromUnitToTarget;

			private float attackRange;

			private bool forcedToFindTarget = false;


			private ModifiedBulletParameter modifybullet;
			private bool setParam = false;
			/// <summary>
			/// Bounds of the swing lock, Delay+Rigor and Delay−BeforeRigor, read by
			/// CanChangeNextAction.
			/// </summary>
			private int attackDelayPlusRigor = 0;
			private int attackDelayMinusRigor = 0;
			int surrenderedCount = 0;
			public UnitActionAttack(Unit unit, ActionManager actionManager) :
				base(unit, actionManager)
			{
			}

			public override void Initialize(object nextValue)
			{
				localTime = 0;
				globalTime = 0;
				Target = null;
				// This large value means that no swing is in progress: it is above every lock
				// bound, and it skips the firing branch.
				u.attackingTime = 0x1FFFFFFF;
				rpInfo = null;
				amInfo = null;
				forcedToFindTarget = false;

				surrenderedCount = 0;
				if (nextValue != null)
				{
					if (nextValue is ReturnPositionInformation)
					{
						rpInfo = nextValue as ReturnPositionInformation;
					}
					else if (nextValue is AttackMoveInformation)
					{
						amInfo = nextValue as AttackMoveInformation;
					}
				}

				distanceFromUnitToTarget = 0;
				attackRange = 0;

				setParam = false;
				attackDelayPlusRigor = 0;
				attackDelayMinusRigor = 0;
			}


			/// <summary>
			/// Returns to the interrupted move when there is one, otherwise goes free. An engaged
			/// attack order is released, so it is not resumed.
			/// </summary>
			private void ToNext(out Type next, out object nextValue)
			{
				if (rpInfo != null)
				{
					// 移動処理
					ChangeNextAction(typeof(UnitActionMove), rpInfo, out next, out nextValue);
				}
				else if (amInfo != null)
				{
					ChangeNextAction(typeof(UnitActionMove), amInfo, out next, out nextValue);
				}
				else
				{
					ChangeNextAction(typeof(UnitActionFree), this, out next, out nextValue);
				}

				if (u.OrderEnagaging != null && u.OrderEnagaging is UnitOrderAttack)
				{
					actionManager.StopOrderActually();
				}
			}


			/// <summary>
			/// Locked while attackingTime lies within the lock bounds. For example, Delay 10, Rigor
			/// 5 and BeforeRigor 3 lock attackingTime 7 to 15.
			/// </summary>
			public bool CanChangeNextAction()
			{
				// アクションの時間差がいけないときはfalse;
				if (!setParam)
				{
					return true;
				}

				if ((u.attackingTime > attackDelayPlusRigor) || (u.attackingTime < attackDelayMinusRigor))
				{
					return true;
				}

				return false;
			}
			public override void Update(bool newOrder, out Type next, out object nextValue)
			{
				globalTime++;

				next = null;
				nextValue = null;

				if ((globalTime % BUILDING_UNIT_SEARCHTIME) == BUILDING_UNIT_SEARCHTIME - 1)
				{
					// A unit attacking a building on its own is made to look again every 45
					// updates, so it can switch to units.
					if (u.OrderEnagaging as UnitOrderAttack == null)
					{
						if (IsValidTarget())
						{
							if (Target is Building)
							{
								forcedToFindTarget = true;
							}
						}
					}
				}

				if (u.IsForbiddenAttacking)
				{
					ToNext(out next, out nextValue);
					return;
				}

				// prepare now bullet attack
				if (u.attackingTime > 0 && u.attackingTime <= attackDelayPlusRigor)
				{
					u.nowBullet = u.GetModifiedBulletParameter(Target, choose: false);
				}
				else
				{
					// 射程の外の目標には、追いかけて撃つ最初の弾
					u.nowBullet = IsValidTarget() ? u.GetModifiedBulletParameter(Target) ?? u.GetModifiedBulletParameter() : u.GetModifiedBulletParameter();
				}

				// With no usable bullet, the attack ends and the swing counter is cleared.
				if (u.nowBullet == null)
				{
					setParam = false;
					ToNext(out next, out nextValue);
					u.attackingTime = 0;
					return;
				}
				else
				{
					setParam = true;
					attackDelayPlusRigor = u.nowBullet.AttackDelay + u.nowBullet.AttackRigor;
					attackDelayMinusRigor = u.nowBullet.AttackDelay - u.nowBullet.AttackBeforeRigor;
				}

				// if attack is start 
				if (u.nowBullet != null && u.attackingTime <= u.nowBullet.AttackDelay + u.nowBullet.AttackRigor)
				{
					if (u.nowBullet.AttackDelay >= u.attackingTime && u.attackingTime == u.nowBullet.AttackDelay)
					{

						if (!IsValidTarget())
						{
							// At the moment of firing, a unit without an attack order can switch
							// to another enemy in range.
							if (u.OrderEnagaging as UnitOrderAttack == null)
							{
								var minRange = u.attackUnitminRange + u.Radius;
								var maxRange = u.attackUnitmaxRange + u.Radius;
								var enemy = ActionCollision.FindEnemy(u.World, u, u.Position.X, u.Position.Z, minRange, maxRange, u.speed);
								if (enemy != null)
								{
									Target = enemy;
									localTime = 0;
								}
							}
						}

						// if attack target is exist
						if (IsValidTarget())
						{
							u.attackTime = 0;
							u.ChangeDirection(Target.Position);
							u.World.BulletManager.Create(u.nowBullet, u.Position, u, Target);
						}
					}
					u.attackingTime++;
					return;
				}


				if (rpInfo != null)
				{
					var pos = u.Position;
					var x_dst = pos.X - rpInfo.OriginalPosition.X;
					var y_dst = pos.Z - rpInfo.OriginalPosition.Y;
					// Leash of 128; e.g. offsets of 100 and 90 give 18100 > 16384, so the unit
					// turns back.
					if (x_dst * x_dst + y_dst * y_dst > 128 * 128)
					{
						ToNext(out next, out nextValue);
						return;
					}
				}


				if (u.OrderEnagaging != null && u.OrderEnagaging is UnitOrderAttack)
				{
					// An attack order ends when it becomes invalid for this unit or its target
					// stops being a valid enemy.
					if (!u.OrderEnagaging.IsValidFor(u) || !IsValidTarget())
					{
						ToNext(out next, out nextValue);
						return;
					}
				}

				// The forced flag is consumed here, so each forced search happens only once.
				bool doFindTarget = forcedToFindTarget; forcedToFindTarget = false;
				if (!doFindTarget && u.OrderEnagaging as UnitOrderAttack == null)
				{
					if (!IsValidTarget())
					{
						doFindTarget = true;
					}
				}


				if (!doFindTarget)
				{
					if (u.IsHoldPosition && IsValidTarget())
					{

						if (!Utls.IsinRange(u, Target, (int)u.nowBullet.MaxRange))
						{
							doFindTarget = true;
						}
					}
				}

				if (!doFindTarget && u.OrderEnagaging as UnitOrderAttack == null && Target is Building && (globalTime % BUILDING_UNIT_SEARCHTIME) == BUILDING_UNIT_SEARCHTIME - 1)
				{
					doFindTarget = true;
				}

				if (doFindTarget)
				{
					var minRange = u.attackUnitminRange + u.Radius;

					float maxRange = 0;
					if (u.IsHoldPosition)
					{
						maxRange = u.attackUnitmaxRange + u.Radius;
					}
					else
					{
						// Without hold position, the search reaches past sight. For example, sight
						// 100, radius 8 and max range 60 give max(140, 68) = 140.
						maxRange = Math.Max(u.Sight + u.Radius + FindRangePlus, u.attackUnitmaxRange + u.Radius);
					}
					var enemy = ActionCollision.FindEnemy(u.World, u, u.Position.X, u.Position.Z, minRange, maxRange, u.speed);

					if (enemy != null)
					{
						Target = enemy;
						localTime = 0;
					}
					else
					{
						// No enemy anywhere in the search ring ends the attack.
						ToNext(out next, out nextValue);
						return;
					}
				}

				if (IsValidTarget())
				{
					// 敵のいくつかの条件を満たしていたら攻撃する
					distanceFromUnitToTarget = Utls.GetDistance(u, Target);
					attackRange = u.nowBullet.MaxRange;
					var minAttackRange = u.nowBullet.MinRange;

					// IsHit pads the target's radius by the bullet range, so the range is measured
					// from the target's edge; a nonzero minimum range must leave the unit outside
					// the inner circle.
					if (Target.IsHit(u.Position.X, u.Position.Z, attackRange))
					{
						if (minAttackRange == 0 || (minAttackRange != 0 && !Target.IsHit(u.Position.X, u.Position.Z, minAttackRange)))
						{
							// remaining attackable.
							if (u.nowBullet.AttackStop < u.attackTime)
							{
								if (u.attackingTime > u.nowBullet.AttackDelay)
								{
									u.attackingTime = 0x0;
								}

								u.attackTime = 0;
								localTime = 0;
								surrenderedCount = 0;
							}
							// 射程に入ったら止まって撃つ
							u.RTSObject.Free();
							return;
						}
					}

					// 攻撃範囲外だったら向かう
					if (!u.IsHoldPosition)
					{
						// in attacking time
						u.attackingTime = 0x1FFFFFFF;

						if (localTime == 0)
						{
							attackRange -= u.Radius;
							// 目標の位置へ向かう
							u.RTSObject.Move(Target.RTSObject.GetPosition());
						}
						else
						{
							// After the chase path ends Idle, a unit without an order gives up at
							// once. An ordered unit reissues the path, since localTime −1 becomes
							// 0 below, and gives up on the sixth Idle stop.
							var orderrank = u.OrderEnagaging as UnitOrderAttack;
							if (orderrank == null)
							{
								var rank = u.RTSObject.GetState();
								if(rank == RTS.ObjectState.Idle)
								{ 
									ToNext(out next, out nextValue);
									return;
								}
							}
							else
							{
								var rank = u.RTSObject.GetState();
								if (rank == RTS.ObjectState.Idle)
								{
									surrenderedCount++;
									if(surrenderedCount >5)
									{ 
										ToNext(out next, out nextValue);
										return;
									}
									localTime = -1;

								}
							}
						}
						localTime++;

						// 追跡対象探索
						if (u.OrderEnagaging as UnitOrderAttack == null)
						{
							// Every 40 updates the unit looks for an enemy no farther than its
							// current target. If none is found, Target becomes null and the next
							// update searches at full range.
							if ((globalTime % ENEMY_SEARCHTIME) == ENEMY_SEARCHTIME - 1)
							{

								var newsearchRange = RTS.Utils.GetDistance(u.Position.X, u.Position.Z, Target.Position.X, Target.Position.Z);
								var newminrange = u.nowBullet.MinRange + u.Radius;
								var enemy = ActionCollision.FindEnemy(u.World, u, u.Position.X, u.Position.Z, newminrange, newsearchRange, u.speed);

								if (Target != enemy)
								{
									Target = enemy;
									localTime = 0;

									return;
								}
							}
						}
					}
					else
					{
						u.attackingTime = 0x1FFFFFFF;
					}
				}
			}

			/// <summary>
			/// Live enemies of another team only.
			/// </summary>
			private bool IsValidTarget()
			{
				if (Target == null)
					return false;

				if (!Target.Exists())
					return false;

				if (Helper.IsSameTeam(Target.faction, u.faction))
					return false;

				return true;
			}

			public override string ToString()
			{
				return string.Format("Attack(dist={0},range={1})", distanceFromUnitToTarget, attackRange);
			}
		}

		/// <summary>
		/// Gathers from a resource one unit at a time; Type comes from the order and then from the
		/// resource once in range.
		/// </summary>
		private class UnitActionGetResource : UnitAction
		{
			int time;

			public Resource Target { get; set; }
			public int Type { get; set; }

			public bool getting = false;

			public UnitActionGetResource(Unit unit, ActionManager actionManager) :
				base(unit, actionManager)
			{
			}

			public override void Initialize(object nextValue)
			{
				Target = null;
				UnitOrderGetResource order = Order as UnitOrderGetResource;
				if (order != null)
				{
					Type = order.Type;
				}
				time = 0;
				getting = false;
			}

			public override void Update(bool newOrder, out Type next, out object nextValue)
			{
				next = null;
				nextValue = null;

				if (u.OrderEnagaging != null)
				{
					// 元の命令が無効になり、次の命令があれば中断する
					if (!u.OrderEnagaging.IsValidFor(u) && u.ActionManager_.HasNextOrder())
					{
						actionManager.StopOrderActually();
						u.RTSObject.Free();
						ChangeNextAction(typeof(UnitActionFree), this, out next, out nextValue);
						return;
					}
				}

				// 正常な状態
				if (IsValidTarget())
				{
					var att = Target.Position;
					bool inGetRange = false;

					// Either a square footprint of Size cells or a radius can put the unit within
					// gathering distance of the resource's edge.
					if (Target.Parameter.Size > 0 && Define.GetResourceRangeOffset >= RTS.Utils.GetDistance(u.Position.X, u.Position.Z, u.Radius, att.X, att.Z, Target.Parameter.Size * Define.GridSize, Target.Parameter.Size * Define.GridSize)) inGetRange = true;
					if (Target.Parameter.Radius >= 1 && Define.GetResourceRangeOffset >= RTS.Utils.GetDistance(u.Position.X, u.Position.Z, u.Radius, att.X, att.Z, Target.Parameter.Radius)) inGetRange = true;

					if (inGetRange)
					{
						// Stops the RTS movement only on the first update in range.
						if (!getting)
						{
							u.RTSObject.Free();
						}
						getting = true;
						u.RFrame++;
						Type = Target.Parameter.RType;
						// For example, with ResourcesSpeed 30 for this type, the faction gains 1
						// and the resource loses 1 HP every 30 updates in range.
						if (u.RFrame >= u.Parameter.ResourcesSpeed[Type])
						{
							u.faction.IncResource(Type, 1);
							Target.HP -= 1;
							u.RFrame = 0;
						}
					}
					else
					{
						getting = false;
						// The approach path is issued only on the first out-of-range update, since
						// time is not reset here.
						if (time == 0)
						{
							u.RTSObject.Move(new RTS.PointF(att.X, att.Z));
						}
						time++;
						return;
					}
				}
				// targetがnull
				else if (Target == null)
				{
					// Waits until the RTS movement stops, then releases the order and goes free.
					if (!newOrder && u.RTSObject.GetState() != RTS.ObjectState.Moving)
					{
						actionManager.StopOrderActually();

						ChangeNextAction(typeof(UnitActionFree), this, out next, out nextValue);
						return;
					}

				}
				else
				{
					// A resource that no longer exists is walked to once, after which the
					// null-target branch ends the action.
					var att = Target.Position;
					u.RTSObject.Move(new RTS.PointF(att.X, att.Z));
					Target = null;
				}
			}
			private bool IsValidTarget()
			{
				if (Target == null)
					return false;

				if (!Target.Exists())
					return false;


				return true;
			}

			public override string ToString()
			{
				return string.Format("GetResource");
			}
		}


		/// <summary>
		/// 建物を建設している状態を表現するクラス。採集と同じく、建物の縁から5以内で作業する。
		/// </summary>
		private class UnitActionBuild : UnitAction
		{
			int time;

			public Building Target { get; private set; }

			public bool building = false;

			public UnitActionBuild(Unit unit, ActionManager actionManager) :
				base(unit, actionManager)
			{
			}

			public override void Initialize(object nextValue)
			{
				Target = ((UnitOrderBuild)Order).Target;
				time = 0;
				building = false;
			}

			public override void Update(bool newOrder, out Type next, out object nextValue)
			{
				next = null;
				nextValue = null;

				// 完成した、壊された、または命令が取り消された
				if (u.OrderEnagaging == null || !u.OrderEnagaging.IsValidFor(u))
				{
					actionManager.StopOrderActually();
					u.RTSObject.Free();
					ChangeNextAction(typeof(UnitActionFree), this, out next, out nextValue);
					return;
				}

				var att = Target.Position;
				// Working distance is 5 from the edge of the Size×GridSize footprint.
				if (5 >= RTS.Utils.GetDistance(u.Position.X, u.Position.Z, u.Radius, att.X, att.Z, Target.Parameter.Size * Define.GridSize, Target.Parameter.Size * Define.GridSize))
				{
					if (!building)
					{
						u.RTSObject.Free();
					}
					building = true;
					// One worker finishes the building in its MakingTime, at the faction's work speed.
					Target.Construct(Define.ProgressComplete / Target.Parameter.MakingTime * u.faction.WorkSpeed);
				}
				else
				{
					building = false;
					// The approach path is issued only on the first out-of-range update.
					if (time++ == 0)
					{
						u.RTSObject.Move(new RTS.PointF(att.X, att.Z));
					}
				}
			}

			public override string ToString()
			{
				return string.Format("Build");
			}
		}

		#endregion

	}
}
