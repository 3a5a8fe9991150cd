using System.Threading;

namespace thrts3.Tests.NetTrans
{
	/// <summary>
	/// Under Mono the thread pool starts with one worker per core, the test runner keeps them busy,
	/// and new workers come only every half second or so. libNetTrans's handshake blocks a pool
	/// thread on each side (server accept, client connect) and the server waits only 1 s for the
	/// client, so a server and a client in one process need the pool grown first.
	/// </summary>
	internal static class Pool
	{
		static bool _grown;

		public static void Grow()
		{
			lock (typeof(Pool))
			{
				if (_grown)
				{
					return;
				}
				const int workers = 8;
				var started = new CountdownEvent(workers);
				var release = new ManualResetEventSlim();
				for (var i = 0; i < workers; i++)
				{
					ThreadPool.QueueUserWorkItem(_ => { started.Signal(); release.Wait(); });
				}
				_grown = started.Wait(30000);
				release.Set();
			}
		}
	}
}
