extern alias launcher;

using System;
using System.IO;
using ace;
using Xunit;

namespace thrts3.Tests.Title
{
	/// <summary>
	/// The launcher's title scene (Scene.Title) on the engine stand-in, with its placeholder art (Data00.pack).
	/// </summary>
	[Collection("Game")]
	public class TitleTests
	{
		[Fact]
		public void StoryClickedInsideItsAreaStartsTheGameAndOnItsEdgeDoesNothing()
		{
			// Story's area is (540, 420) 200 x 60; x = 540 is its edge.
			Assert.Contains("scene thrts3.Scene.Title", SceneAfterClick(540, 450));
			Assert.Contains("scene thrts3.Scene.Game", SceneAfterClick(640, 450));
		}

		/// <summary>The screen's first line after a click at (x, y) on the title and the click's fade-out (31 frames).</summary>
		static string SceneAfterClick(int x, int y)
		{
			var script = Path.GetTempFileName();
			File.WriteAllText(script, "2 mouse " + x + " " + y + "\n3 left push\n4 left release\n");
			Environment.SetEnvironmentVariable("ACE_PRINT_EVERY", null);
			Environment.SetEnvironmentVariable("ACE_FRAMES", null);
			Environment.SetEnvironmentVariable("ACE_INPUT", script);
			var screen = new StringWriter();
			var console = Console.Out;
			try
			{
				Assert.True(ace.Engine.Initialize("test", 1280, 720, new EngineOption()));
				ace.Engine.File.AddRootDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data00.pack"));
				ace.Engine.ChangeSceneWithTransition(new launcher::thrts3.Scene.Title(), new TransitionFade(0, 0));
				for (int i = 0; i < 34; i++) ace.Engine.Update();
				Console.SetOut(screen);
				ace.Engine.Terminate();
			}
			finally
			{
				Console.SetOut(console);
				Environment.SetEnvironmentVariable("ACE_INPUT", null);
				File.Delete(script);
			}
			return screen.ToString().Split('\n')[0];
		}
	}
}
