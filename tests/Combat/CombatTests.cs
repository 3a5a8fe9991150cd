using System;
using System.Linq;
using System.Reflection;
using ace;
using thrts3.Command;
using thrts3.Scene;
using Xunit;

namespace thrts3.Tests.Combat
{
	/// <summary>
	/// Combat in the offline TestMission (faction 0 has Reimu, two fairies, a home center and a house; factions 1
	/// and 2 start with nothing): the model thread is stopped after loading and the test steps World.Update itself,
	/// as Game.UpdateModel does.
	/// </summary>
	[Collection("Game")]
	public class CombatTests : IDisposable
	{
		Scene.Game game;
		World world;

		public CombatTests()
		{
			(game, world) = Game.GameTests.Start("thrts3.TestMission");
			for (int i = 0; i < 3000 && game.State != GameState.Playing; i++) ace.Engine.Update();
			var flags = BindingFlags.NonPublic | BindingFlags.Instance;
			typeof(Scene.Game).GetField("isModelThreadRunning", flags).SetValue(game, false);
			((System.Threading.Thread)typeof(Scene.Game).GetField("updateModelThread", flags).GetValue(game)).Join();
		}

		public void Dispose()
		{
			game.Terminate();
			ace.Engine.Terminate();
		}

		void Step(Func<bool> until, int ticks)
		{
			for (int i = 0; i < ticks && !until(); i++)
			{
				world.Update();
				while (game.FieldToViewCommands.Count > 0) game.FieldToViewCommands.Dequeue();
				while (game.UIToViewCommands.Count > 0) game.UIToViewCommands.Dequeue();
			}
		}

		Unit Reimu { get { return world.UnitManager.Units.First(u => u.Parameter.GetType().Name == "Reimu"); } }

		Unit Lancer(Vector3DF position)
		{
			return world.UnitManager.Create("thrts3.Parameter.Unit.Lancer", world.Factions[1], position);
		}

		[Fact]
		public void ReimuOrderedOntoAnEnemyOutOfRangeChasesAndShootsItUntilItLeavesTheWorld()
		{
			// 240 away: beyond her range (160) and the lancer's (40), which stands idle.
			var start = Reimu.Position;
			var enemy = Lancer(start + new Vector3DF(240, 0, 0));
			var command = new UIToFieldCommand { Type = UIToFieldCommandType.ClickObject, TargetObjectType = ObjectType.Unit, TargetObjectID = enemy.ID };
			command.Objects.Add(Reimu.ID);
			world.ApplyUIToFieldCommand(command);

			Step(() => !enemy.Exists(), 600);
			Assert.False(enemy.Exists());
			Assert.Null(world.UnitManager.GetUnit(enemy.ID));
			Assert.DoesNotContain(enemy, world.UnitManager.Units);
			Assert.True(Reimu.Position.X > start.X + 50, Reimu.Position.ToString());
		}

		[Fact]
		public void ReimuAttackMovingToAnEnemyHouseStopsToShootAnEnemyOnTheWayAndGoesOn()
		{
			var reimu = Reimu;
			var start = reimu.Position;
			var house = world.BuildingManager.Create("thrts3.Parameter.Building.HouseEast", world.Factions[1], new Vector2DI((int)start.X / 16 + 40, (int)start.Z / 16), 10000000);
			var enemy = Lancer(start + new Vector3DF(240, 0, 0));
			world.UnitManager.ClickObject(new[] { reimu.ID }, house, false, true);

			Step(() => !enemy.Exists(), 600);
			Assert.False(enemy.Exists());
			Assert.True(reimu.Position.X < start.X + 240, reimu.Position.ToString());
			Step(() => reimu.Position.X > start.X + 300, 200);
			Assert.True(reimu.Position.X > start.X + 300, reimu.Position.ToString());
		}

		[Fact]
		public void ReimuChasingAnEnemyThatRunsWithoutAnOrderOfHersTurnsOnACloserOne()
		{
			// The runner, in her range (160) when she takes it as her target, runs east, and she chases it with no order of
			// hers. The other stands off her path: farther than the runner at first, nearer once she chases.
			var reimu = Reimu;
			var start = reimu.Position;
			var runner = Lancer(start + new Vector3DF(150, 0, 0));
			var other = Lancer(start + new Vector3DF(150, 0, 120));
			world.UnitManager.ClickPosition(new[] { runner.ID }, start + new Vector3DF(1000, 0, 0), false);

			Step(() => other.HP < other.maxHP, 150);
			// She turned on it before she passed the runner's start.
			Assert.True(other.HP < other.maxHP, reimu.Position.ToString());
			Assert.True(reimu.Position.X < start.X + 150, reimu.Position.ToString());
		}

		[Fact]
		public void AnIdleEnemyHitsReimuInRangeForItsAttackLessHerMeleeDefence()
		{
			// Lancer: Attack 12, melee; Reimu: DEF 0.1, 700 HP; 12 x 0.9 = 10.8 is rounded up.
			var reimu = Reimu;
			Lancer(reimu.Position + new Vector3DF(30, 0, 0));
			Step(() => reimu.HP < 700, 100);
			Assert.Equal(700 - 11, reimu.HP);
		}

		[Fact]
		public void AFactionLeftWithNothingLosesAndTheWinnerIsJudged()
		{
			var enemy = world.Factions[1];
			int supply = enemy.ActualMaxSupply;
			var house = world.BuildingManager.Create("thrts3.Parameter.Building.HouseEast", enemy, new Vector2DI(60, 60), 10000000);
			var lancer = Lancer(house.Position + new Vector3DF(0, 0, 64));
			Step(() => false, 1);

			// A finished building that falls gives its supply back; the lancer still stands.
			house.HP = 0;
			Step(() => false, 1);
			Assert.False(house.Exists());
			Assert.Equal(supply, enemy.ActualMaxSupply);
			Assert.False(world.HasJudgedWinner());

			var tile = new Vector2DI((int)(lancer.Position.X / 16), (int)(lancer.Position.Z / 16));
			Assert.True(world.Map.IsShownArea(enemy, tile));
			world.PlayerUI.IncObject(lancer, false);
			world.PlayerUI.SortSelectedObjectsAndAssignFocusedObjects();
			lancer.HP = 0;
			Step(() => false, 1);
			// It leaves the player's selection, and its sight leaves the map.
			Assert.Empty(world.PlayerUI.FocusedObjects);
			Assert.False(world.Map.IsShownArea(enemy, tile));
			Assert.Equal(FactionState.Lose, enemy.State);
			// Faction 2 never had anything: it was not left with nothing, and team 0 wins.
			Assert.Equal(FactionState.Normal, world.Factions[2].State);
			Assert.Equal(0, world.GetWinner());
		}
	}
}
