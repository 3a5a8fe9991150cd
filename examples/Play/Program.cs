// Example start: does the launcher's part (004 Program.RunOffline, RunPlain, RunStory) for one game mode and hands
// over to thrts3.Main.Run on the engine stand-in. Run it from the output folder, where thrts3System.dll and
// Data00.pack are:  mono Play.exe offline | plain | story N
using System;
using System.Reflection;
using thrts3;
using thrts3.Network;
using thrts3.Renderer;

namespace Play
{
	static class Program
	{
		static int Main(string[] args)
		{
			var mode = args.Length > 0 ? args[0] : "offline";
			if (mode == "title") return RunTitle();
			InitializationParameter param;
			if (mode == "offline") param = Players("thrts3.TestMission", 3);
			else if (mode == "plain") param = Players("thrts3.PlainMission", 3);
			else if (mode == "story" && args.Length > 1) param = Players("thrts3.Story.Main" + int.Parse(args[1]).ToString("00"), 2);
			else
			{
				Console.Error.WriteLine("usage: Play.exe offline | plain | story N");
				return 2;
			}

			var asm1 = Assembly.LoadFrom("thrts3System.dll");
			// Settings' defaults: lightweight mode off, light bloom and AO on, all objects.
			var renderSettings = new RenderSettings()
			{
				LightweightMode = false,
				LightBloom = true,
				AO = true,
				MinimumObjects = false
			};

			if (!thrts3.Main.Run(renderSettings, new ConnectorForOffline(), 0, param, new Assembly[] { asm1 }))
			{
				Console.Error.WriteLine("The engine could not start.");
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// title: MainLoop.Run's part (004 Program.RunTitle) for the host: the engine, the root folders and the
		/// launcher's own Logo scene, which moves on to its Title scene; the loop runs until the engine closes.
		/// </summary>
		static int RunTitle()
		{
			var op = new ace.EngineOption();
			op.GraphicsDevice = ace.GraphicsDeviceType.DirectX11;
			op.IsFullScreen = false;
			if (!ace.Engine.Initialize("thrts3", 1280, 720, op))
			{
				Console.Error.WriteLine("The engine could not start.");
				return 1;
			}
			ace.Engine.File.AddRootDirectory("Data00.pack");
			if (System.IO.File.Exists("Data01.pack")) ace.Engine.File.AddRootDirectory("Data01.pack");

			ace.Engine.ChangeSceneWithTransition(new thrts3.Scene.Logo(), new ace.TransitionFade(0.5f, 0.5f));
			while (ace.Engine.DoEvents())
			{
				ace.Engine.Update();
			}
			ace.Engine.Terminate();
			return 0;
		}

		/// <summary>
		/// Program's layout: two teams; slot 0 (team 0) is the only human, slot 1 is team 1 and
		/// a third slot, when there is one, is team 0.
		/// </summary>
		static InitializationParameter Players(string mission, int count)
		{
			var param = new InitializationParameter();
			param.Mission = mission;
			param.TheNumberOfTeam = 2;
			param.PlayerParameters = new InitializationParameter.PlayerParameter[count];
			for (int i = 0; i < count; i++)
			{
				param.PlayerParameters[i] = new InitializationParameter.PlayerParameter();
				param.PlayerParameters[i].Name = "プレイヤー" + (i + 1);
				param.PlayerParameters[i].Faction = "thrts3.Parameter.Faction.Heroine";
				param.PlayerParameters[i].Team = i == 1 ? 1 : 0;
			}
			param.PlayerParameters[0].IsHuman = true;
			return param;
		}
	}
}
