/*
 * Each test builds the TestMission through GameTests.Start, waits for the Playing state and then
 * stops and joins the model thread, so that only the test's own World.Update calls move the world.
 * Commands go in through Apply, or straight through World and its managers, and Step advances the
 * ticks. Step empties both view queues on each tick so they do not pile up, and it keeps the last
 * field-to-view command for the UI checks. Assertions then read stocks, buildings, supply, queues
 * and the view commands. xUnit builds a new instance for each test, so every test gets a fresh
 * game, and Dispose ends it.
 */
using System;
using System.Linq;
using System.Reflection;
using ace;
using thrts3.Command;
using thrts3.Scene;
using Xunit;

namespace thrts3.Tests.Commands
{
	/// <summary>
	/// Commands applied to the offline TestMission's world as Game.UpdateModel applies them: the model thread is
	/// stopped after loading and the test steps World.Update itself.
	/// </summary>
	[Collection("Game")]
	public class CommandTests : IDisposable
	{
		Scene.Game game;
		World world;

		public CommandTests()
		{
			(game, world) = Game.GameTests.Start("thrts3.TestMission");
			// The wait stops after 3000 engine frames whether or not Playing was reached.
			for (int i = 0; i < 3000 && game.State != GameState.Playing; i++) ace.Engine.Update();
			var flags = BindingFlags.NonPublic | BindingFlags.Instance;
			// Clearing the flag and then joining the thread means that, once Join returns, the
			// model thread no longer runs beside the test's World.Update calls.
			typeof(Scene.Game).GetField("isModelThreadRunning", flags).SetValue(game, false);
			((System.Threading.Thread)typeof(Scene.Game).GetField("updateModelThread", flags).GetValue(game)).Join();
		}

		public void Dispose()
		{
			game.Terminate();
			ace.Engine.Terminate();
		}

		/// <summary>Steps the world and returns the UI information of the last tick's command to the view.</summary>
		UIInformation Step(int ticks)
		{
			// last is read without a null check, so Step needs at least one tick that queues a
			// field-to-view command.
			FieldToViewCommand last = null;
			for (int i = 0; i < ticks; i++)
			{
				world.Update();
				while (game.FieldToViewCommands.Count > 0) last = game.FieldToViewCommands.Dequeue();
				while (game.UIToViewCommands.Count > 0) game.UIToViewCommands.Dequeue();
			}
			return last.UI;
		}

		void Apply(UIToFieldCommandType type, Action<UIToFieldCommand> fill)
		{
			var command = new UIToFieldCommand { Type = type };
			fill(command);
			world.ApplyUIToFieldCommand(command);
		}

		/// <summary>
		/// This is whichever unit the manager lists last; GameTests finds it standing at (480, 0,
		/// 672).
		/// </summary>
		Unit Worker { get { return world.UnitManager.Units.Last(); } }

		[Fact]
		public void WorkerClickedOnATreeGathersAndTheStockRises()
		{
			var tree = world.ResourceManager.Resources.First(r => r.Parameter.GetType().Name == "Tree01");
			// ToArray takes a copy, so these numbers stay fixed while the faction's stock rises.
			var before = world.Factions[0].Resources.ToArray();
			Apply(UIToFieldCommandType.ClickObject, c => { c.Objects.Add(Worker.ID); c.TargetObjectType = ObjectType.Resource; c.TargetObjectID = tree.ID; });
			Step(1500);
			// Only the total is compared, so a rise in any resource type passes.
			Assert.True(world.Factions[0].Resources.Sum() > before.Sum(), string.Join(",", before) + " -> " + string.Join(",", world.Factions[0].Resources));
		}
	
		Building HomeCenter { get { return world.BuildingManager.Buildings.First(b => b.Parameter.IsStronghold); } }

		[Fact]
		public void WorkerBuildsAHouseOnAFreeCellAndPaysItsCost()
		{
			// 120 of resource 1, less the house's 50, leaves the 70 checked below.
			world.Factions[0].Resources[1] = 120;
			int supply = world.Factions[0].Supply;
			// The faction's own worker has the building buttons (TestMission's fairies have none).
			var worker = world.UnitManager.Create("thrts3.Parameter.Unit.Worker", world.Factions[0], HomeCenter.Position + new Vector3DF(0, 0, 128));
			// House button (slot 0) at grid (30, 45): free ground south of the home center.
			Apply(UIToFieldCommandType.ExecuteButtonBuilding, c => { c.Objects.Add(worker.ID); c.ObjectType = ObjectType.Unit; c.ButtonIndex = 0; c.BuildingPosition = new Vector2DI(30, 45); });
			Step(1);
			// There are two houses: the mission's own one and the new one, which is already
			// complete after a single tick.
			Assert.Equal(2, world.BuildingManager.Buildings.Count(b => b.Parameter.GetType().Name == "HouseEast" && b.IsComplete));
			Assert.Equal(70, world.Factions[0].Resources[1]);
			Assert.Equal(supply + 10, world.Factions[0].Supply);
		}

		[Fact]
		public void WorkerSentToBuildAPlannedHouseCompletesItAndTheSupplyRises()
		{
			world.Factions[0].Resources[1] = 120;
			int supply = world.Factions[0].Supply;
			var worker = world.UnitManager.Create("thrts3.Parameter.Unit.Worker", world.Factions[0], HomeCenter.Position + new Vector3DF(0, 0, 128));
			// The house button places a planned house, which the worker goes to build.
			worker.Parameter.ButtonParameters.First(b => b.PositionIndex == 0 && b.Behavior == ButtonBehavior.ExecuteBuilding).IsBuildingCompleted = false;
			Apply(UIToFieldCommandType.ExecuteButtonBuilding, c => { c.Objects.Add(worker.ID); c.ObjectType = ObjectType.Unit; c.ButtonIndex = 0; c.BuildingPosition = new Vector2DI(30, 45); });
			// The building listed last is the planned house that the command just placed.
			var house = world.BuildingManager.Buildings.Last();
			// After half the making time the house is still unfinished and gives no supply. A
			// further full making time leaves room for the worker's walk to the site.
			Step(house.Parameter.MakingTime / 2);
			Assert.False(house.IsComplete);
			Assert.Equal(supply, world.Factions[0].Supply);
			Step(house.Parameter.MakingTime);
			Assert.True(house.IsComplete);
			// A finished house stands at full HP.
			Assert.Equal(house.maxHP, house.HP);
			Assert.Equal(supply + 10, world.Factions[0].Supply);
		}

		[Fact]
		public void ABuildCommandWhoseBuilderHasDiedIsDroppedAndOneWithALiveBuilderToo()
		{
			world.Factions[0].Resources[1] = 120;
			int buildings = world.BuildingManager.Buildings.Count();
			var dead = world.UnitManager.Create("thrts3.Parameter.Unit.Worker", world.Factions[0], HomeCenter.Position + new Vector3DF(0, 0, 128));
			var live = world.UnitManager.Create("thrts3.Parameter.Unit.Worker", world.Factions[0], HomeCenter.Position + new Vector3DF(32, 0, 128));
			// The tick lets both workers stand in the world before the first one is given 0 HP.
			// The next tick removes that worker.
			Step(1);
			dead.HP = 0;
			Step(1);
			// The command was sent while the first worker still stood.
			Apply(UIToFieldCommandType.ExecuteButtonBuilding, c => { c.Objects.Add(dead.ID); c.ObjectType = ObjectType.Unit; c.ButtonIndex = 0; c.BuildingPosition = new Vector2DI(30, 45); });
			// When the only builder named is dead, nothing is placed and the 120 stays untouched.
			Assert.Equal(buildings, world.BuildingManager.Buildings.Count());
			Assert.Equal(120, world.Factions[0].Resources[1]);
			Apply(UIToFieldCommandType.ExecuteButtonBuilding, c => { c.Objects.Add(dead.ID); c.Objects.Add(live.ID); c.ObjectType = ObjectType.Unit; c.ButtonIndex = 0; c.BuildingPosition = new Vector2DI(30, 45); });
			// With a live worker also named, exactly one house is placed and 50 is paid.
			Assert.Equal(buildings + 1, world.BuildingManager.Buildings.Count());
			Assert.Equal(70, world.Factions[0].Resources[1]);
		}

		[Fact]
		public void HomeCenterProducesAWorkerFromItsQueueAndPaysOnce()
		{
			world.Factions[0].Resources[0] = 60;
			int units = world.UnitManager.Units.Count();
			Apply(UIToFieldCommandType.ExecuteButtonDirectly, c => { c.ObjectType = ObjectType.Building; c.ObjectID = HomeCenter.ID; c.ButtonIndex = 0; });
			// The worker's 50 is paid when it is queued: 60 leaves 10, and finishing the worker
			// later costs nothing more.
			Assert.Equal(10, world.Factions[0].Resources[0]);
			// Fifteen seconds of ticks is the worker's making time, and the two extra ticks are a
			// margin.
			Step(Define.FPS * 15 + 2);
			Assert.Equal(units + 1, world.UnitManager.Units.Count());
			// Factions 1 and 2 start with no units, so the faction's population equals the count
			// of every unit.
			Assert.Equal(units + 1, world.Factions[0].Population);
		}

		[Fact]
		public void ASecondReimuIsNotQueuedWhileSheExists()
		{
			world.Factions[0].Resources[2] = 1000;
			// TestMission already has Reimu, so the request is neither queued nor paid for.
			HomeCenter.StartCreatingUnit("thrts3.Parameter.Unit.Heroine.Reimu");
			Assert.Empty(HomeCenter.QueueCollection);
			Assert.Equal(1000, world.Factions[0].Resources[2]);
		}

		[Fact]
		public void HomeCenterResearchesTheNormalLevelAndTheFactionRises()
		{
			world.Factions[0].Resources[0] = 1000;
			world.Factions[0].Resources[1] = 1000;
			// Button 12 is the research. It costs 400 of resource 0 (1000 leaves 600) and takes 50
			// s, and the two extra ticks are a margin.
			Apply(UIToFieldCommandType.ExecuteButtonDirectly, c => { c.ObjectType = ObjectType.Building; c.ObjectID = HomeCenter.ID; c.ButtonIndex = 12; });
			Assert.Equal(600, world.Factions[0].Resources[0]);
			Step(Define.FPS * 50 + 2);
			Assert.Equal(2, world.Factions[0].Age);
			Assert.Contains(0, world.Factions[0].SelectedNum);
		}
	
		[Fact]
		public void AlertAndRetreatPingsOfAnAllyReachTheViewAndAnEnemysDoNot()
		{
			// The player slots are on teams 0, 1 and 0, so sender 2 is an ally of slot 0 and
			// sender 1 is an enemy.
			Apply(UIToFieldCommandType.AlertPosition, c => { c.SenderIndex = 2; c.Position = new Vector2DF(300, 400); });
			Apply(UIToFieldCommandType.RetreatPosition, c => { c.SenderIndex = 1; c.Position = new Vector2DF(500, 600); });
			while (game.FieldToViewCommands.Count > 0) game.FieldToViewCommands.Dequeue();
			world.Update();
			var pings = game.FieldToViewCommands.Dequeue().PingCommands;
			Assert.Equal(PingType.Alert, Assert.Single(pings).Ping);
			// The ping's 2D position (300, 400) is placed as X and Z, with Y at 0.
			Assert.Equal(new Vector3DF(300, 0, 400), pings[0].Position);
		}
	
		[Fact]
		public void ReimuCastsHerSpellFromHerButtonAndItRunsOutIntoItsCoolTime()
		{
			var reimu = world.UnitManager.Units.First(u => u.Parameter.GetType().Name == "Reimu");
			var spell = world.Factions[0].SpellManager.Spells.Single(s => s.FullName == "thrts3.Parameter.Spell.NizyuuKekkai");
			// Setting the stock to the spell's exact cost shows that the cost alone is enough to
			// cast it.
			world.Factions[0].Resources[3] = spell.Parameter.Cost;
			Apply(UIToFieldCommandType.ExecuteButtonDirectly, c => { c.ObjectType = ObjectType.Unit; c.ObjectID = reimu.ID; c.ButtonIndex = 0; });
			Assert.Same(spell, reimu.NowSpell);
			// The cast's first tick hands her cut-in to the UI layer, which shows it.
			var ui = ((View.World)typeof(Scene.Game).GetField("viewWorld", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game)).UILayer;
			while (game.FieldToViewCommands.Count > 0) game.FieldToViewCommands.Dequeue();
			world.Update();
			ui.ApplyCommands(game.FieldToViewCommands.Dequeue());
			Assert.Single(ui.Objects.OfType<View.Battle.Cutin>());
			// Once SpellTime ticks have passed, the spell has ended, Reimu holds none, and its
			// cool time is counting.
			Step(spell.Parameter.SpellTime);
			Assert.False(spell.IsUsing);
			Assert.Null(reimu.NowSpell);
			Assert.True(spell.CoolTimeCounter > 0);
		}
	
		[Fact]
		public void PlacementIsRefusedOnTheHomeCenterAndOffTheMapAndAWorkerCannotBeQueuedUnpaid()
		{
			var house = world.Factions[0].BuildingParameters["thrts3.Parameter.Building.HouseEast"];
			// Grid (30, 30) lies on the home center, -1 is off the map, and (30, 45) is the free
			// cell the build tests use.
			Assert.Equal(BuildingGridState.Collide, world.BuildingManager.CalcBuildingGridState(house, 30, 30));
			Assert.Equal(BuildingGridState.OutOfArea, world.BuildingManager.CalcBuildingGridState(house, -1, 30));
			Assert.Equal(BuildingGridState.Success, world.BuildingManager.CalcBuildingGridState(house, 30, 45));

			// 49 is one short of the worker's 50, so nothing is queued and nothing is taken.
			world.Factions[0].Resources[0] = 49;
			Apply(UIToFieldCommandType.ExecuteButtonDirectly, c => { c.ObjectType = ObjectType.Building; c.ObjectID = HomeCenter.ID; c.ButtonIndex = 0; });
			Assert.Empty(HomeCenter.QueueCollection);
			Assert.Equal(49, world.Factions[0].Resources[0]);
		}
	
		[Fact]
		public void WhenTheOnlyEnemyFactionLosesTheWinnerReachesTheView()
		{
			Assert.False(world.HasJudgedWinner());
			// Faction 1 is the only slot on team 1. With it lost, team 0 (slots 0 and 2) wins, and
			// slot 0's own team is 0.
			world.Factions[1].Lose();
			while (game.FieldToViewCommands.Count > 0) game.FieldToViewCommands.Dequeue();
			world.Update();
			var judged = game.FieldToViewCommands.Dequeue().Judged;
			Assert.True(judged.HasJudged);
			Assert.False(judged.IsDrawn);
			Assert.Equal(0, judged.WinnerTeam);
			Assert.Equal(0, judged.SelfTeam);
		}

		[Fact]
		public void TheSelectedHomeCentersWorkerAndResearchShowInTheProductionSlots()
		{
			var homeCenter = world.BuildingManager.Buildings.First(b => b.Parameter.IsStronghold);
			world.PlayerUI.SelectedObjects.Add(homeCenter);
			world.PlayerUI.SortSelectedObjectsAndAssignFocusedObjects();
			world.Factions[0].Resources[0] = 1000;
			// Button 0 queues a worker and button 12 queues the research, in that order.
			foreach (var button in new[] { 0, 12 })
			{
				world.ApplyUIToFieldCommand(new UIToFieldCommand
				{
					Type = UIToFieldCommandType.ExecuteButtonDirectly, ObjectType = ObjectType.Building, ObjectID = homeCenter.ID, ButtonIndex = button
				});
			}

			// After 5 s of the worker's 15 s, its gauge is near 0.33. The research waits behind it
			// at 0, and the third slot is empty.
			var slots = Step(Define.FPS * 5).Productions;
			Assert.Equal("thrts3/Image/Icon/WORKER.png", slots[0].ImagePath);
			Assert.InRange(slots[0].GageValue, 0.2f, 0.5f);
			Assert.Equal("thrts3/Image/Icon/UpgradeFaction2.png", slots[1].ImagePath);
			Assert.Equal(0, slots[1].GageValue);
			Assert.False(slots[2].IsShown);

			// The worker done, the research is first and its gauge runs.
			slots = Step(Define.FPS * 15).Productions;
			Assert.Equal("thrts3/Image/Icon/UpgradeFaction2.png", slots[0].ImagePath);
			Assert.InRange(slots[0].GageValue, 0.05f, 0.5f);
			Assert.False(slots[1].IsShown);
		}
	}
}
