/*
 * Defines story events that a caller drives by calling Execute repeatedly; each call returns true
 * once the event has finished. ConditionEvent, OrConditionEvent and AreaEvent latch an on flag,
 * test their condition only on every freq-th call as counted by time, and keep returning true
 * until Reset clears the flag. CreateBuildingEvent runs in two phases: it first places a building
 * and sends the faction's workers to it, then waits for completion while camera control is
 * disabled.
 */
using System.Collections.Generic;
using System.Linq;

namespace thrts3.Story
{
	// 建物を配置するイベント
	public class CreateBuildingEvent : Event
	{
		Building building;
		bool isProgress = false;

		World world;
		Faction faction;
		string parameter;
		Vector2DI gridPosition;
		int progress;

		// イベントを作る
		public CreateBuildingEvent( World world, Faction faction, string parameter, Vector2DI gridPosition, int progress )
		{
			this.world        = world;
			this.faction      = faction;
			this.parameter    = parameter;
			this.gridPosition = gridPosition;
			this.progress     = progress;
		}

		// イベントを実行する
		public override bool Execute()
		{
			// The first call places the building, orders every Worker unit of the faction to it
			// and returns false. Later calls keep IsCameraControlable off and return false until
			// IsComplete, then switch camera control back on and return true.
			if( !isProgress )
			{
				// 建物を配置
				building = world.BuildingManager.Create( parameter, faction, gridPosition, progress, false, null, true );

				// 工兵たちに作らせる
				var workers = world.UnitManager.Units.Where( b => b.faction == faction && b.Parameter is thrts3.Parameter.Unit.Worker );
				var ids     = new List<int>();
				foreach( var unit in workers )
				{
					ids.Add( unit.ID );
				}
				world.UnitManager.ClickObject( ids, building, false, false );

				isProgress = true;
			}
			else if( isProgress )
			{
				faction.IsCameraControlable = false;
				if( !building.IsComplete )
				{
					return false;
				}
				faction.IsCameraControlable = true;
				return true;
			}

			return false;
		}

		// 実行可能か
		public override bool CanExecute()
		{
			return true;
		}

		// リセットする
		public override void Reset()
		{
			// Clears only the phase flag, so executing again places another building.
			isProgress = false;
		}
	}

	// 条件を満たしたかのみ思考するイベント
	// @note 再開可能
	public class ConditionEvent : Event
	{
		protected World world;

		// シーケンスを進行させるかどうか
		protected System.Func<bool> condition;
		/// <summary>
		/// Consulted when condition is null; it receives the stored world.
		/// </summary>
		protected System.Func<World, bool> conditionWorld;

		// 経過時間
		protected int time = 0;

		// on/offの切り替え
		protected bool on = false;

		// 調べる頻度
		protected int freq = 1;

		/// <summary>
		/// For subclasses that assign world, conditionWorld and freq themselves.
		/// </summary>
		protected ConditionEvent()
		{
		}

		// イベントを作る
		public ConditionEvent( System.Func<bool> condition, int period = 1 )
		{
			this.condition = condition;
			freq           = period;
		}

		// イベントを作る
		public ConditionEvent( World world, System.Func<World, bool> conditionWorld, int period )
		{
			this.world         = world;
			this.conditionWorld = conditionWorld;
			freq               = period;
		}

		// イベントを実行する
		public override bool Execute()
		{
			// すでにトリガー済みならそれより先に進めない
			if( on )
			{
				return true;
			}

			// freq is the modulo divisor and must be positive. time starts at 0, so the first call
			// always tests; with freq 4, tests happen on calls 0, 4, 8 and so on. time advances on
			// every call, whether or not a test ran.
			if( condition != null && time % freq == 0 )
			{
				if( condition() )
				{
					on = true;
				}
			}
			else if( conditionWorld != null && ( time % freq == 0 )  )
			{
				if( conditionWorld( world ) )
				{
					on = true;
				}
			}

			// 経過時間の計測
			time++;

			return on;
		}

		// 実行可能か
		public override bool CanExecute()
		{
			return true;
		}

		// リセットする
		public override void Reset()
		{
			// Clears the latch but not time, so the test schedule continues from the old count.
			on = false;
		}
	}

	// 条件を満たしたかのみ思考するイベント
	public class OrConditionEvent : ConditionEvent
	{
		protected System.Func<bool> condition2;
		protected System.Func<World, bool> conditionWorld2;

		// イベントを作る
		public OrConditionEvent( System.Func<bool> condition, System.Func<bool> condition2, int period )
		{
			this.condition  = condition;
			this.condition2 = condition2;
			freq            = period;
		}

		// イベントを作る
		public OrConditionEvent( World world, System.Func<World, bool> conditionWorld, System.Func<World, bool> conditionWorld2, int period )
		{
			this.world            = world;
			this.conditionWorld   = conditionWorld;
			this.conditionWorld2  = conditionWorld2;
			freq                  = period;
		}

		// イベントを実行する
		public override bool Execute()
		{
			// すでにトリガー済みならそれより先に進めない
			if( on )
			{
				return true;
			}

			// A pair is used only when both members are set; the || operator skips the second
			// condition when the first is true.
			if( condition != null && condition2 != null && time % freq == 0 )
			{
				if( condition() || condition2() )
				{
					on = true;
				}
			}
			else if( conditionWorld != null && conditionWorld2 != null && time % freq == 0 )
			{
				if( conditionWorld( world ) || conditionWorld2( world ) )
				{
					on = true;
				}
			}

			// 経過時間の計測
			time++;

			return on;
		}
	}

	// イベントエリアを持つイベント
	// @note 再開可能
	public class AreaEvent : Event
	{
		World world;
		EventArea area;
		Unit unit;
		Faction faction;

		// 経過時間
		int time;

		// on/offの切り替え
		bool on = false;

		// 調べる頻度
		int freq = 1;

		// パラメータを設定する
		public AreaEvent( World world, string areaName, Unit unit )
		{
			// Unit mode: freq stays 1, so the unit's position is tested on every call.
			this.world = world;
			area       = world.Map.EventAreas.Where( b => b.Name == areaName ).FirstOrDefault();
			this.unit   = unit;
		}

		// パラメータを設定する
		public AreaEvent( World world, string areaName, Faction faction, int freq )
		{
			// Faction mode: the event triggers when any unit of the faction stands in the area,
			// tested every freq calls.
			this.world  = world;
			area        = world.Map.EventAreas.Where( b => b.Name == areaName ).FirstOrDefault();
			this.faction = faction;
			this.freq   = freq;
		}

		// イベントを実行する
		public override bool Execute()
		{
			// An unknown area name leaves area null; the event then never triggers and time does
			// not advance.
			if( area == null )
			{
				return false;
			}

			// すでにトリガー済みならそれより先に進めない
			if( on )
			{
				return true;
			}

			if( unit != null )
			{
				var pos = unit.Position;

				// The area is tested on the horizontal plane, using the X and Z of the position.
				if( area.IsHit( pos.X, pos.Z ) )
				{
					on = true;
				}
			}
			else if( faction != null && ( time % freq == 0 ) )
			{
				var units = world.UnitManager.Units;
				foreach( var u in units.Where( b => b.faction == faction ) )
				{
					var pos = u.Position;

					if( area.IsHit( pos.X, pos.Z ) )
					{
						on = true;
						break;
					}
				}
			}

			// 経過時間の計測
			time++;

			return on;
		}

		// 実行可能か
		public override bool CanExecute()
		{
			return true;
		}

		// リセットする
		public override void Reset()
		{
			on = false;
		}
	}
}
