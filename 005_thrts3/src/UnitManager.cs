/*
 * Keeps the live units of one world and issues the orders that players give them. Units are stored
 * in a list whose slots can be reused through a queue of free indexes, and they are also looked up
 * by unique ID in a dictionary; Create fills both, and Remove clears both. Each step, Update
 * advances every unit's status effects and then the unit itself, then drives group movement for
 * move orders that have a rank, then drops orders that are no longer valid. The click and
 * SelectTarget methods turn a selection of IDs into order objects, attach them to each unit and
 * keep them in the order list that Update walks.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace thrts3
{
	/// <summary>
	/// ユニット群の管理および操作を行うクラスです。
	/// </summary>
	public class UnitManager
	{

		/// <summary>
		/// Indexes in units that Create reuses before it grows the list.
		/// </summary>
		Queue<int> emptyIndex = new Queue<int>();
		List<Unit> units = new List<Unit>();

		/// <summary>
		/// Maps each unit's ID to the unit; GetUnit and every order method resolve IDs through it,
		/// so a unit missing here cannot receive orders.
		/// </summary>
		Dictionary<int, Unit> uniqueIDToObject = new Dictionary<int, Unit>();

		/// <summary>
		/// Every order that has been issued and not yet pruned; RankUpdate and CheckOrders walk
		/// this list each step.
		/// </summary>
		LinkedList<UnitOrder> orders = new LinkedList<UnitOrder>();

		List<Unit.UnitRank> ranks = new List<Unit.UnitRank>();

		/// <summary>
		/// ゲームの実行オブジェクトのインスタンスを取得します。
		/// </summary>
		public World World { get; private set; }
		
		/// <summary>
		/// ゲーム内の存在している全ユニットの情報を取得します。
		/// </summary>
		public IReadOnlyCollection<thrts3.Unit> Units { get { return units; } }
		
		/// <summary>
		/// 指定したIDのユニットを取得します。
		/// </summary>
		/// <param name="id">対象のID</param>
		/// <returns>指定したIDのユニット。存在しない場合は、null。</returns>
		public Unit GetUnit(int id)
		{
			// An unknown or removed ID yields null rather than throwing.
			if (uniqueIDToObject.ContainsKey(id)) return uniqueIDToObject[id];
			else return null;
		}

		/// <summary>
		/// 指定したカテゴリのユニットを生成します。
		/// </summary>
		/// <param name="categoryname">対象のカテゴリ名</param>
		/// <param name="faction">ユニットを生成する陣営</param>
		/// <param name="position">ユニットを生成する初期位置</param>
		/// <param name="belongto">ユニットの属する陣営</param>
		/// <returns>生成したユニットのインスタンス</returns>
		public Unit CreatebyCategory(string categoryname, Faction faction, Vector3DF position, Faction belongto = null)
		{
			return null;
		}
		
		/// <summary>
		/// 指定したパラメータのユニットを生成します。
		/// </summary>
		/// <param name="parameter">対象のパラメータ</param>
		/// <param name="faction">ユニットを生成する陣営</param>
		/// <param name="position">ユニットを生成する初期位置</param>
		/// <param name="belongto">ユニットの属する陣営</param>
		/// <returns>生成したユニットのインスタンス</returns>
		public Unit Create(string parameter, Faction faction, Vector3DF position, Faction belongto = null)
		{
            // When no owner is given, the creating faction also owns the unit; the null check on
            // faction comes afterwards, so a null faction returns null either way.
            if (belongto == null) belongto = faction;
            if (faction == null) return null;
            // A kind the faction does not list (a mission's own unit) is loaded for it on first
            // use; a name no content assembly has throws.
            if (!faction.UnitParameters.ContainsKey(parameter))
            {
                faction.UnitParameters.Add(parameter, Script.Cache.GetCache<UnitParameter>(parameter).Create());
            }
            var para = faction.UnitParameters[parameter];

            // The cap applies only when the owner already tracks a count for this kind. For
            // example, with MaxExists 3, a count of 3 returns null, while a count of 2 becomes 3
            // and creation goes on. A kind with no entry is created without any count.
            if (belongto.UnitCountByKinds.ContainsKey(parameter))
            {
                if (belongto.UnitCountByKinds[parameter] >= para.MaxExists) return null;
                belongto.UnitCountByKinds[parameter]++;
            }


            int index = 0;
            
            // A freed slot is used first; otherwise the list grows by one null placeholder, whose
            // index is Count - 1.
            if (emptyIndex.Count > 0) index = emptyIndex.Dequeue();
            else
            {
                units.Add(null);
                index = units.Count - 1;
            }

            // The unit takes the current World.UniqueID, which is incremented only after the unit
            // is registered, so each created unit gets the next ID.
            var result = new Unit(this.World, position, World.UniqueID, para, belongto);
            units[index] = result;
            uniqueIDToObject.Add(result.ID, result);
            // World.CreatedObjects also receives the new unit.
            World.CreatedObjects.Add(result);
            World.UniqueID++;

            return result;
		}

		internal UnitManager(World world)
		{
			this.World = world;
		}

		/// <summary>
		/// 指定したパラメータのユニットが存在するかを取得します。
		/// </summary>
		public bool Exist(UnitParameter parameter)
		{
			// Null slots and units whose Exists() is false are ignored, and the parameter is
			// matched by reference.
			return units.Any(a => a != null && a.Exists() && a.Parameter == parameter);
		}

		/// <summary>
		/// ゲームの実行をステップ単位で更新します。
		/// </summary>
		internal void Update()
		{
			foreach (var unit in units)
			{
				// A null slot is skipped so that a freed index does not stop the loop.
				if (unit == null) continue;

				// Status effects are updated first, then their status part, then the unit.
				unit.StatusEffectManager_.Update();
				unit.StatusEffectManager_.StatusUpdate();
				unit.Update();
			}

			// Ranks move after every unit has updated, and orders are pruned last, so an order
			// that was emptied during this step is gone before the next step.
			RankUpdate();

			CheckOrders();
		}

		/// <summary>
		/// 集団移動に関わるユニットの更新をステップ単位で行います。
		/// </summary>
		public void RankUpdate()
		{
			// Rank step values work as follows: 1 starts the move toward unitrank.pos and becomes
			// 2; 2 updates the rank each step; any nonzero step whose rank has stopped running
			// becomes 3. Step 0 is left alone, and orders without a rank are skipped.
			foreach (var order in orders)
			{
				var m = order as UnitOrderMove;
				if (m != null && m.unitrank.rank != null)
				{
					var ur = m.unitrank;
					// Because step is set to 2 before the next check, a rank starts and gets its
					// first Update in the same pass.
					if (ur.step == 1)
					{
						ur.rank.Move(ur.pos);
						ur.step = 2;
					}
					if (ur.step == 2)
					{
						ur.rank.Update();
					}
					if (ur.step > 0 && !ur.rank.IsRunning()) ur.step = 3;
				}
			}
		}

		/// <summary>
		/// 発行された命令の対象が存在しているか確認し、存在していない場合は削除します。
		/// </summary>
		public void CheckOrders()
		{
			// The loop walks nodes by hand so that a node can be removed while a reference to its
			// successor is kept. IsValid decides what is dropped, for example a move order with no
			// units left or an attack whose target no longer exists.
			var node = orders.First;
			while (node != null)
			{
				if (node.Value.IsValid() == true)
				{
					node = node.Next;
					continue;
				}

				var next = node.Next;
				orders.Remove(node);
				node = next;
			}
		}

		/// <summary>
		/// 倒されたユニットを、その命令と状態異常とともにゲーム世界から取り除きます。
		/// </summary>
		internal void Remove(Unit unit)
		{
			// Orders and status effects are cleared before the unit leaves the list and the
			// dictionary, and Vanish is called last.
			unit.ClearOrder();
			unit.StatusEffectManager_.Clear();
			var kind = unit.Parameter.GetType().FullName;
			// The count key here is the parameter's full type name, and the count is lowered only
			// when that key is present.
			if (unit.faction.UnitCountByKinds.ContainsKey(kind)) unit.faction.UnitCountByKinds[kind]--;
			units.Remove(unit);
			uniqueIDToObject.Remove(unit.ID);
			unit.Vanish();
		}

		/// <summary>
		/// ゲームの実行を終了し、全てのユニットの処理を終了します。
		/// </summary>
		internal void Terminate()
		{
			foreach (var unit in units)
			{
				// Each non-null unit is terminated before the list is emptied.
				if (unit != null) unit.Terminate();
			}
			units.Clear();
		}

		/// <summary>
		/// 指定した座標を対象とした基本命令を指定したユニット群に発行します。
		/// </summary>
		/// <param name="ids">対象とするユニット群のIDのコレクション</param>
		/// <param name="position">対象とする座標</param>
		/// <param name="isShiftPressed">既存の命令に追加するかどうか</param>
		public void ClickPosition(ICollection<int> ids, Vector3DF position, bool isShiftPressed)
		{
			SelectTarget(ids, position, isShiftPressed);
		}

		/// <summary>
		/// 指定したオブジェクトを対象とした基本命令を指定したユニット群に発行します。
		/// </summary>
		/// <param name="ids">対象とするユニット群のIDのコレクション</param>
		/// <param name="obj">対象とするオブジェクト</param>
		/// <param name="isShiftPressed">既存の命令に追加するかどうか</param>
		public void ClickObject(ICollection<int> ids, thrts3.Object obj, bool isShiftPressed)
		{
			// The checks run in this order: a resource gets a resource order; a work object gets
			// an attack only if at least one known selected unit is on another team; an unfinished
			// building gets the building overload without attack-move; anything else becomes a
			// move to the object's position.
			var position = obj.Position;
			if (obj is thrts3.Resource) SelectTarget(ids, (thrts3.Resource)obj, isShiftPressed);
			else if (obj is WorkObject && ids.Any(id => uniqueIDToObject.ContainsKey(id) && !Helper.IsSameTeam(uniqueIDToObject[id].faction, ((WorkObject)obj).faction))) SelectTarget(ids, (WorkObject)obj, isShiftPressed);
			else if (obj is Building && !((Building)obj).IsComplete) SelectTarget(ids, (Building)obj, isShiftPressed, false);
			else SelectTarget(ids, position, isShiftPressed);


		}

		/// <summary>
		/// 指定したオブジェクトを対象とした基本命令を指定したユニット群に発行します。建物へは、その建物を目標として移動します。
		/// </summary>
		/// <param name="isAttackMoveMode">攻撃しながら移動するかどうか</param>
		public void ClickObject(ICollection<int> ids, thrts3.Object obj, bool isShiftPressed, bool isAttackMoveMode)
		{
			// Buildings, finished or not, go to the building overload with the attack-move flag;
			// other objects fall back to the three-argument ClickObject, which does not take the
			// flag.
			if (obj is Building) SelectTarget(ids, (Building)obj, isShiftPressed, isAttackMoveMode);
			else ClickObject(ids, obj, isShiftPressed);
		}

		/// <summary>
		/// 指定した建物を目標とした移動命令を指定したユニット群に発行します。
		/// </summary>
		/// <param name="ids">対象とするユニット群のIDのコレクション</param>
		/// <param name="target">目標の建物</param>
		/// <param name="isAppend">既存の命令に追加するかどうか</param>
		/// <param name="isAttackMoveMode">攻撃しながら移動するかどうか</param>
		public void SelectTarget(ICollection<int> ids, Building target, bool isAppend, bool isAttackMoveMode)
		{
			var move = new UnitOrderMove(target, isAttackMoveMode);
			// Unknown IDs and escaping units are dropped.
			var list = ids.Where(id => uniqueIDToObject.ContainsKey(id)).Select(id => uniqueIDToObject[id]).Where(u => !u.IsEscaping).ToList();

			// As for a resource: farmers of the building's team build it while it is unfinished, the others move to it.
			var builders = list.Where(u => u.Parameter.IsFarmer && !target.IsComplete && Helper.IsSameTeam(u.faction, target.faction)).ToList();
			// Builders are farmers on the building's team while the building is unfinished. They
			// share one build order and are then taken out of the move list.
			if (builders.Count > 0)
			{
				var build = new UnitOrderBuild(target);
				foreach (var unit in builders)
				{
					unit.AddOrder(build, isAppend);
					build.AddUnit(unit);
				}
				orders.AddLast(build);
				list = list.Except(builders).ToList();
			}

			// The remaining units share one move order that targets the building.
			foreach (var unit in list)
			{
				unit.AddOrder(move, isAppend);
				move.AddUnit(unit);
			}

			// As for a position: a rank only for two or more units.
			if (list.Count() > 1) move.unitrank.rank = RTS.Rank.Create(World.RTSWorld);

			// The move order is added even when no unit joined it; CheckOrders then drops it
			// because its unit set is empty.
			orders.AddLast(move);
		}

		/// <summary>
		/// 指定した座標を対象とした基本命令を指定したユニット群に発行します。
		/// </summary>
		/// <param name="ids">対象とするユニット群のIDのコレクション</param>
		/// <param name="pos">対象とする座標</param>
		/// <param name="isAppend">既存の命令に追加するかどうか</param>
		public void SelectTarget(ICollection<int> ids, Vector3DF pos, bool isAppend)
		{
			// The click's X and Z become the order's 2D target.
			var move = new UnitOrderMove(new Vector2DF(pos.X, pos.Z), false);

			var list = new List<Unit>();

			foreach (var id in ids)
			{
				if (uniqueIDToObject.ContainsKey(id))
				{
					var unit = uniqueIDToObject[id];
					if (unit.IsEscaping == true) continue;
					list.Add(unit);
				}
			}

			foreach (var unit in list)
			{
				unit.AddOrder(move, isAppend);
				move.AddUnit(unit);
			}

			// With only one unit, unitrank.rank stays null, so RankUpdate skips this order.
			if (list.Count() > 1) move.unitrank.rank = RTS.Rank.Create(World.RTSWorld);

			orders.AddLast(move);
		}

		/// <summary>
		/// 指定した敵を対象とした攻撃命令を指定したユニット群に発行します。
		/// </summary>
		public void SelectTarget(ICollection<int> ids, WorkObject target, bool isAppend)
		{
			var attack = new UnitOrderAttack(target);
			// Every known, non-escaping unit shares one attack order, which stays valid for as
			// long as the target exists.
			foreach (var unit in ids.Where(id => uniqueIDToObject.ContainsKey(id)).Select(id => uniqueIDToObject[id]).Where(u => !u.IsEscaping))
			{
				unit.AddOrder(attack, isAppend);
				attack.AddUnit(unit);
			}
			orders.AddLast(attack);
		}

		/// <summary>
		/// 指定した資源を対象とした基本命令を指定したユニット群に発行します。
		/// </summary>
		/// <param name="ids">対象とするユニット群のIDのコレクション</param>
		/// <param name="target">対象とする資源</param>
		/// <param name="isAppend">既存の命令に追加するかどうか</param>
		public void SelectTarget(ICollection<int> ids, Resource target, bool isAppend)
		{
			var list = new List<Unit>();
			UnitOrderMove move = null;
			UnitOrderGetResource get = null;

			foreach (var id in ids)
			{
				if (uniqueIDToObject.ContainsKey(id))
				{
					var unit = uniqueIDToObject[id];
					if (unit.IsEscaping == true) continue;
					list.Add(unit);
				}
			}

			// Non-farmers share one move order to the resource and farmers share one gather order.
			// Each order is created only when its first unit needs it, and only the orders that
			// were created are listed.
			foreach (var unit in list)
			{
				if (unit.Parameter.IsFarmer == false)
				{
					if (move == null) move = new UnitOrderMove(target, false);
					unit.AddOrder(move, isAppend);
					move.AddUnit(unit);
				}
				else
				{
					if (get == null) get = new UnitOrderGetResource(target);
					unit.AddOrder(get, isAppend);
					get.AddUnit(unit);
				}
			}

			if (move != null) orders.AddLast(move);
			if (get != null) orders.AddLast(get);
		}

		public void AddRank(Unit.UnitRank rank)
		{
			ranks.Add(rank);
		}
	}
}
