/*
 * Loads the shared fonts and battle UI textures through the ace engine into static fields.
 * Initialize must run before anything reads these fields, which are null until then.
 */
namespace thrts3
{
	class CommonResource
	{
		public static ace.Font BattleUIFont;
		public static ace.Font LoadingFont;

		public static ace.Texture2D IconFrame;
		public static ace.Texture2D IconFrameOver;
		public static ace.Texture2D IconBase;
		public static ace.Texture2D[] ProductionFrames;
	
		public static void Initialize()
		{
			BattleUIFont = ace.Engine.Graphics.CreateFont("Font/BattleUI/BattleUI.aff");
			LoadingFont = ace.Engine.Graphics.CreateFont("Font/Loading/Loading.aff");

			IconFrame = ace.Engine.Graphics.CreateTexture2D("UI/Battle/IconFrame.png");
			IconFrameOver = ace.Engine.Graphics.CreateTexture2D("UI/Battle/IconFrameOver.png");
			IconBase = ace.Engine.Graphics.CreateTexture2D("UI/Battle/IconBase.png");
			// Ten production frame textures; index i holds ProductionFrame_(i + 1).png, so the
			// files run from _1 to _10.
			ProductionFrames = new ace.Texture2D[10];
			for (int i = 0; i < ProductionFrames.Length; i++)
			{
				ProductionFrames[i] = ace.Engine.Graphics.CreateTexture2D("UI/Battle/ProductionFrame/ProductionFrame_" + (i + 1) + ".png");
			}
		}
	}
}
