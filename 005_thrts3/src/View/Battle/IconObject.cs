/*
 * Base class for drawing command icons as extra sprites on a text object. DrawIcon paints a
 * 50-pixel icon in layers, each with its own drawing priority: the image, an upgrade badge, a
 * gauge, the frame, a number and the bound hotkey's key image. ResizableDrawIcon draws only the
 * image, gauge and frame at a given size. Both draw nothing for a hidden button.
 */
using asd;

namespace thrts3.View.Battle
{
	class IconObject : TextObject2D
	{
		protected void DrawIcon(World world, Object2D o, ButtonInformation button, Vector2DF position)
		{
			if (!button.IsShown)
			{
				return;
			}

			// The texture is requested by path on every draw; when it comes back null, the image
			// layer is skipped but the rest of the icon still draws.
			var image = Engine.Graphics.CreateTexture2D(button.ImagePath);
			var normalColor = new Color(255, 255, 255, 255);
			// Disabled icons and badges use half alpha (128 of 255) with the same white tint.
			var disabledColor = new Color(255, 255, 255, 128);

			if (image != null)
			{
				if (button.IsEnabled)
				{
					// The four corners run clockwise from the top-left and the UVs cover the whole
					// texture, so the image is stretched to 50 by 50.
					DrawSpriteAdditionally(position, position + new asd.Vector2DF(50, 0), position + new asd.Vector2DF(50, 50), position + new asd.Vector2DF(0, 50),
						normalColor, normalColor, normalColor, normalColor,
						new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
						image, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIIcon);
				}
				else
				{
					DrawSpriteAdditionally(position, position + new asd.Vector2DF(50, 0), position + new asd.Vector2DF(50, 50), position + new asd.Vector2DF(0, 50),
						disabledColor, disabledColor, disabledColor, disabledColor,
						new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
						image, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIIcon);
				}
			}

			// 強化段数
			if (button.UpgradeLevel > 0)
			{
				// The badge is looked up as IconUpgrade plus the level, so level 2 needs an
				// IconUpgrade2 entry. It is drawn at the icon's top-left at its source size.
				var image2 = CommonResource.UIImages.Images["IconUpgrade" + button.UpgradeLevel.ToString()];

				if (button.IsEnabled)
				{
					DrawRectangleAdditionally(new RectF(position.X, position.Y, (int)image2.Src.Width, (int)image2.Src.Height), normalColor, image2.UV, image2.Image, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIIcon);
				}
				else
				{
					DrawRectangleAdditionally(new RectF(position.X, position.Y, (int)image2.Src.Width, (int)image2.Src.Height), disabledColor, image2.UV, image2.Image, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIIcon);
				}
			}

			if (button.GageValue > 0.0f)
			{
				var gageColor = new Color(button.GageColor.R, button.GageColor.G, button.GageColor.B, button.GageColor.A);

				// The gauge fills from the bottom: a GageValue of 0.25 puts its top edge 37.5 px
				// down, leaving a 12.5 px bar.
				var height = 50 * (1.0f - button.GageValue);
				DrawSpriteAdditionally(position + new Vector2DF(0, height), position + new asd.Vector2DF(50, height), position + new asd.Vector2DF(50, 50), position + new asd.Vector2DF(0, 50),
					gageColor, gageColor, gageColor, gageColor,
							new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
							CommonResource.IconBase, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIIconGage);
			}

			// The frame is drawn whether or not the button is enabled; hovering only swaps in the
			// highlighted frame texture.
			if (button.IsMouseOver)
			{
				DrawSpriteAdditionally(position, position + new asd.Vector2DF(50, 0), position + new asd.Vector2DF(50, 50), position + new asd.Vector2DF(0, 50),
					normalColor, normalColor, normalColor, normalColor,
					new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
					CommonResource.IconFrameOver, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIFrame);
			}
			else
			{
				DrawSpriteAdditionally(position, position + new asd.Vector2DF(50, 0), position + new asd.Vector2DF(50, 50), position + new asd.Vector2DF(0, 50),
					normalColor, normalColor, normalColor, normalColor,
					new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
					CommonResource.IconFrame, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIFrame);
			}

			if (button.IsNumberShown)
			{
				// The number sits 2 px right of and 28 px below the icon's top-left, always at
				// full alpha.
				DrawTextAdditionally(position + new asd.Vector2DF(2, 28), normalColor, CommonResource.BattleUIFont, button.Number.ToString(), WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUIIconNumber);
			}

			asd.Keys hotKey;
			string path;
			// The key image is shown only when the button's hotkey name has a binding in the world
			// and that key has an image path.
			if (world.HotKeys.TryGetValue(button.HotKey, out hotKey) && world.KeyToPath.TryGetValue(hotKey, out path))
			{
				var image2 = Engine.Graphics.CreateTexture2D(path);

				if (image2 != null)
				{
					// The key image hangs 34 px below the icon's top and keeps its own texture
					// size rather than being scaled.
					var basePos = new asd.Vector2DF(0, 34);
					DrawSpriteAdditionally(position + basePos, position + basePos + new asd.Vector2DF(image2.Size.X, 0), position + basePos + new asd.Vector2DF(image2.Size.X, image2.Size.Y), position + basePos + new asd.Vector2DF(0, image2.Size.Y),
						normalColor, normalColor, normalColor, normalColor,
						new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
						image2, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIHotKey);
				}
			}
		}

		/// <summary>
		/// Draws the same layers as DrawIcon, except that each square is buttonSize wide and there
		/// is no upgrade badge, number or key image.
		/// </summary>
		protected void ResizableDrawIcon(World world, Object2D o, ButtonInformation button, Vector2DF position, int buttonSize)
		{
			if (!button.IsShown)
			{
				return;
			}

			var image = Engine.Graphics.CreateTexture2D(button.ImagePath);
			var normalColor = new Color(255, 255, 255, 255);
			var disabledColor = new Color(255, 255, 255, 128);

			if (image != null)
			{
				if (button.IsEnabled)
				{
					DrawSpriteAdditionally(position, position + new asd.Vector2DF(buttonSize, 0), position + new asd.Vector2DF(buttonSize, buttonSize), position + new asd.Vector2DF(0, buttonSize),
						normalColor, normalColor, normalColor, normalColor,
						new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
						image, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIIcon);
				}
				else
				{
					DrawSpriteAdditionally(position, position + new asd.Vector2DF(buttonSize, 0), position + new asd.Vector2DF(buttonSize, buttonSize), position + new asd.Vector2DF(0, buttonSize),
						disabledColor, disabledColor, disabledColor, disabledColor,
						new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
						image, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIIcon);
				}
			}

			if (button.GageValue > 0.0f)
			{
				var gageColor = new Color(button.GageColor.R, button.GageColor.G, button.GageColor.B, button.GageColor.A);

				// With a buttonSize of 40 and a GageValue of 0.5, the gauge starts 20 px down and
				// covers the lower half.
				var height = buttonSize * (1.0f - button.GageValue);
				DrawSpriteAdditionally(position + new Vector2DF(0, height), position + new asd.Vector2DF(buttonSize, height), position + new asd.Vector2DF(buttonSize, buttonSize), position + new asd.Vector2DF(0, buttonSize),
					gageColor, gageColor, gageColor, gageColor,
							new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
							CommonResource.IconBase, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIIconGage);
			}

			if (button.IsMouseOver)
			{
				DrawSpriteAdditionally(position, position + new asd.Vector2DF(buttonSize, 0), position + new asd.Vector2DF(buttonSize, buttonSize), position + new asd.Vector2DF(0, buttonSize),
					normalColor, normalColor, normalColor, normalColor,
					new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
					CommonResource.IconFrameOver, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIFrame);
			}
			else
			{
				DrawSpriteAdditionally(position, position + new asd.Vector2DF(buttonSize, 0), position + new asd.Vector2DF(buttonSize, buttonSize), position + new asd.Vector2DF(0, buttonSize),
					normalColor, normalColor, normalColor, normalColor,
					new asd.Vector2DF(0, 0), new asd.Vector2DF(1, 0), new asd.Vector2DF(1, 1), new asd.Vector2DF(0, 1),
					CommonResource.IconFrame, asd.AlphaBlendMode.Blend, Parameters.PriorityBattleUIFrame);
			}
		}
	}
}
