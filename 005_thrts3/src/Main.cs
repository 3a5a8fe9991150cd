using System;
using System.IO;
using System.Reflection;
using thrts3.Network;

namespace thrts3
{
	/// <summary>
	/// Starts a game for the launcher: the content assemblies, the connector handshake that agrees
	/// on the parameters, and the game scene, on an engine of its own (Run) or on the running one
	/// (CreateScene).
	/// </summary>
	public static class Main
	{
		/// <summary>
		/// Runs a whole game on its own engine loop; false means the engine could not start.
		/// </summary>
		public static bool Run(Renderer.RenderSettings settings, Connector connector, int playerIndex, InitializationParameter param, Assembly[] contentAssemblies)
		{
			var op = new ace.EngineOption();
			op.GraphicsDevice = ace.GraphicsDeviceType.DirectX11;
			op.IsFullScreen = false;

			if (!ace.Engine.Initialize("thrts3", 1280, 720, op))
			{
				return false;
			}

			// アセット読み込み
			ace.Engine.File.AddRootDirectory("Data00.pack");
			if (File.Exists("Data01.pack")) ace.Engine.File.AddRootDirectory("Data01.pack");

			var scene = CreateScene(settings, connector, playerIndex, param, contentAssemblies);
			ace.Engine.ChangeSceneWithTransition(scene, new ace.TransitionFade(0.5f, 0.5f));

			// メインループ
			while (ace.Engine.DoEvents())
			{
				ace.Engine.Update();
			}

			((Scene.Game)scene).Terminate();
			connector.Terminate();
			ace.Engine.Terminate();

			return true;
		}

		/// <summary>
		/// Makes the game scene for an engine that already runs. The host (player 0) waits for the
		/// human players and sends the parameters; every player plays with the parameters the
		/// connector hands back.
		/// </summary>
		public static ace.Scene CreateScene(Renderer.RenderSettings settings, Connector connector, int playerIndex, InitializationParameter param, Assembly[] contentAssemblies)
		{
			Script.Cache.Initialize(contentAssemblies);
			CommonResource.Initialize();

			var game = new Scene.Game(settings);
			game.Connector = connector;
			game.PlayerIndex = playerIndex;
			connector.Game = game;

			InitializationParameter agreed = null;
			if (playerIndex == 0)
			{
				bool progress = false;
				while (!progress)
				{
					connector.WaitPlayers(param, out progress);
					System.Threading.Thread.Sleep(16);
				}
				connector.TranslateOnSentInitializing(param, out agreed);
			}

			while (agreed == null)
			{
				connector.TranslateOnWaitInitializing(ref agreed);
				System.Threading.Thread.Sleep(16);
			}

			game.Initialize(agreed);

			return game;
		}

		/// <summary>
		/// Whether the game window has the focus. The engine's window is the only window the game
		/// has, so it counts as active.
		/// </summary>
		public static bool IsWindowActive
		{
			get { return true; }
		}
	}
}
