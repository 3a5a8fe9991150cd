/*
 * Draws one fixed icon. Each frame it marks the shared UI.NeetIcon button as shown, sets its image
 * path and hands it to DrawIcon at UIUtils.NeetIconPosition.
 */
using asd;

namespace thrts3.View.Battle
{
	class NeetIcon : IconObject
	{
		public World World;
		public UIInformation UI;

		public Texture2D Icon;

		public NeetIcon(World world, UIInformation ui)
		{
			World = world;
			UI = ui;
			Icon = Engine.Graphics.CreateTexture2D("thrts3/Image/Icon/WORKER.png");
		}

		protected override void OnDrawAdditionally()
		{
			var button = UI.NeetIcon;

			button.IsShown = true;
			button.ImagePath = "thrts3/Image/Icon/WORKER.png";

			var position = UIUtils.NeetIconPosition;

			DrawIcon(World, this, button, position);
		}
	}
}
