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
			// Program.RunPlain's players: slot 0 is the only human; the plain map gives every faction a home center.
			var param = new InitializationParameter { Mission = "thrts3.PlainMission", TheNumberOfTeam = 2 };
			param.PlayerParameters = new[] { 0, 1, 0 }.Select((team, i) => new InitializationParameter.PlayerParameter
			{
				Name = "プレイヤー" + (i + 1), Faction = "thrts3.Parameter.Faction.Heroine", Team = team, IsHuman = i == 0
			}).ToArray();
			var content = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "thrts3System.dll"));

			Environment.SetEnvironmentVariable("ACE_PRINT_EVERY", null);
			Environment.SetEnvironmentVariable("ACE_INPUT", null);
			Environment.SetEnvironmentVariable("ACE_FRAMES", null);
			Assert.True(ace.Engine.Initialize("test", 1280, 720, new EngineOption()));
			var game = (Scene.Game)Main.CreateScene(new Renderer.RenderSettings(), new ConnectorForOffline(), 0, param, new[] { content });
			ace.Engine.ChangeSceneWithTransition(game, new TransitionFade(0, 0));
			var world = (World)typeof(Scene.Game).GetField("world", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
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
