/*
 * Draws the station icons. For each index, UIUtils gives a position and size, a frame is drawn at
 * that slot, and then the button itself is drawn through ResizableDrawIcon.
 */
using System.Linq;
using asd;

namespace thrts3.View.Battle
{
	class StaionIcon : IconObject
	{
		public World World;
		public UIInformation UI;

		public StaionIcon(World world, UIInformation ui)
		{
			World = world;
			UI = ui;
		}

		protected override void OnDrawAdditionally()
		{
			// Nothing is drawn unless at least one icon is shown; once one is, every slot up to
			// StationIconsLength gets a frame, hidden ones included.
			if (!UI.StationIcons.Any(a => a.IsShown))
			{
				return;
			}

			var length = UI.StationIconsLength;

			for (int i = 0; i < length; i++)
			{
				var o = UI.StationIcons[i];

				int x;
				int y;
				int size;
				UIUtils.CalcStationIconsPositionAndSize(i, length, out x, out y, out size);

				var position = new Vector2DF(x, y);

				// 枠の描画
				var frameColor = new Color(255, 255, 255, 255);

				DrawSpriteAdditionally(position, position + new asd.Vector2DF(size, 0), position + new asd.Vector2DF(size, size), position + new asd.Vector2DF(0, size),
					frameColor, frameColor, frameColor, frameColor,
					new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
					CommonResource.IconFrame, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIItem1);

				ResizableDrawIcon(World, this, o, position, size);
			}
		}
	}
}
