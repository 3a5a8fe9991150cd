extern alias launcher;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using thrts3.Command;
using thrts3.Network;
using thrts3NetworkDLL.Telvovia;
using Xunit;

namespace thrts3.Tests.Online
{
	/// <summary>
	/// An online game over loopback: the host is Play.exe in another process (Program.RunOnlineServer's
	/// parameters, its worker moved by move-worker.txt); this process joins as RunOnlineClient does,
	/// through Main.CreateScene, and then steps the connector as Game does, until the host leaves.
	/// </summary>
	[Collection("Game")]
	public class OnlineTests : IClassFixture<Net.LobbyFixture>
	{
		[Fact]
		public void ClientJoinsAHostInAnotherProcessPlaysAndCommandsComeBackOnTheSameFrame()
		{
			NetTrans.Pool.Grow();
			var port = FreePort();
			using (var host = StartHost(port, "secret"))
			{
				try
				{
					// A wrong password: Start fails, as RunOnlineClient reports ("Start Online Failed.").
					Assert.False(new ConnectorForOnline(2, 3).Start(port, "127.0.0.1", 0, pass: Md5("wrong")));

					var co = new ConnectorForOnline(2, 3);
					Assert.True(co.Start(port, "127.0.0.1", 0, pass: Md5("secret")));
					var param = new InitializationParameter { Mission = "thrts3.TestMission", TheNumberOfTeam = 2 };
					param.PlayerParameters = new[] { 0, 1, 0 }.Select((team, i) => new InitializationParameter.PlayerParameter
					{
						Name = "プレイヤー" + (i + 1), Faction = "thrts3.Parameter.Faction.Heroine", Team = team, IsHuman = i < 2
					}).ToArray();
					var content = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "thrts3System.dll"));
					Environment.SetEnvironmentVariable("ACE_INPUT", null);
					Environment.SetEnvironmentVariable("ACE_FRAMES", null);
					Assert.True(ace.Engine.Initialize("test", 1280, 720, new ace.EngineOption()));
					var game = (Scene.Game)Main.CreateScene(new Renderer.RenderSettings(), co, 1, param, new[] { content });

					// Loading, then WaitStarting until the host says start, as Game.OnUpdating steps them.
					co.TranslateOnLoading();
					bool start = false;
					for (int i = 0; i < 2000 && !start; i++)
					{
						co.TranslateOnWaitStarting(1, out start);
					}
					Assert.True(start);

					// Playing: a ClickPosition every tick until the host's move (a ClickPosition with its
					// worker) comes back; the same tick's commands of both players come back together.
					List<UIToFieldCommand> frame = null;
					for (int f = 0; f < 3000 && frame == null; f++)
					{
						var mine = game.RecycledUIToFieldCommands.PopBuffer();
						mine.Type = UIToFieldCommandType.ClickPosition;
						mine.Position = new ace.Vector2DF(f, 7);
						var recv = new List<UIToFieldCommand>();
						int recvFrame;
						Assert.Equal(Connector.State.Succeed, co.TranslateOnPlaying(1, f, new List<UIToFieldCommand> { mine }, out recvFrame, recv));
						if (recv.Any(c => c.Objects.Count > 0))
						{
							frame = recv;
						}
					}
					Assert.NotNull(frame);
					var hostMove = frame.Single(c => c.Objects.Count > 0);
					Assert.Equal(560, hostMove.Position.X, 0);
					Assert.Contains(frame, c => c.Type == UIToFieldCommandType.ClickPosition && c.Objects.Count == 0 && c.Position.Y == 7);

					// The host's engine stops (ACE_FRAMES): the game's next ticks find the peer gone and end the game.
					for (int f = 0; f < 3000 && ace.Engine.DoEvents(); f++)
					{
						game.SendCommand(new UIToFieldCommand[0]);
					}
					Assert.False(ace.Engine.DoEvents());
					co.Terminate();
					ace.Engine.Terminate();
				}
				finally
				{
					if (!host.WaitForExit(60000))
					{
						host.Kill();
					}
				}
			}
		}

		/// <summary>
		/// RunOnlineServer hosts and registers its room; the room MainWindow.ReloadLobby lists (the
		/// lounge's match element, made into a LobbyRoom) leads a Play.exe join, through its first server
		/// entry, to the host.
		/// </summary>
		[Fact]
		public void HostedRoomIsListedInTheLoungeAndAJoinThroughItsServerReachesTheHost()
		{
			NetTrans.Pool.Grow();
			Core.Instance.SetVersion(9000, "v0");
			Account.Instance.RequestNewSerial(null); // Main's first request; RegisterMatch needs an answer before it
			Match.Instance.Reset(); // a new server counts its rooms from 1 again; another test's room is not this one
			var port = FreePort();
			var co = new ConnectorForOnline(2, 3);
			Assert.True(co.CreatHost(port, pass: Md5("secret")));
			try
			{
				var longName = new string('部', 33); // 99 UTF-8 bytes: the body spans two RSA blocks
				Assert.True(Match.Instance.RegisterMatch(port, 0, longName, "testMission", "secret", 0, false, false));
				// The room as MainWindow.ReloadLobby makes it from the lounge's match element.
				var xml = XElement.Parse(Match.Instance.GetLoungeXml()).Elements().Single(x => x.Name.LocalName == "match" && (int)x.Attribute("id") == Match.Instance.MatchID);
				var room = new launcher::thrts3.LobbyRoom(int.Parse(xml.Attribute("id").Value), int.Parse(xml.Attribute("key").Value),
					xml.Element("server").Value, xml.Element("version").Value, xml.Element("name").Value, xml.Element("category").Value,
					xml.Element("mode").Value, xml.Element("note").Value, xml.Element("locked").Value == "true");
				Assert.Equal(0, room.Key);
				Assert.Equal(longName, room.Name);
				Assert.True(room.Locked);
				var server = room.Server;

				var param = new InitializationParameter { Mission = "thrts3.TestMission", TheNumberOfTeam = 2 };
				param.PlayerParameters = Enumerable.Range(0, 3).Select(i => new InitializationParameter.PlayerParameter { IsHuman = i < 2 }).ToArray();
				bool progress = false;
				using (var client = Start("join " + server + " secret"))
				{
					var sw = Stopwatch.StartNew();
					while (!progress && sw.Elapsed.TotalSeconds < 30)
					{
						co.WaitPlayers(param, out progress);
					}
					if (!client.HasExited)
					{
						client.Kill();
					}
				}
				Assert.True(progress);
			}
			finally
			{
				co.Terminate();
			}
		}

		static Process StartHost(int port, string password)
		{
			return Start("host " + port + " " + password);
		}

		static Process Start(string arguments)
		{
			var dir = AppDomain.CurrentDomain.BaseDirectory;
			var exe = Path.Combine(dir, "Play.exe");
			var mono = Type.GetType("Mono.Runtime") != null;
			var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + arguments)
			{
				UseShellExecute = false,
				WorkingDirectory = dir,
				RedirectStandardOutput = true
			};
			start.EnvironmentVariables["ACE_FRAMES"] = "600";
			start.EnvironmentVariables["ACE_INPUT"] = "move-worker.txt";
			start.EnvironmentVariables.Remove("ACE_PRINT_EVERY");
			var p = Process.Start(start);
			p.StandardOutput.ReadToEndAsync();
			return p;
		}

		static byte[] Md5(string password)
		{
			return MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password));
		}

		static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			var port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}
	}
}
