// Stand-in for the game engine (ace), namespace ace, built as ace_cs.dll. It is headless: it draws nothing and
// plays nothing, but it keeps every scene, layer, object, texture size, sound id and input state that the game
// reads, and runs the scene/layer/object lifecycle frame by frame.
//
// Settings (environment variables, read by Engine.Initialize):
//   ACE_FRAMES       number of frames to run: DoEvents returns false after that many Updates
//                    (unset or 0: until Engine.Close).
//   ACE_INPUT        path of an input script (below); without it the mouse and the keys stay still.
//   ACE_PRINT_EVERY  print the screen as text every N frames; it is always printed at Terminate.
//                    The print shows the frame, the scene's class, each layer and each live object with its
//                    class, position, drawing priority (2D) and texture path, text, model or effect; a 3D object
//                    also its window point seen through its layer's camera ("screen (x, y)", where the mouse
//                    goes to click it), a 2D object the sprites and texts it drew additionally ("draws ...").
//
// Input script: one event a line, "<frame> <event>", where <frame> counts Engine.Update calls from 1 and the
// event takes effect at the start of that frame. Blank lines and lines starting with # are skipped.
//   <frame> mouse <x> <y>            move the mouse to (x, y)
//   <frame> left push|release        press or let go the left button (also: right)
//   <frame> key <NAME> push|release  press or let go a key; NAME is a member of ace.Keys (e.g. Q, LeftShift)
//   <frame> wheel <n>                wheel rotation n for that frame only
// A button or key pressed at frame f is Push at f, Hold after, Release at the frame it is let go, then Free.
//
// Files: Engine.File.AddRootDirectory adds a folder to look resources up in; a missing file is a blank
// placeholder. ImagePackage reads a text form of the package: one image a line, "name x y width height".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ace
{
	public class EngineOption
	{
		public GraphicsDeviceType GraphicsDevice { get; set; }
		public bool IsFullScreen { get; set; }
	}

	public static class Engine
	{
		static bool initialized, closed;
		static int frameLimit, printEvery;
		static Scene scene, nextScene;
		static int closingLeft, openingLeft;
		static readonly List<(long frame, string[] words)> script = new List<(long, string[])>();

		public static FileSystem File { get; } = new FileSystem();
		public static Graphics Graphics { get; } = new Graphics();
		public static Sound Sound { get; private set; } = new Sound();
		public static Mouse Mouse { get; private set; } = new Mouse();
		public static Keyboard Keyboard { get; private set; } = new Keyboard();
		public static Vector2DI WindowSize { get; private set; }
		public static float CurrentFPS => 60.0f;
		public static float DeltaTime => 1.0f / 60.0f;

		/// <summary>Number of Engine.Update calls since Initialize.</summary>
		internal static long Frame { get; private set; }

		public static bool Initialize(string title, int width, int height, EngineOption option)
		{
			initialized = true;
			closed = false;
			Frame = 0;
			scene = nextScene = null;
			WindowSize = new Vector2DI(width, height);
			if (option != null && option.GraphicsDevice != GraphicsDeviceType.Default) Graphics.deviceType = option.GraphicsDevice;
			Sound = new Sound();
			Mouse = new Mouse();
			Keyboard = new Keyboard();
			frameLimit = Setting("ACE_FRAMES");
			printEvery = Setting("ACE_PRINT_EVERY");
			script.Clear();
			var input = Environment.GetEnvironmentVariable("ACE_INPUT");
			if (!string.IsNullOrEmpty(input)) ReadScript(input);
			return true;
		}

		static int Setting(string name)
		{
			int.TryParse(Environment.GetEnvironmentVariable(name), out var v);
			return v;
		}

		static void ReadScript(string path)
		{
			foreach (var line in System.IO.File.ReadAllLines(path))
			{
				var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length < 2 || w[0].StartsWith("#")) continue;
				script.Add((long.Parse(w[0]), w.Skip(1).ToArray()));
			}
		}

		public static bool DoEvents() => initialized && !closed && (frameLimit <= 0 || Frame < frameLimit);

		public static void Close()
		{
			closed = true;
		}

		/// <summary>Changes the scene after the fade-out's frames; the new scene runs from the frame after.</summary>
		public static void ChangeSceneWithTransition(Scene scene, Transition transition)
		{
			nextScene = scene;
			closingLeft = transition.ClosingFrames;
			openingLeft = transition.OpeningFrames;
		}

		/// <summary>Runs one frame: input, sound, transition, then the scene's update and draw; vanished objects go last.</summary>
		public static void Update()
		{
			Frame++;
			UpdateInput();
			Sound.Update(Frame);

			if (nextScene != null)
			{
				if (closingLeft > 0) closingLeft--;
				else
				{
					scene = nextScene;
					nextScene = null;
				}
			}
			else if (openingLeft > 0) openingLeft--;

			if (scene != null)
			{
				scene.Update();
				scene.Draw();
				scene.EndFrame();
			}

			if (printEvery > 0 && Frame % printEvery == 0) Console.Write(PrintScreen());
		}

		public static void Terminate()
		{
			Console.Write(PrintScreen());
			initialized = false;
			scene = nextScene = null;
			File.Clear();
		}

		static void UpdateInput()
		{
			var left = Mouse.LeftButton;
			var right = Mouse.RightButton;
			left.before = left.down;
			right.before = right.down;
			Mouse.MiddleButton.WheelRotation = 0;
			Keyboard.before.Clear();
			Keyboard.before.UnionWith(Keyboard.down);

			foreach (var (_, w) in script.Where(e => e.frame == Frame))
			{
				bool push = w[w.Length - 1] == "push";
				switch (w[0])
				{
					case "mouse":
						Mouse.Position = new Vector2DF(Float(w[1]), Float(w[2]));
						break;
					case "left":
						left.down = push;
						break;
					case "right":
						right.down = push;
						break;
					case "wheel":
						Mouse.MiddleButton.WheelRotation = Float(w[1]);
						break;
					case "key":
						var key = (Keys)Enum.Parse(typeof(Keys), w[1], true);
						if (push) Keyboard.down.Add(key);
						else Keyboard.down.Remove(key);
						break;
				}
			}
		}

		static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		/// <summary>The screen as text: the scene, each layer, and each live object.</summary>
		internal static string PrintScreen()
		{
			var sb = new StringBuilder();
			sb.Append("=== frame ").Append(Frame).Append(": scene ").Append(scene?.GetType().FullName ?? "(none)");
			if (nextScene != null) sb.Append(", fading out to ").Append(nextScene.GetType().FullName);
			else if (openingLeft > 0) sb.Append(", fading in");
			sb.AppendLine();
			if (scene == null) return sb.ToString();
			for (int i = 0; i < scene.layers.Count; i++)
			{
				var layer = scene.layers[i];
				sb.Append("layer ").Append(i).Append(' ').AppendLine(layer.GetType().FullName);
				var camera = layer.LiveObjects.OfType<CameraObject3D>().FirstOrDefault();
				foreach (var o in layer.LiveObjects)
				{
					sb.Append("  ").Append(o.GetType().FullName);
					if (o is Object2D o2)
						sb.Append(" at ").Append(o2.Position).Append(" priority ").Append(o2.DrawingPriority).Append(' ').Append(o2.Content);
					else if (o is Object3D o3)
					{
						sb.Append(" at ").Append(o3.Position).Append(' ').Append(o3.Content);
						if (!(o is CameraObject3D) && camera != null && camera.ToScreen(o3.Position, out var s))
							sb.Append(" screen (").Append((int)s.X).Append(", ").Append((int)s.Y).Append(')');
					}
					sb.AppendLine();
					if (o is Object2D d)
						foreach (var call in d.Drawn) sb.Append("    draws ").AppendLine(call);
				}
			}
			return sb.ToString();
		}
	}
}
