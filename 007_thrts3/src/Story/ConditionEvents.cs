/*
 * Defines the condition checks for story events. Each is a ConditionEvent subclass that stores its
 * target faction and assigns a check method to conditionWorld, which the base Execute calls every
 * freq ticks until it first returns true. Most checks compare the faction's current state with a
 * baseline taken earlier: hit points recorded on the first check, resource totals at construction,
 * or per-kind counts from the previous check. The population checks instead compare Population
 * with a fixed threshold, and one variant first subtracts the units whose parameter type is
 * Worker.
 */
using System.Collections.Generic;
using System.Linq;

namespace thrts3.Story
{
	// 対象の陣営が攻撃を受けたら発動するイベント
	public class OnStartBattleEvent : ConditionEvent
	{
		Faction targetFaction;

		/// <summary>
		/// True until the first check, which only records baselines and reports no attack.
		/// </summary>
		bool OnInit = true;

		/// <summary>
		/// Hit points of each target unit and building as last seen; any drop below these since the
		/// previous check counts as an attack.
		/// </summary>
		Dictionary<Unit, double> unitsHp = new Dictionary<Unit, double>();
		Dictionary<Building, double> buildingsHp = new Dictionary<Building, double>();

		public OnStartBattleEvent( World world, Faction targetFaction, int period )
		{
			this.world         = world;
			this.targetFaction = targetFaction;
			conditionWorld     = IsOnStartButtle;
			freq               = period;
		}

		/// <summary>
		/// The first call fills both HP tables and returns false, so an attack can be reported only
		/// from the second check on. Units and buildings that appear later are added when first
		/// seen; TryGetValue leaves preHP at 0 for them, so that first sighting is compared against
		/// 0. Example: a unit recorded at 120 HP and now at 95 makes this return true.
		/// </summary>
		bool IsOnStartButtle( World world )
		{
			// ターゲットとなる陣営のユニットと建物を取る
			var units = world.UnitManager.Units.Where( b => b.faction == targetFaction );

			var buildings = world.BuildingManager.Buildings.Where( b => b.faction == targetFaction );

			if( OnInit )
			{
				// ユニットと建物の現在のHPを記録する
				foreach( var u in units )
				{
					unitsHp.Add( u, u.HP );
				}
				foreach( var b in buildings )
				{
					buildingsHp.Add( b, b.HP );
				}

				OnInit = false;

				return false;
			}
			else
			{
				double preHP;

				bool isAttacked = false;

				// ターゲットの陣営のHPに変化がないかユニットをしらべる
				foreach( var u in units )
				{
					preHP = 0;
					if( !unitsHp.TryGetValue( u, out preHP ) )
					{
						unitsHp.Add( u, u.HP );
					}

					if( u.HP < preHP )
					{
						isAttacked = true;
						// One drop is enough, and the entries not yet visited keep their old
						// values on this check.
						break;
					}

					unitsHp[u] = u.HP;
				}

				if( isAttacked )
				{
					return true;
				}

				double preHP2;
				// ターゲットの陣営のHPに変化がないか建物をしらべる
				foreach( var b in buildings )
				{
					preHP2 = 0;
					if( !buildingsHp.TryGetValue( b, out preHP2 ) )
					{
						buildingsHp.Add( b, b.HP );
					}

					if( b.HP < preHP2 )
					{
						isAttacked = true;
						break;
					}

					buildingsHp[b] = b.HP;
				}

				return isAttacked;
			}
		}
	}

	// 獲得資源量に達したら発動するイベント
	public class ReachAcquisitionResourceEvent : ConditionEvent
	{
		protected Faction targetFaction;

		/// <summary>
		/// Per-kind totals captured at construction, so only resources gained afterwards count
		/// toward AquireResources.
		/// </summary>
		protected int[] startResources = new int[4];
		protected int[] AquireResources = new int[4];

		/// <summary>
		/// Expects exactly four required amounts. With any other length it prints a message and
		/// returns before conditionWorld is set, so the base Execute finds nothing to test and the
		/// event never triggers. The array is stored by reference.
		/// </summary>
		public ReachAcquisitionResourceEvent( World world, Faction targetFaction, int[] AquireResources, int period )
		{
			if( AquireResources.Count() != 4 )
			{
				System.Console.WriteLine( GetType().FullName + "の引数配列オーバー" );
				return;
			}
				
			this.world           = world;
			this.targetFaction     = targetFaction;
			freq                   = period;
			conditionWorld         = IsOverAcquisitionResource;
			this.AquireResources = AquireResources;

			for( var i = 0; i < 4; ++i )
			{
				startResources[i] = targetFaction.TotalAcquisitionResource[i];
			}
		}

		/// <summary>
		/// Every one of the four kinds must reach its requirement. Example: a start of 100, a
		/// current total of 240 and a requirement of 150 give 140 &lt; 150, so the result is false
		/// even if the other kinds are met.
		/// </summary>
		bool IsOverAcquisitionResource( World world )
		{
			for( var i = 0; i < 4; ++i)
			{
				if( targetFaction.TotalAcquisitionResource[i] - startResources[i] < AquireResources[i] )
				{
					return false;
				}
			}

			return true;
		}
	}

	// ユニットを指定の数作成したら発動するイベント
	public class EnoughCreateUnitEvent : ConditionEvent
	{
		Faction targetFaction;

		/// <summary>
		/// count is the number of units of the kind gained since construction; preFrameCount is the
		/// kind's count at the previous check.
		/// </summary>
		int count          = 0;
		int preFrameCount  = 0;
		int targetCount    = 0;

		string targetName  = string.Empty;

		// イベントを作る
		public EnoughCreateUnitEvent( World world, Faction targetFaction, string targetName, int targetCount, int period = 1 )
		{
			this.world         = world;
			this.targetFaction = targetFaction;
			freq               = period;
			conditionWorld     = IsEnoughCreateUnit;
			this.targetName    = targetName;
			this.targetCount   = targetCount;
			preFrameCount      = targetFaction.UnitCountByKinds[targetName];
		}

		/// <summary>
		/// Only increases are added, and the baseline then moves to the current count, so a drop is
		/// never subtracted and a replacement counts again. Example: from a baseline of 3, a count
		/// of 5 adds 2; falling to 4 and returning to 5 adds 1 more, for a total of 3.
		/// </summary>
		bool IsEnoughCreateUnit( World world )
		{
			if( preFrameCount < targetFaction.UnitCountByKinds[targetName] )
			{
				count += targetFaction.UnitCountByKinds[targetName] - preFrameCount;
			}

			if( count >= targetCount )
			{
				return true;
			}

			preFrameCount = targetFaction.UnitCountByKinds[targetName];

			return false;
		}
	}

	// 指定の建物を指定の数作成したら発動するイベント
	public class EnoughCreateBuildingEvent : ConditionEvent
	{
		Faction targetFaction;

		int count           = 0;
		int targetCount    = 0;
		List<int> preFrameCounts = new List<int>();

		List<string> targetNames = new List<string>();

		// イベントを作る
		public EnoughCreateBuildingEvent( World world, Faction targetFaction, string targetName, int targetCount, int period = 1 )
		{
			this.world          = world;
			this.targetFaction  = targetFaction;
			freq                = period;
			conditionWorld      = IsEnoughCreateBuilding;
			targetNames.Add( targetName );
			this.targetCount    = targetCount;
			// The baseline starts at 0 instead of the current count, so buildings of this kind
			// that already exist are counted on the first check.
			preFrameCounts.Add( 0 );
		}

		// イベントを作る
		public EnoughCreateBuildingEvent( World world, Faction targetFaction, string[] targetNames, int targetCount, int period = 1 )
		{
			this.world          = world;
			this.targetFaction  = targetFaction;
			freq                = period;
			conditionWorld      = IsEnoughCreateBuilding;
			this.targetNames.AddRange( targetNames );
			this.targetCount    = targetCount;

			// Baselines here are the current counts, with 0 for kinds not yet in
			// BuildingCountByKinds, so only buildings made afterwards count.
			for( var i = 0; i < targetNames.Count(); ++i )
			{
				int num = 0;
				if( targetFaction.BuildingCountByKinds.TryGetValue( targetNames[i], out num ) )
				{
					preFrameCounts.Add( num );
				}
				else
				{
					preFrameCounts.Add( 0 );
				}
			}
		}

		/// <summary>
		/// Adds each kind's increase since its baseline and returns as soon as the running sum
		/// reaches targetCount, before the later kinds are read. Example: with a target of 3, where
		/// kind A rose by 1 and kind B by 2, the check triggers while handling B. A kind missing
		/// from the table adds nothing and keeps its baseline.
		/// </summary>
		bool IsEnoughCreateBuilding( World world )
		{
			for( var i = 0; i < targetNames.Count; ++i )
			{
				int num = 0;

				if( targetFaction.BuildingCountByKinds.TryGetValue( targetNames[i], out num ) )
				{
					if( preFrameCounts[i] < num )
					{
						count += targetFaction.BuildingCountByKinds[targetNames[i]] - preFrameCounts[i];
					}
				}


				if( count >= targetCount )
				{
					return true;
				}

				if( targetFaction.BuildingCountByKinds.TryGetValue( targetNames[i], out num ) )
				{
					preFrameCounts[i] = num;
				}
			}

			return false;
		}
	}

	// 人口の上限に達したら発動するイベント
	public class OverPopulationEvent : ConditionEvent
	{
		protected int targetPopulation;
		protected Faction targetFaction;

		public OverPopulationEvent( World world, Faction targetFaction, int targetPopulation, int period )
		{
			this.world         = world;
			this.targetFaction = targetFaction;
			freq               = period;
			conditionWorld     = IsOverPopulation;
			this.targetPopulation = targetPopulation;
		}

		/// <summary>
		/// Virtual so that a subclass can change the measure; the delegate assigned in the
		/// constructor binds to the override.
		/// </summary>
		protected virtual bool IsOverPopulation( World world )
		{
			if( targetFaction.Population >= targetPopulation )
			{
				return true;
			}

			return false;
		}
	}

	// 人口の上限に達したら(作業ユニットを除く)発動するイベント
	public class OverPopulationWhereSoldiersEvent : OverPopulationEvent
	{
		public OverPopulationWhereSoldiersEvent( World world, Faction targetFaction, int targetPopulation, int period )
			: base( world, targetFaction, targetPopulation, period )
		{
		}

		/// <summary>
		/// Counts the faction's units whose parameter has exactly the Worker type, since the
		/// full-name comparison does not match subclasses, and subtracts that count from
		/// Population. Example: a Population of 30 with 6 workers is compared as 24.
		/// </summary>
		protected override bool IsOverPopulation( World world )
		{
			// 作業ユニットを調べる
			int workerPopulation = world.UnitManager.Units.Where( b => b.faction == targetFaction && 
			                                                           b.Parameter.GetType().FullName == typeof(thrts3.Parameter.Unit.Worker).FullName ).Count();

			// 除いた数を調べる
			int population = targetFaction.Population - workerPopulation;

			if( population >= targetPopulation )
			{
				return true;
			}

			return false;
		}
	}
}
