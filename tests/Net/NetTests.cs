using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using thrts3.Stubs.Server;
using thrts3.Tests.Net.Peer;
using thrts3NetworkDLL;
using thrts3NetworkDLL.Telvovia;
using Xunit;

namespace thrts3.Tests.Net
{
	/// <summary>Starts the server stand-in where the tests' App.config points the client (ServerUrl).</summary>
	public sealed class LobbyFixture : IDisposable
	{
		public readonly string KeyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["ServerPublicKeyFile"]);
		readonly LobbyServer _server;

		public LobbyFixture()
		{
			_server = new LobbyServer(new Uri(Core.ServerUrl).Port, KeyFile);
			_server.Start();
		}

		public void Dispose()
		{
			_server.Dispose();
		}
	}

	/// <summary>
	/// 006's sign-in, lobby and game network against the server stand-in and a second process
	/// (NetPeer). One class, so the singletons are used by one test at a time.
	/// </summary>
	// Thrts3Networking is one instance in the process, which the online games of the "Game" collection use too.
	[Collection("Game")]
	public class NetTests : IClassFixture<LobbyFixture>
	{
		readonly LobbyFixture _lobby;

		public NetTests(LobbyFixture lobby)
		{
			_lobby = lobby;
			NetTrans.Pool.Grow();
			Core.Instance.SetVersion(9000, "v0");
		}

		[Fact]
		public void SerialAndSignInAreRefusedAsMainExpects()
		{
			// No serial.xml: the server answers, but with no serial ("シリアルの取得に失敗しました").
			Assert.False(Account.Instance.RequestNewSerial(null));
			Assert.False(Core.Instance.HasSerial());
			Assert.True(Core.Instance.IsConnectSuccessed());

			// A serial.xml the server does not accept: FAILURE ("serial.xml が壊れています").
			var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test-serial.xml");
			File.WriteAllText(path, "<serial><id>unknown-serial</id><nick>n</nick></serial>");
			Assert.True(Core.Instance.ReadSerialFile(path));
			Assert.False(Account.Instance.AuthAccount("test"));
			Assert.Equal(Core.ServerState.FAILURE, Core.Instance.state);
			Assert.Null(Account.Instance.GetAccountInfo());
		}

		[Fact]
		public void RegisterWithoutTheServerKeyIsRefused()
		{
			Account.Instance.RequestNewSerial(null);
			File.Move(_lobby.KeyFile, _lobby.KeyFile + ".away");
			try
			{
				Assert.False(Match.Instance.RegisterMatch(12802, 0, "room", "testMission"));
			}
			finally
			{
				File.Move(_lobby.KeyFile + ".away", _lobby.KeyFile);
			}
		}

		[Fact]
		public void ClientConnectsToAHostInAnotherProcessAndAWrongPasswordIsRefused()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			var port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();

			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetPeer.exe");
			var mono = Type.GetType("Mono.Runtime") != null;
			var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + port + " secret")
			{
				UseShellExecute = false,
				RedirectStandardOutput = true
			};
			using (var host = Process.Start(start))
			{
				try
				{
					string line;
					while ((line = host.StandardOutput.ReadLine()) != null && line != "ready" && line != "failed")
					{
					}
					Assert.Equal("ready", line);
					host.StandardOutput.ReadToEndAsync();

					Assert.False(Connect(port, "wrong"));
					Assert.True(Connect(port, "secret"));
					Assert.True(Program.Exchange("client", "host", 30));
					Assert.True(host.WaitForExit(30000));
					Assert.Equal(0, host.ExitCode);
				}
				finally
				{
					Thrts3Networking.Instance.Stop();
					if (!host.HasExited)
					{
						host.Kill();
					}
				}
			}
		}

		/// <summary>As RunOnlineClient through ConnectorForOnline.Start, with the room's key 0; waits for the handshake's end.</summary>
		static bool Connect(int port, string password)
		{
			Program.Setup(password, 0);
			return Thrts3Networking.Instance.Start(port, "127.0.0.1", true);
		}
	}
}
