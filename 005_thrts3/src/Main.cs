using System;
using System.Reflection;
using thrts3.Network;

namespace thrts3
{
	/// <summary>
	/// Starts a game for the launcher. Starting the engine, the connector handshake and the game
	/// scene are not written yet, so every member throws.
	/// </summary>
	public static class Main
	{
		/// <summary>
		/// Runs a whole game on its own engine loop; false means the engine could not start.
		/// </summary>
		public static bool Run(Renderer.RenderSettings settings, Connector connector, int playerIndex, InitializationParameter param, Assembly[] contentAssemblies)
		{
			throw new NotImplementedException("thrts3.Main.Run is not written yet.");
		}

		/// <summary>
		/// Makes the game scene for an engine that already runs.
		/// </summary>
		public static ace.Scene CreateScene(Renderer.RenderSettings settings, Connector connector, int playerIndex, InitializationParameter param, Assembly[] contentAssemblies)
		{
			throw new NotImplementedException("thrts3.Main.CreateScene is not written yet.");
		}

		/// <summary>
		/// Whether the game window has the focus.
		/// </summary>
		public static bool IsWindowActive
		{
			get { throw new NotImplementedException("thrts3.Main.IsWindowActive is not written yet."); }
		}
	}
}
