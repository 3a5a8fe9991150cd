using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ace;
using thrts3.Network;
using thrts3.Scene;
using Xunit;

namespace thrts3.Tests.Game
{
	/// <summary>
	/// The engine stand-in and Script.Cache are static: this collection runs alone.
	/// </summary>
	[CollectionDefinition("Game", DisableParallelization = true)]
	public class GameCollection { }

	/// <summary>
	/// An offline game started as the launcher starts it (Main.CreateScene), run on the engine stand-in.
	/// </summary>
	[Collection("Game")]
	public class GameTests
	{
		/// <summary>
		/// Starts an offline game as Program.RunOffline and RunPlain do (slot 0 the only human; teams 0, 1, 0) through
		/// Main.CreateScene on a fresh engine stand-in, and hands back the scene and its world.
		/// </summary>
		internal static (Scene.Game game, World world) Start(string mission)
		{
			// With teams 0, 1 and 0, slots 0 and 2 are allies against slot 1.
			var param = new InitializationParameter { Mission = mission, TheNumberOfTeam = 2 };
			param.PlayerParameters = new[] { 0, 1, 0 }.Select((team, i) => new InitializationParameter.PlayerParameter
			{
				Name = "プレイヤー" + (i + 1), Faction = "thrts3.Parameter.Faction.Heroine", Team = team, IsHuman = i == 0
			}).ToArray();
			var content = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "thrts3System.dll"));

			// Setting these to null removes them from the process environment, so Initialize sees
			// none of them.
			Environment.SetEnvironmentVariable("ACE_PRINT_EVERY", null);
			Environment.SetEnvironmentVariable("ACE_INPUT", null);
			Environment.SetEnvironmentVariable("ACE_FRAMES", null);
			Assert.True(ace.Engine.Initialize("test", 1280, 720, new EngineOption()));
			var game = (Scene.Game)Main.CreateScene(new Renderer.RenderSettings(), new ConnectorForOffline(), 0, param, new[] { content });
			// The scene change is only requested here; engine updates run the zero-length fade and
			// the loading.
			ace.Engine.ChangeSceneWithTransition(game, new TransitionFade(0, 0));
			return (game, (World)typeof(Scene.Game).GetField("world", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game));
		}

		[Fact]
		public void OfflineTestMissionIsPlayedWithItsFieldInTheWorldAndOnTheScreen()
		{
			var (game, world) = Start("thrts3.TestMission");

			// The loop is capped at 3000 frames, and the asserts below report a game that never
			// got there.
			for (int i = 0; i < 3000 && (game.State != GameState.Playing || world.CurrentTime < 20); i++)
			{
				ace.Engine.Update();
			}

			var screen = new StringWriter();
			var console = Console.Out;
			// Only the calls inside the try write to screen, so the lines checked below come from
			// game.Terminate or ace.Engine.Terminate. The finally restores the console even when
			// an assert throws.
			Console.SetOut(screen);
			try
			{
				Assert.Equal(GameState.Playing, game.State);
				Assert.True(world.CurrentTime >= 20);
				Assert.Equal(new[] { "thrts3.Parameter.Building.Heroine.HomeCenter", "thrts3.Parameter.Building.HouseEast" },
					world.BuildingManager.Buildings.Select(b => b.Parameter.GetType().FullName).OrderBy(n => n));
				Assert.Equal(new[] { "thrts3.Parameter.Unit.Heroine.Reimu", "thrts3.Parameter.Unit.WorkerFairly", "thrts3.Parameter.Unit.WorkerFairly" },
					world.UnitManager.Units.Select(u => u.Parameter.GetType().FullName).OrderBy(n => n));
				Assert.Equal(8, world.ResourceManager.Resources.Count());
				Assert.Equal(new Vector3DF(480, 0, 672), world.UnitManager.Units.Last().Position);
				game.Terminate();
				ace.Engine.Terminate();
			}
			finally
			{
				Console.SetOut(console);
			}

			// Render settings all off: the models without ambient occlusion (_WAO).
			var lines = screen.ToString().Split('\n');
			Assert.Contains(lines, l => l.Contains("thrts3.View.Building at (480, 1, 480) model=thrts3/Model/BL/HER/BL_HER_HC"));
			Assert.Contains(lines, l => l.Contains("thrts3.View.Building at (640, 1, 480) model=thrts3/Model/BL/EAST/BL_EAST_H/BL_EAST_H"));
			Assert.Contains(lines, l => l.Contains("thrts3.View.UniqueUnit at (480, 0, 576) model=thrts3/Model/UNIT/REIMU.mdl"));
			Assert.Equal(2, lines.Count(l => l.Contains("model=thrts3/Model/UNIT/WORKER_FAIRLY.mdl")));
			// Six of the eight resources show the TREE01 model.
			Assert.Equal(6, lines.Count(l => l.Contains("model=thrts3/Model/RE/TREE01")));
			Assert.Equal(9, lines.Count(l => l.Contains("thrts3.View.MapAccessory")));
			Assert.Contains(lines, l => l.Contains("thrts3.View.Battle.Minimap at (110, 612)"));
			Assert.DoesNotContain(lines, l => l.Contains("Now Loading"));
		}
	}
}
