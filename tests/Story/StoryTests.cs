using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ace;
using thrts3.Network;
using Xunit;

namespace thrts3.Tests.Story
{
	/// <summary>
	/// Story missions started as Program.RunStory starts them (Main.CreateScene), run on the engine stand-in with an
	/// input script; the screen is printed every 100 frames.
	/// </summary>
	[Collection("Game")]
	public class StoryTests
	{
		internal static (World world, string[] screen) Play(int stage, int frames, string input, Action<World, int> beforeFrame = null)
		{
			var param = new InitializationParameter { Mission = "thrts3.Story.Main" + stage.ToString("00"), TheNumberOfTeam = 2 };
			param.PlayerParameters = new[] { 0, 1 }.Select(i => new InitializationParameter.PlayerParameter
			{
				Name = "プレイヤー" + (i + 1), Faction = "thrts3.Parameter.Faction.Heroine", Team = i, IsHuman = i == 0
			}).ToArray();
			// The map files and conversation scripts are read relative to the program's folder.
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			var content = Assembly.LoadFrom("thrts3System.dll");
			var script = Path.GetTempFileName();
			File.WriteAllText(script, input);

			Environment.SetEnvironmentVariable("ACE_PRINT_EVERY", "100");
			Environment.SetEnvironmentVariable("ACE_INPUT", script);
			Environment.SetEnvironmentVariable("ACE_FRAMES", null);
			var screen = new StringWriter();
			var console = Console.Out;
			Console.SetOut(screen);
			try
			{
				Assert.True(ace.Engine.Initialize("test", 1280, 720, new EngineOption()));
				var game = (thrts3.Scene.Game)Main.CreateScene(new Renderer.RenderSettings(), new ConnectorForOffline(), 0, param, new[] { content });
				ace.Engine.ChangeSceneWithTransition(game, new TransitionFade(0, 0));
				var world = (World)typeof(thrts3.Scene.Game).GetField("world", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
				for (int i = 0; i < frames; i++)
				{
					beforeFrame?.Invoke(world, i);
					ace.Engine.Update();
				}
				game.Terminate();
				ace.Engine.Terminate();
				return (world, screen.ToString().Split('\n'));
			}
			finally
			{
				Console.SetOut(console);
				Environment.SetEnvironmentVariable("ACE_PRINT_EVERY", null);
				Environment.SetEnvironmentVariable("ACE_INPUT", null);
				File.Delete(script);
			}
		}

		[Fact]
		public void Main01OpensWithItsConversationAndIsWonWhenReimuReachesTheFinish()
		{
			var (world, screen) = Play(1, 5400, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "story1-finish.txt")));

			// Reimu stands where the map file places her; the opening conversation is on the screen before any click.
			Assert.Contains(screen, l => l.Contains("thrts3.View.UniqueUnit at (480, 0, 480) model=thrts3/Model/UNIT/REIMU.mdl"));
			var opening = Array.FindIndex(screen, l => l.Contains("NameText") && l.Contains("text=\"1-1\""));
			Assert.InRange(opening, 0, Array.FindIndex(screen, l => l.StartsWith("=== frame 400")));
			Assert.Contains(screen, l => l.Contains("ConversationText") && l.Contains("text=\"……\""));
			// Story messages carry their speaker's name and icon.
			var marisa = Array.FindIndex(screen, l => l.Contains("thrts3.View.Battle.Message") && l.Contains("text=\"霧雨魔理沙 : "));
			Assert.Contains("draws rectangle thrts3/Image/Thumbnail/MARISA.png", screen[marisa + 1]);
			// The aims are drawn; the left click on the help panel icon showed its panel (printed at frame 1200 only), and
			// the right click closed it.
			Assert.Contains(screen, l => l.Contains("draws text \"目的:\""));
			Assert.Contains(screen, l => l.Contains("draws text \"森を抜ける。\""));
			Assert.Contains(screen, l => l.Contains("draws rectangle thrts3/Image/Icon/HelpPanelSelect.png at (1220, 10)"));
			Assert.Single(screen, l => l.Contains("draws rectangle thrts3/Image/HelpPanel/Select.png"));
			// Reimu in the "finish" area brought the closing conversation and checked the first aim (added before).
			Assert.Contains(screen, l => l.Contains("NameText") && l.Contains("text=\"1-3\""));
			Assert.True(world.Story.GetIsCheckedMainAim(0));
			// The enemy faction, which could not lose until then, lost: team 0 wins and the result shows.
			Assert.Equal(0, world.GetWinner());
			Assert.Contains(screen, l => l.Contains("thrts3.View.Battle.Result"));
		}

		[Fact]
		public void Main02IsLostWhenAllThePlayersUnitsAreDown()
		{
			// Clicks through 2-1 and 2-2, which hold the game.
			var (world, _) = Play(2, 900, "1 mouse 640 360\n310 left push\n312 left release\n610 left push\n612 left release\n", (w, frame) =>
			{
				if (frame == 800)
					foreach (var u in w.UnitManager.Units.Where(u => u.faction == w.Factions[0])) u.HP = 0;
			});
			Assert.Equal(FactionState.Lose, world.Factions[0].State);
			Assert.Equal(1, world.GetWinner());
		}

		[Fact]
		public void Main02OpensWithItsConversationsTheWorkersBuildTheHomeCenterAndTheEnemySquaresAnswerAnAttack()
		{
			// Clicks through 2-1, 2-2, 2-3 (once the workers have built the home center) and, after the hit below, 2-4 (a later click only selects on the field, Reimu), then selects the home center.
			var created = new List<Unit>();
			var targets = new Dictionary<Unit, Building>();
			var (world, screen) = Play(2, 2400, "1 mouse 640 360\n310 left push\n312 left release\n610 left push\n612 left release\n1300 left push\n1302 left release\n1500 left push\n1502 left release\n1600 left push\n1602 left release\n2310 mouse 928 290\n2311 left push\n2313 left release\n", (w, frame) =>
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

			// The map file makes player 2 Kishinjyou and places Shinmyoumaru for it.
			Assert.Equal("thrts3.Parameter.Faction.Kishinjyou", world.Factions[1].Parameter.GetType().FullName);
			var first = Array.FindIndex(screen, l => l.Contains("NameText") && l.Contains("text=\"2-1\""));
			var camera = Array.FindIndex(screen, l => l.Contains("ace.CameraObject3D") && l.Contains("focus=(2400, 0, 1600)"));
			var second = Array.FindIndex(screen, l => l.Contains("NameText") && l.Contains("text=\"2-2\""));
			Assert.True(first >= 0 && first < camera && camera < second, string.Join("\n", screen.Where(l => l.StartsWith("===") || l.Contains("Camera") || l.Contains("NameText"))));

			// The mission's supply of 10 and the finished home center's 15.
			Assert.Equal(25, world.Factions[0].ActualMaxSupply);
			Assert.Contains(screen, l => l.Contains("NameText") && l.Contains("text=\"2-3\""));
			Assert.Contains(screen, l => l.Contains("thrts3.View.Battle.Population") && l.Contains("text=\"3/25\""));
			// The field shows the finished model in place of the construction one.
			Assert.Contains(screen, l => l.Contains("thrts3.View.Building at (1632, 1, 1504) model=thrts3/Model/BL/HER/BL_HER_HC"));
			// The status panel's sight row shows the sight of what is selected: Reimu's 288, then the home center's 320.
			Assert.Contains("\"288.0\"", screen[Array.FindIndex(screen, l => l.Contains("draws sprite UI/Battle/Sight.png at (480, 660)")) + 1]);
			Assert.Contains("\"320.0\"", screen[Array.FindLastIndex(screen, l => l.Contains("draws sprite UI/Battle/Sight.png at (480, 635)")) + 1]);
			Assert.Equal(1, ((System.Collections.IList)world.Story.GetType().GetField("mains", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(world.Story)).Count);
			Assert.True(world.Factions[0].IsControllable);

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
