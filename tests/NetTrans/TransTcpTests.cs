/*
 * Tests the relay server and its clients over loopback. Each test picks a free port, starts a
 * server, and connects clients by polling their state until the handshake ends or 5 s pass. It
 * then asserts that each client is Connected or in Disconnect. One test also sends text between
 * two clients on worker tasks, with a 30 s limit. Every client and the server are stopped in
 * finally, even when an assertion fails.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using libNetTrans.ConnectLayer;
using Xunit;

namespace thrts3.Tests.NetTrans
{
	/// <summary>
	/// 003's relay server and clients over 127.0.0.1. Each test starts its own server on a free
	/// port, since two bad keys from one address ban it for the server's lifetime. Clients use
	/// the game's input delay of 3 frames.
	/// </summary>
	public class TransTcpTests
	{
		public TransTcpTests()
		{
			Pool.Grow();
		}

		static int FreePort()
		{
			// Binding port 0 lets the system choose an unused port; the listener is stopped before
			// returning so the relay server can bind that number.
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			var port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static TransTcpServer StartServer(int port, int key = 0, byte[] auth = null)
		{
			var server = new TransTcpServer(port, 2) { Key = key, AuthData = auth };
			Assert.True(server.StartListening(port));
			return server;
		}

		/// <summary>Starts a client and waits until the handshake ends either way.</summary>
		static TransTcpClient Connect(int port, int key = 0, byte[] auth = null)
		{
			var client = new TransTcpClient("127.0.0.1", port) { Key = key, AuthData = auth, PrintsDebug = false, Delay = 3 };
			Assert.True(client.Start());
			var sw = Stopwatch.StartNew();
			// The loop stops when the state leaves Connecting or after 5000 ms; a client still
			// Connecting is returned as is, and the caller's state assertion fails.
			while (client.State == ClientState.Connecting && sw.ElapsedMilliseconds < 5000)
			{
				Thread.Sleep(5);
			}
			return client;
		}

		/// <summary>Sends its own text each round until the other's text comes back (at most 200 rounds).</summary>
		static bool Exchange(TransTcpClient client, string mine, string other)
		{
			for (var i = 0; i < 200; i++)
			{
				client.SetSentBuffer(Encoding.UTF8.GetBytes(mine));
				// A false result from Update ends the exchange as failed, without further rounds.
				if (!client.Update(true, true))
				{
					return false;
				}
				// Each received buffer is decoded whole, so only an exact match with the peer's
				// text counts.
				if (client.GetReceivedBuffer().Any(d => Encoding.UTF8.GetString(d.Buffer) == other))
				{
					return true;
				}
			}
			return false;
		}

		[Fact]
		public async Task TwoClientsExchangeDataThroughTheServer()
		{
			var port = FreePort();
			var server = StartServer(port);
			var a = Connect(port);
			var b = Connect(port);
			try
			{
				Assert.Equal(ClientState.Connected, a.State);
				Assert.Equal(ClientState.Connected, b.State);
				// Both clients run at once, since each waits for text that only the other sends.
				var ta = Task.Run(() => Exchange(a, "from a", "from b"));
				var tb = Task.Run(() => Exchange(b, "from b", "from a"));
				var both = Task.WhenAll(ta, tb);
				// If the 30 s delay finishes first, Assert.Same fails instead of the test hanging.
				Assert.Same(both, await Task.WhenAny(both, Task.Delay(30000)));
				Assert.Equal(new[] { true, true }, await both);
			}
			finally
			{
				a.Stop();
				b.Stop();
				server.Stop();
			}
		}

		[Fact]
		public void WrongPasswordIsRefusedAndTheRightOneConnects()
		{
			var port = FreePort();
			var server = StartServer(port, 0, Encoding.UTF8.GetBytes("room pass"));
			var wrong = Connect(port, 0, Encoding.UTF8.GetBytes("other pass"));
			// A client with no auth data is expected to be refused just like one with the wrong
			// password.
			var none = Connect(port);
			var right = Connect(port, 0, Encoding.UTF8.GetBytes("room pass"));
			try
			{
				Assert.Equal(ClientState.Disconnect, wrong.State);
				Assert.Equal(ClientState.Disconnect, none.State);
				Assert.Equal(ClientState.Connected, right.State);
			}
			finally
			{
				wrong.Stop();
				none.Stop();
				right.Stop();
				server.Stop();
			}
		}

		[Fact]
		public void WrongConnectionKeyIsRefused()
		{
			var port = FreePort();
			var server = StartServer(port, 1234);
			var wrong = Connect(port, 4321);
			var right = Connect(port, 1234);
			try
			{
				Assert.Equal(ClientState.Disconnect, wrong.State);
				Assert.Equal(ClientState.Connected, right.State);
			}
			finally
			{
				wrong.Stop();
				right.Stop();
				server.Stop();
			}
		}
	}
}
