/*
 * Starts the engine in a 1280x720 DirectX 11 window, mounts the asset packs and fades into the
 * logo scene. It then pumps events and updates until the engine stops, and returns false only when
 * initialization fails.
 */
using System.IO;
using System.Windows;

using thrts3.Scene;

namespace thrts3
{
	class MainLoop
	{
		public static bool IsMainLoop = true;

		public static bool Run()
		{
			var op = new ace.EngineOption();
			op.GraphicsDevice = ace.GraphicsDeviceType.DirectX11;
			op.IsFullScreen = false;

			string title = "幻想戦略譚～Age of Ethanols III～";
			title += " 第12回 博麗神社例大祭 開発途中版(2015/05/16)";

			if (!ace.Engine.Initialize(title, 1280, 720, op))
			{
				MessageBox.Show("DirectX最新版がインストールされていません。\nマニュアルを確認し、インストールするようお願いします。");
				return false;
			}

			// アセット読み込み
			ace.Engine.File.AddRootDirectory("Data00.pack");
			// The second pack is optional, and both are mounted before any scene loads.
			if (File.Exists("Data01.pack")) ace.Engine.File.AddRootDirectory("Data01.pack");

			// ロゴへ移行
			var logo = new Scene.Logo();
			ace.Engine.ChangeSceneWithTransition(logo, new ace.TransitionFade(0.5f, 0.5f));

			// メインループ
			while (ace.Engine.DoEvents())
			{
				ace.Engine.Update();
			}

			ace.Engine.Terminate();

			return true;
		}
	}
}
