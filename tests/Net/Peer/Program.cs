using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using thrts3NetworkDLL;
using thrts3NetworkDLL.Network;

namespace thrts3.Tests.Net.Peer
{
	/// <summary>
	/// Test helper: a second process for the Thrts3Networking test, since Thrts3Networking is one
	/// per process. "NetPeer port [password]" hosts a game on the port the way ConnectorForOnline
	/// sets it up (delay 3, 2 clients, MD5 of the password), prints "ready", then sends "host"
	/// each round until it receives "client". Exit code 0 when it did.
	/// </summary>
	public static class Program
	{
		static int Main(string[] args)
		{
			var net = Thrts3Networking.Instance;
			Setup(args.Length > 1 ? args[1] : null, null);
			if (!net.Start(int.Parse(args[0]), null, true))
			{
				Console.WriteLine("failed");
				return 1;
			}
			Console.WriteLine("ready");
			var ok = Exchange("host", "client", 30);
			Thread.Sleep(1000);
			net.Stop();
			return ok ? 0 : 1;
		}

		/// <summary>What ConnectorForOnline.Start does before it starts Thrts3Networking.</summary>
		public static void Setup(string password, int? connectKey)
		{
			var net = Thrts3Networking.Instance;
			net.Reset(true);
			net.Delay = 3;
			net.MaxClient = 2;
			if (connectKey.HasValue)
			{
				net.ConnectKey = connectKey.Value;
			}
			if (password != null)
			{
				net.SetAuthKey(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password)));
			}
		}

		/// <summary>Sends mine every round, as ConnectorForOnline does, until other comes back.</summary>
		public static bool Exchange(string mine, string other, int seconds)
		{
			var net = Thrts3Networking.Instance;
			var send = new InputParameter();
			var sw = Stopwatch.StartNew();
			while (sw.Elapsed.TotalSeconds < seconds)
			{
				send.Clear(-1);
				send.AppendInputByData(Encoding.UTF8.GetBytes(mine));
				if (!net.AddSendParam(send) || !net.Send(true) || !net.Recv(true, true))
				{
					return false;
				}
				if (net.GetReceivedParam().Inputs.Any(p => Encoding.UTF8.GetString(p.InputData) == other))
				{
					return true;
				}
			}
			return false;
		}
	}
}
