// Example start: does the launcher's part (004 Program.RunOffline, RunPlain, RunStory, RunOnlineServer,
// RunOnlineClient, RunOnlineSingle, and MainLoop.Run for the title) for one game mode and hands over to thrts3.Main.Run on the engine stand-in.
// Run it from the output folder, where thrts3System.dll and Data00.pack are:
//   mono Play.exe offline | plain | story N | title | host PORT [password] | join HOST:PORT [password] | online-single
// host registers its room with the server named by the setting ServerUrl (Play.exe.config), when there is one.
using System;
using System.Configuration;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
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
			Connector connector = new ConnectorForOffline();
			int playerId = 0;
			if (mode == "offline") param = Players("thrts3.TestMission", 3);
			else if (mode == "plain") param = Players("thrts3.PlainMission", 3);
			else if (mode == "story" && args.Length > 1) param = Players("thrts3.Story.Main" + int.Parse(args[1]).ToString("00"), 2);
			else if (mode == "online-single")
			{
				// RunOnlineSingle: one human, hosting alone on 12800.
				param = Players("thrts3.TestMission", 3);
				var co = new ConnectorForOnline(param.TheNumberOfTeam, param.PlayerParameters.Length);
				if (!co.CreatHost(12800))
				{
					Console.Error.WriteLine("Start Online Failed.");
					return 1;
				}
				connector = co;
			}
			else if (mode == "host" && args.Length > 1)
			{
				// RunOnlineServer: humans in slots 0 and 1, the room's password as MD5, then the room is registered.
				param = Players("thrts3.TestMission", 3);
				param.PlayerParameters[1].IsHuman = true;
				int port = int.Parse(args[1]);
				var roomPass = args.Length > 2 ? args[2] : null;
				var co = new ConnectorForOnline(param.TheNumberOfTeam, param.PlayerParameters.Length);
				if (!co.CreatHost(port, pass: Md5(roomPass)))
				{
					Console.Error.WriteLine("Start Online Failed.");
					return 1;
				}
				connector = co;
				if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ServerUrl"]))
				{
					// Main's first exchange with the server (its refusal is not waited on here), then the room.
					thrts3NetworkDLL.Telvovia.Core.Instance.SetVersion(9000, "v0");
					thrts3NetworkDLL.Telvovia.Account.Instance.RequestNewSerial(null);
					bool success = thrts3NetworkDLL.Telvovia.Match.Instance.RegisterMatch(port, 0, "testRoom", "testMission", roomPass, 0, false, false);
					Console.WriteLine(success ? "Room registered: " + thrts3NetworkDLL.Telvovia.Match.Instance.MatchID : "Room not registered.");
				}
			}
			else if (mode == "join" && args.Length > 1 && args[1].Contains(":"))
			{
				// RunOnlineClient with one server entry "host:port" and the room key RunOnlineServer registers (0).
				param = Players("thrts3.TestMission", 3);
				param.PlayerParameters[1].IsHuman = true;
				var serverData = args[1].Split(':');
				var co = new ConnectorForOnline(param.TheNumberOfTeam, param.PlayerParameters.Length);
				bool success = false;
				try
				{
					success = co.Start(int.Parse(serverData[1]), serverData[0], 0, pass: Md5(args.Length > 2 ? args[2] : null));
				}
				catch
				{
				}
				if (!success)
				{
					Console.Error.WriteLine("Start Online Failed.");
					return 1;
				}
				connector = co;
				playerId = 1;
			}
			else
			{
				Console.Error.WriteLine("usage: Play.exe offline | plain | story N | title | host PORT [password] | join HOST:PORT [password] | online-single");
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

			if (!thrts3.Main.Run(renderSettings, connector, playerId, param, new Assembly[] { asm1 }))
			{
				Console.Error.WriteLine("The engine could not start.");
				return 1;
			}
			return 0;
		}

		/// <summary>Program's room password: null for none, else the MD5 of the UTF-8 text.</summary>
		static byte[] Md5(string roomPass)
		{
			return string.IsNullOrWhiteSpace(roomPass) ? null : MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(roomPass));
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
