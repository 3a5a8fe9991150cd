using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ace;
using thrts3.Network;
using thrts3.Scene;
using Xunit;

namespace thrts3.Tests.Com
{
	/// <summary>
	/// Computer players in an offline game started as the launcher starts it (Main.CreateScene).
	/// </summary>
	[Collection("Game")]
	public class ComTests
	{
		[Fact]
		public void ComputerHomeCenterProducesWorkersFromItsPresses()
		{
			// Program.RunPlain's players; the plain map gives every faction a home center.
			var (game, world) = Game.GameTests.Start("thrts3.PlainMission");
			for (int i = 0; i < 3000 && game.State != GameState.Playing; i++) ace.Engine.Update();

			// The computer pays for a worker (50 of resource 0) from what it has, as a mission supplies its enemies.
			var com = world.Factions[1];
			com.Resources[0] = 100;
			var center = world.BuildingManager.Buildings.Single(b => b.faction == com);
			var created = new List<Unit>();
			center.UnitCreated += (b, u) => created.Add(u);
			for (int i = 0; i < 20000 && created.Count == 0; i++) ace.Engine.Update();
			game.Terminate();
			ace.Engine.Terminate();

			// Worker's making time is 15 s of 20 model ticks; 12 workers and a scout stood at the start.
			var unit = Assert.Single(created);
			Assert.Equal("thrts3.Parameter.Unit.Worker", unit.Parameter.GetType().FullName);
			Assert.Same(com, unit.faction);
			Assert.InRange(world.CurrentTime, 300, 340);
			Assert.Equal(15, com.Supply);
		}

		[Fact]
		public void Story2sEnemySquaresProduceUnitsOnceItIsAttackedAndSendThemAtThePlayersBuildings()
		{
			// Clicks through 2-1, 2-2, 2-3 and, after the hit below, 2-4 (a later click only selects on the field).
			var created = new List<Unit>();
			var targets = new Dictionary<Unit, Building>();
			var (world, _) = Story.StoryTests.Play(2, 2400, "1 mouse 640 360\n310 left push\n312 left release\n610 left push\n612 left release\n1300 left push\n1302 left release\n1500 left push\n1502 left release\n1600 left push\n1602 left release\n", (w, frame) =>
			{
				if (frame == 1400)
				{
					// The squares make a Lancer in 20 model ticks rather than 15 s, as the mission cuts its own making times.
					w.Factions[1].UnitParameters["thrts3.Parameter.Unit.Lancer"].MakingTime = 20;
					foreach (var square in w.BuildingManager.Buildings.Where(b => b.faction == w.Factions[1] && b.Parameter.GetType().Name == "InfantrySquareEast"))
						square.UnitCreated += (b, u) => created.Add(u);
					// A faction-1 archer loses HP: the battle starts.
					w.UnitManager.Units.First(u => u.faction == w.Factions[1] && u.Parameter.GetType().Name == "Archer").HP -= 1;
				}
				foreach (var u in created.ToArray())
					if (!targets.ContainsKey(u) && u.OrderEnagaging is UnitOrderMove move && move.IsAttackMoveMode) targets[u] = move.TargetBuilding;
			});

			// Each square paid for two Lancers from the mission's 100 and, with two of them idle, sent them at the home center.
			Assert.Equal(4, created.Count);
			Assert.All(created, u => Assert.Equal("thrts3.Parameter.Unit.Lancer", u.Parameter.GetType().FullName));
			Assert.All(created, u => Assert.Same(world.Factions[1], u.faction));
			Assert.Equal(created, targets.Keys);
			Assert.All(targets.Values, b => Assert.Equal("thrts3.Parameter.Building.Heroine.HomeCenter", b.Parameter.GetType().FullName));
			Assert.All(targets.Values, b => Assert.Same(world.Factions[0], b.faction));
		}
	}
}
