/*
 * Draws the battle help panel from the shared UIInformation every frame. The first part is a row
 * of help icons, each with a hover or normal frame and a blinking badge until it is clicked. The
 * second part, drawn when a panel image is selected, is a dimmed screen, a closing hint and the
 * centered image. OnUpdate only advances the timer that drives the blink, and all drawing uses one
 * priority just above the battle UI.
 */
using System;
using ace;
using thrts3.View;

namespace thrts3.View.Battle
{
    class HelpPanel : ace.TextObject2D
    {
        UIInformation UI;

        Texture2D iconNew;

        float time = 0.0f;

        public HelpPanel(UIInformation ui)
        {
            UI = ui;

            iconNew = ace.Engine.Graphics.CreateTexture2D("UI/Battle/IconNew.png");
        }

        protected override void OnUpdate()
        {
            time += Engine.DeltaTime;
        }

        protected override void OnDrawAdditionally()
        {
            Color color = new Color(255, 255, 255);

            int priority = Parameters.PriorityBattleUI + 5;

            // icons
            {
                int icon_count = 0;
                // Icons are placed by index through UIUtils.CalcHelpPanelButtonPosition; the
                // IsMouseOver and IsClicked entries at the same index choose the frame and the
                // badge.
                foreach (var icon in UI.HelpPanel.Icons)
                {
                    Int32 x, y;
                    UIUtils.CalcHelpPanelButtonPosition(icon_count, out x, out y);
                    Vector2DF pos = new Vector2DF(x, y);

                    Texture2D icon_texture = ace.Engine.Graphics.CreateTexture2D(icon);
                    // The whole texture, UV 0 to 1, is stretched onto a 50x50 square at the icon's
                    // position.
                    base.DrawRectangleAdditionally(new RectF(x, y, 50, 50), new Color(255, 255, 255), new RectF(0, 0, 1, 1), icon_texture, AlphaBlendMode.Blend, priority);

                    bool is_mouseover = UI.HelpPanel.IsMouseOver[icon_count];
                    bool is_clicked = UI.HelpPanel.IsClicked[icon_count];

                    if (is_mouseover)
                    {
                        base.DrawSpriteAdditionally(
                            pos,
                            pos + new Vector2DF(50, 0),
                            pos + new Vector2DF(50, 50),
                            pos + new Vector2DF(0, 50),
                            color,
                            color,
                            color,
                            color,
                            new Vector2DF(0, 0),
                            new Vector2DF(1, 0),
                            new Vector2DF(1, 1),
                            new Vector2DF(0, 1),
                            CommonResource.IconFrameOver, AlphaBlendMode.Blend, priority);
                    }
                    else
                    {
                        base.DrawSpriteAdditionally(
                            pos,
                            pos + new Vector2DF(50, 0),
                            pos + new Vector2DF(50, 50),
                            pos + new Vector2DF(0, 50),
                            color,
                            color,
                            color,
                            color,
                            new Vector2DF(0, 0),
                            new Vector2DF(1, 0),
                            new Vector2DF(1, 1),
                            new Vector2DF(0, 1),
                            CommonResource.IconFrame, AlphaBlendMode.Blend, priority);
                    }

                    if (!is_clicked)
                    {
                        // Alpha is (cos(time*3.14)+1)/2*255, a pulse of about two seconds: time 0
                        // gives 255, time 1 gives about 0, and time 2 gives near 255 again.
                        byte a = (byte)(((Math.Cos(time * 3.14) + 1) / 2) * 255);
                        // The badge sits 7 pixels up and left of the icon and is drawn at its own
                        // texture size.
                        base.DrawRectangleAdditionally(new RectF(pos.X - 7, pos.Y - 7, iconNew.Size.X, iconNew.Size.Y), new Color(255, 255, 255, a), new RectF(0, 0, 1, 1), iconNew, AlphaBlendMode.Blend, priority);
                    }

                    icon_count++;
                }
            }


            // panel
            {
                // An empty path means no panel is open, so only the icons are drawn.
                if (UI.HelpPanel.ShownPanel != string.Empty)
                {
                    { // background
                        // Black at alpha 100 over the whole window dims the game behind the panel;
                        // the hint text says right-click closes the explanation.
                        base.DrawRectangleAdditionally(new RectF(0, 0, ace.Engine.WindowSize.X, ace.Engine.WindowSize.Y), new Color(0, 0, 0, 100), new RectF(0, 0, 1, 1), null, AlphaBlendMode.Blend, priority);
                        base.DrawTextAdditionally(new Vector2DF(900, 600), new Color(255, 255, 255), CommonResource.BattleUIFont, "右クリックで説明を閉じます。", WritingDirection.Horizontal, AlphaBlendMode.Blend, priority);
                    }

                    {
                        Texture2D texture = ace.Engine.Graphics.CreateTexture2D(UI.HelpPanel.ShownPanel);
                        // A null texture skips only the image; the dimming and the hint are still
                        // drawn.
                        if (texture != null)
                        {
                            // Centers the image; e.g. a 1280-wide window and an 800-wide image
                            // give x = 240.
                            int x = (ace.Engine.WindowSize.X - texture.Size.X) / 2;
                            int y = (ace.Engine.WindowSize.Y - texture.Size.Y) / 2;

                            base.DrawRectangleAdditionally(new RectF(x, y, texture.Size.X, texture.Size.Y), new Color(255, 255, 255), new RectF(0, 0, 1, 1), texture, AlphaBlendMode.Blend, priority);
                        }
                    }
                }
            }
        }
    }
}
