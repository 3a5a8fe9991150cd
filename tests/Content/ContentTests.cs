using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ace;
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

		static string[] NamesOf<T>()
		{
			return content.GetTypes().Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
				.Select(t => t.FullName).ToArray();
		}

		[Fact]
		public void EveryFactionMissionAndMapIsMadeThroughTheCache()
		{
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

			var heroine = Cache.GetCache<FactionParameter>("thrts3.Parameter.Faction.Heroine").Create();
			Assert.Equal("主人公", heroine.Name);
			Assert.Equal("thrts3.VS.HeroineCom", heroine.Com);
			Assert.Contains("thrts3.Parameter.Unit.Heroine.Marisa", heroine.Units);
			Assert.Contains("thrts3.Parameter.Building.Heroine.HomeCenter", heroine.Buildings);

			var marisa = Cache.GetCache<UnitParameter>("thrts3.Parameter.Unit.Heroine.Marisa").Create();
			Assert.Equal(540.0, marisa.HP);
			Assert.Equal(50, marisa.Costs[(int)Resource.Kind.Point]);
			Assert.NotEmpty(marisa.Spells);

			var archer = Cache.GetCache<BulletParameter>("thrts3.Parameter.Bullet.BulletArcher").Create();
			Assert.Equal(BulletDamageType.Physical, archer.DamageType);
			Assert.Equal(new[] { "槍兵", "翼兵", "騎兵" }, archer.DamageBonus.Select(b => b.name));

			var vs = Cache.GetCache<Mission>("thrts3.VSMission").Create();
			Assert.Equal(MissionMode.VS, vs.Mode);
			Assert.Equal(new[] { "thrts3.Parameter.Faction.Heroine" }, vs.SelectableFactions);

			var main01 = Cache.GetCache<Mission>("thrts3.Story.Main01").Create();
			Assert.Equal("thrts3/Map/Story/Main01Map.map", Cache.GetCache<MapParameter>(main01.SelectableMaps[0]).Create().ParameterFilePath);
			Assert.Equal("平原", Cache.GetCache<MapParameter>("thrts3.Parameter.Map.Plain").Create().Name);
		}

		[Fact]
		public void EveryGeneratedMapGivesTheSameSizeForTheSameRequest()
		{
			var generators = NamesOf<MapParameter>().Select(n => Cache.GetCache<MapParameter>(n).Create())
				.Where(m => m.GetType().GetMethod("Generate").DeclaringType != typeof(MapParameter)).ToArray();
			Assert.Equal(6, generators.Length);

			foreach (var map in generators)
			{
				foreach (var request in new[] { MapSize.Standard, MapSize.Large, MapSize.Huge })
				{
					// The first thing a generator yields is the map size, before it touches the world.
					var size = (Vector2DI)map.Generate(null, request, 0).First();
					var expected = request == MapSize.Standard ? 192 : request == MapSize.Large ? 256 : 512;
					Assert.Equal(expected, size.X);
					Assert.Equal(expected, size.Y);
				}
			}
		}

		[Theory]
		[InlineData("thrts3.Parameter.Faction.Heroine", "thrts3.Parameter.Building.Heroine.HomeCenter")]
		[InlineData("thrts3.Parameter.Faction.Kishinjyou", "thrts3.Parameter.Building.Kishinjyou.HomeCenter")]
		public void TheWorkerBuildsItsFactionsHomeCenter(string faction, string homeCenter)
		{
			var worker = Cache.GetCache<UnitParameter>("thrts3.Parameter.Unit.Worker").Create();
			worker.Inheritance(faction);

			Assert.Contains(homeCenter, worker.BuildingsMade);
			Assert.Equal(homeCenter, worker.ButtonParameters.Last(b => b.TargetParameter.EndsWith("HomeCenter")).TargetParameter);
		}
	}
}
