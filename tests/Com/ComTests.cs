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
	}
}
