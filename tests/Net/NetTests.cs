using System;
using System.Configuration;
using System.IO;
using thrts3.Stubs.Server;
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
	/// 006's sign-in and lobby against the server stand-in. One class, so the singletons are used by
	/// one test at a time.
	/// </summary>
	// The online games of the "Game" collection use the same lobby port.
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
	}
}
