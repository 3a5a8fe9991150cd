/*
 * Draws one 50 by 50 command button onto a given 2D object as stacked sprites: the icon, an
 * optional fill gauge, a frame and an optional number, at rising priorities from PriorityBattleUI
 * + 2 to + 5. A hidden button draws nothing. The icon texture is requested from the engine by path
 * on each call.
 */
using ace;

namespace thrts3.View.Battle
{
    class Utils
    {
        /// <summary>
        /// position is the icon's top-left corner; every quad is built as offsets from it, with
        /// corners listed clockwise.
        /// </summary>
        static public void DrawIcon(Object2D o, thrts3.ButtonInformation button, Vector2DF position)
        {
            if (!button.IsShown) return;

            var buttonTexture2D = Engine.Graphics.CreateTexture2D(button.ImagePath);
            ace.Color white = new ace.Color(255, 255, 255, 255);
            // Same white with alpha 128, so a disabled icon is drawn about half transparent.
            ace.Color gray = new ace.Color(255, 255, 255, 128);

            if (button.IsEnabled)
            {
                // Enabled and disabled icons differ only in vertex colour, and the whole texture
                // maps onto the square.
                o.DrawSpriteAdditionally(
                    position,
                    new ace.Vector2DF(50, 0) + position,
                    new ace.Vector2DF(50, 50) + position,
                    new ace.Vector2DF(0, 50) + position,
                    white,
                    white,
                    white,
                    white,
                    new ace.Vector2DF(0, 0),
                    new ace.Vector2DF(1, 0),
                    new ace.Vector2DF(1, 1),
                    new ace.Vector2DF(0, 1),
                    buttonTexture2D,
                    AlphaBlendMode.Blend,
                    Parameters.PriorityBattleUI + 2);
            }
            else
            {
                o.DrawSpriteAdditionally(
                    position,
                    new ace.Vector2DF(50, 0) + position,
                    new ace.Vector2DF(50, 50) + position,
                    new ace.Vector2DF(0, 50) + position,
                    gray,
                    gray,
                    gray,
                    gray,
                    new ace.Vector2DF(0, 0),
                    new ace.Vector2DF(1, 0),
                    new ace.Vector2DF(1, 1),
                    new ace.Vector2DF(0, 1),
                    buttonTexture2D,
                    AlphaBlendMode.Blend,
                    Parameters.PriorityBattleUI + 2);
            }

            // GageValue is the filled fraction from the bottom: 0.25 gives y = 37.5, so the gauge
            // covers the lowest 12.5 pixels, and zero or less draws nothing.
            if (button.GageValue > 0)
            {
                var gage_color = new ace.Color(button.GageColor.R, button.GageColor.G, button.GageColor.B, button.GageColor.A); ;

                var y = 50.0f * (1.0f - button.GageValue);
                // The UVs span the whole IconBase texture even though the quad is shortened, so
                // the texture is squeezed into the filled part.
                o.DrawSpriteAdditionally(
                    new ace.Vector2DF(0, y) + position,
                    new ace.Vector2DF(50, y) + position,
                    new ace.Vector2DF(50, 50) + position,
                    new ace.Vector2DF(0, 50) + position,
                    gage_color,
                    gage_color,
                    gage_color,
                    gage_color,
                    new ace.Vector2DF(0, 0),
                    new ace.Vector2DF(1, 0),
                    new ace.Vector2DF(1, 1),
                    new ace.Vector2DF(0, 1),
                    CommonResource.IconBase,
                    AlphaBlendMode.Blend,
                    Parameters.PriorityBattleUI + 3);
            }

            // Exactly one frame is drawn: the hover variant while the mouse is over the button,
            // the plain frame otherwise.
            if (button.IsMouseOver)
            {
                o.DrawSpriteAdditionally(
                    position,
                    new ace.Vector2DF(50, 0) + position,
                    new ace.Vector2DF(50, 50) + position,
                    new ace.Vector2DF(0, 50) + position,
                    white,
                    white,
                    white,
                    white,
                    new ace.Vector2DF(0, 0),
                    new ace.Vector2DF(1, 0),
                    new ace.Vector2DF(1, 1),
                    new ace.Vector2DF(0, 1),
                    CommonResource.IconFrameOver,
                    AlphaBlendMode.Blend,
                    Parameters.PriorityBattleUI + 4);
            }
            else
            {
                o.DrawSpriteAdditionally(
                    position,
                    new ace.Vector2DF(50, 0) + position,
                    new ace.Vector2DF(50, 50) + position,
                    new ace.Vector2DF(0, 50) + position,
                    white,
                    white,
                    white,
                    white,
                    new ace.Vector2DF(0, 0),
                    new ace.Vector2DF(1, 0),
                    new ace.Vector2DF(1, 1),
                    new ace.Vector2DF(0, 1),
                    CommonResource.IconFrame,
                    AlphaBlendMode.Blend,
                    Parameters.PriorityBattleUI + 4);
            }

            if (button.IsNumberShown)
            {
                // The number sits 2 pixels in and 28 down inside the icon, in white.
                o.DrawTextAdditionally(
                    new ace.Vector2DF(2, 28) + position,
                    white,
                    CommonResource.BattleUIFont,
                    button.Number.ToString(),
                    WritingDirection.Horizontal,
                    AlphaBlendMode.Blend,
                    Parameters.PriorityBattleUI + 5
                );
            }
        }
    }
}
