/*
 * Loads the content assembly from the folder the tests run in and checks that each faction,
 * mission and map type in it can be made through Script.Cache. It follows the names each faction
 * and mission lists down to their units, bullets, buildings, maps and factions. The constructor
 * initializes the cache with that assembly before each test, so no test depends on cache state
 * left by another.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using thrts3.Script;
using Xunit;

namespace thrts3.Tests.Content
{
	/// <summary>
	/// Tests of the content (thrts3System.dll), loaded by file name as the launcher loads it, with its
	/// factions, missions and maps made through Script.Cache.
	/// </summary>
	[Collection("Script.Cache")]
	public class ContentTests
	{
		static readonly Assembly content = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "thrts3System.dll"));

		public ContentTests()
		{
			Cache.Initialize(new[] { content });
		}

		/// <summary>
		/// Only concrete types with a public parameterless constructor are listed, since those are
		/// the ones the cache is asked to create by name.
		/// </summary>
		static string[] NamesOf<T>()
		{
			return content.GetTypes().Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
				.Select(t => t.FullName).ToArray();
		}

		[Fact]
		public void EveryFactionMissionAndMapIsMadeThroughTheCache()
		{
			// Create is the check itself: a listed name the cache cannot resolve, or a constructor
			// that throws, fails the test.
			foreach (var name in NamesOf<FactionParameter>())
			{
				var faction = Cache.GetCache<FactionParameter>(name).Create();
				foreach (var unitName in faction.Units)
				{
					var unit = Cache.GetCache<UnitParameter>(unitName).Create();
					foreach (var bullet in unit.Bullets) Cache.GetCache<BulletParameter>(bullet).Create();
				}
				foreach (var buildingName in faction.Buildings) Cache.GetCache<BuildingParameter>(buildingName).Create();
			}
			foreach (var name in NamesOf<Mission>())
			{
				var mission = Cache.GetCache<Mission>(name).Create();
				Assert.NotEmpty(mission.SelectableMaps);
				foreach (var map in mission.SelectableMaps) Cache.GetCache<MapParameter>(map).Create();
				foreach (var faction in mission.SelectableFactions) Cache.GetCache<FactionParameter>(faction).Create();
			}
			foreach (var name in NamesOf<MapParameter>()) Cache.GetCache<MapParameter>(name).Create();
		}

		[Theory]
		[InlineData("thrts3.Parameter.Faction.Heroine", "thrts3.Parameter.Building.Heroine.HomeCenter")]
		[InlineData("thrts3.Parameter.Faction.Kishinjyou", "thrts3.Parameter.Building.Kishinjyou.HomeCenter")]
		public void TheWorkerBuildsItsFactionsHomeCenter(string faction, string homeCenter)
		{
			var worker = Cache.GetCache<UnitParameter>("thrts3.Parameter.Unit.Worker").Create();
			// The test expects Inheritance with the faction's name to put that faction's home
			// center in BuildingsMade and also as the last button whose target ends in HomeCenter.
			worker.Inheritance(faction);

			Assert.Contains(homeCenter, worker.BuildingsMade);
			Assert.Equal(homeCenter, worker.ButtonParameters.Last(b => b.TargetParameter.EndsWith("HomeCenter")).TargetParameter);
		}
	}
}
