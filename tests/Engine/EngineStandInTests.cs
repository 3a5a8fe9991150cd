using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ace;
using Xunit;

namespace thrts3.Tests.Engine
{
	/// <summary>Tests of the engine stand-in (stubs/ace). One class: the engine is static, so these run one at a time.</summary>
	public class EngineStandInTests : IDisposable
	{
		static readonly List<string> log = new List<string>();

		class Probe : TextureObject2D
		{
			public int VanishAt;
			int frames;
			protected override void OnStart() { log.Add("start"); }
			protected override void OnUpdate()
			{
				log.Add("update");
				if (++frames == VanishAt) { Vanish(); log.Add("vanish"); }
			}
			protected override void OnDrawAdditionally() { log.Add("draw"); }
		}

		class First : ace.Scene
		{
			public Layer2D Layer = new Layer2D();
			public Probe Probe = new Probe { VanishAt = 2 };
			int frames;
			protected override void OnUpdateForTheFirstTime()
			{
				log.Add("first");
				AddLayer(Layer);
				Layer.AddObject(Probe);
			}
			protected override void OnUpdated()
			{
				if (++frames == 3) ace.Engine.ChangeSceneWithTransition(new Second(), new TransitionFade(2 / 60f, 2 / 60f));
			}
		}

		class Second : ace.Scene
		{
			protected override void OnUpdateForTheFirstTime() { log.Add("second"); }
		}

		readonly string dir = Path.Combine(Path.GetTempPath(), "ace-test-" + Guid.NewGuid().ToString("N"));

		public EngineStandInTests()
		{
			Directory.CreateDirectory(dir);
			log.Clear();
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("ACE_FRAMES", null);
			Environment.SetEnvironmentVariable("ACE_INPUT", null);
			Directory.Delete(dir, true);
		}

		[Fact]
		public void MainLoopRunsLifecycleVanishAndTransitionInOrderUntilFrameLimit()
		{
			Environment.SetEnvironmentVariable("ACE_FRAMES", "7");
			Assert.True(ace.Engine.Initialize("test", 1280, 720, new EngineOption()));
			var first = new First();
			ace.Engine.ChangeSceneWithTransition(first, new TransitionFade(0, 0));
			int frames = 0;
			while (ace.Engine.DoEvents())
			{
				ace.Engine.Update();
				log.Add("|");
				frames++;
			}
			ace.Engine.Terminate();

			Assert.Equal(7, frames);
			// Frame 1: scene start, then the object's first frame; frame 2: it vanishes and is gone at the end of the
			// frame; frame 3 asks for the transition; frames 4-5 fade out; frame 6 shows the new scene.
			Assert.Equal("first start update draw | update vanish | | | | second | |", string.Join(" ", log));
			Assert.False(first.Probe.IsAlive);
			Assert.Empty(first.Layer.Objects);
		}

		[Fact]
		public void ScriptedInputReachesMouseAndKeyboardWithPushHoldReleaseFree()
		{
			var script = Path.Combine(dir, "input.txt");
			File.WriteAllLines(script, new[]
			{
				"# frame event",
				"1 mouse 100.5 200",
				"2 left push",
				"2 key LeftShift push",
				"3 wheel -2",
				"4 left release",
				"4 key LeftShift release",
			});
			Environment.SetEnvironmentVariable("ACE_INPUT", script);
			ace.Engine.Initialize("test", 1280, 720, new EngineOption());
			var mouse = new List<string>();
			var keys = new List<KeyState>();
			var wheel = new List<float>();
			for (int i = 0; i < 5; i++)
			{
				ace.Engine.Update();
				mouse.Add(ace.Engine.Mouse.LeftButton.ButtonState.ToString());
				keys.Add(ace.Engine.Keyboard.GetKeyState(Keys.LeftShift));
				wheel.Add(ace.Engine.Mouse.MiddleButton.WheelRotation);
			}
			ace.Engine.Terminate();

			Assert.Equal(new Vector2DF(100.5f, 200), ace.Engine.Mouse.Position);
			Assert.Equal("Free Push Hold Release Free", string.Join(" ", mouse));
			Assert.Equal("Free Push Hold Release Free", string.Join(" ", keys));
			Assert.Equal("0 0 -2 0 0", string.Join(" ", wheel));
			// UI.cs reads key states by number.
			Assert.Equal(112, (int)Keys.LeftShift);
			Assert.Equal(117, (int)Keys.RightControl);
		}
	}
}
