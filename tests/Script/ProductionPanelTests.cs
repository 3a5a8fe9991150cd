using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ace;
using thrts3.Command;
using thrts3.Network;
using thrts3.Scene;
using Xunit;

namespace thrts3.Tests.Script
{
	/// <summary>
	/// The offline TestMission's world stepped by the test (the model thread stopped after loading), with the home
	/// center selected as a click on it selects it.
	/// </summary>
	[Collection("Game")]
	public class ProductionPanelTests : IDisposable
	{
		Scene.Game game;
		World world;

		public ProductionPanelTests()
		{
			var param = new InitializationParameter { Mission = "thrts3.TestMission", TheNumberOfTeam = 2 };
			param.PlayerParameters = new[] { 0, 1, 0 }.Select((team, i) => new InitializationParameter.PlayerParameter
			{
				Name = "P" + (i + 1), Faction = "thrts3.Parameter.Faction.Heroine", Team = team, IsHuman = i == 0
			}).ToArray();
			var content = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "thrts3System.dll"));
			Environment.SetEnvironmentVariable("ACE_PRINT_EVERY", null);
			Environment.SetEnvironmentVariable("ACE_INPUT", null);
			Environment.SetEnvironmentVariable("ACE_FRAMES", null);
			ace.Engine.Initialize("test", 1280, 720, new EngineOption());
			game = (Scene.Game)Main.CreateScene(new Renderer.RenderSettings(), new ConnectorForOffline(), 0, param, new[] { content });
			ace.Engine.ChangeSceneWithTransition(game, new TransitionFade(0, 0));
			for (int i = 0; i < 3000 && game.State != GameState.Playing; i++) ace.Engine.Update();
			var flags = BindingFlags.NonPublic | BindingFlags.Instance;
			world = (World)typeof(Scene.Game).GetField("world", flags).GetValue(game);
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
			FieldToViewCommand last = null;
			for (int i = 0; i < ticks; i++)
			{
				world.Update();
				while (game.FieldToViewCommands.Count > 0) last = game.FieldToViewCommands.Dequeue();
				while (game.UIToViewCommands.Count > 0) game.UIToViewCommands.Dequeue();
			}
			return last.UI;
		}

		[Fact]
		public void TheSelectedHomeCentersWorkerAndResearchShowInTheProductionSlots()
		{
			var homeCenter = world.BuildingManager.Buildings.First(b => b.Parameter.IsStronghold);
			world.PlayerUI.SelectedObjects.Add(homeCenter);
			world.PlayerUI.SortSelectedObjectsAndAssignFocusedObjects();
			world.Factions[0].Resources[0] = 1000;
			foreach (var button in new[] { 0, 12 })
			{
				world.ApplyUIToFieldCommand(new UIToFieldCommand
				{
					Type = UIToFieldCommandType.ExecuteButtonDirectly, ObjectType = ObjectType.Building, ObjectID = homeCenter.ID, ButtonIndex = button
				});
			}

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
