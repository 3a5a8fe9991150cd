/*
 * Draws the battle objectives panel in the top-left corner: a "目的:" list of main aims, then a
 * "ボーナス:" list of bonus aims, read from the shared UIInformation on every draw. Each aim gets a
 * checkbox, taken from one half of a two-frame texture, and a message revealed one character per
 * four units of its Time value, giving a typewriter effect. Rows advance a running y by 16 pixels,
 * so the bonus block sits directly under however many main aims there are.
 */
using System;
using System.Linq;

using ace;

/*目的UIクラス*/
namespace thrts3.View.Battle
{
    internal class Aims : TextObject2D
    {
        /// <summary>
        /// Shared UI state; MainAims and BonusAims are read through it on each draw.
        /// </summary>
        private UIInformation UI;
        //チェックボックスの画像
        private Texture2D checkBox;

        public Aims(UIInformation ui) : base()
        {
            UI = ui;
            // The checkbox image holds two frames side by side: the left half is the empty box,
            // the right half the ticked one.
            checkBox = Engine.Graphics.CreateTexture2D("UI/Battle/CheckBox.png");
        }

        //UI描画
        protected override void OnDrawAdditionally()
        {
            Font font = CommonResource.BattleUIFont;
            //色の表示
            Color white = new Color(255, 255, 255);
            //メッセージの表示位置
            float x = 10;
            // y is the top of the next row; each header and each aim adds 16.
            float y = 10;
            //メインの目的
            if (UI.MainAims.Count > 0)
            {
                DrawTextAdditionally(new Vector2DF(x, y), white, font, "目的:", WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                y += 16;
            }
            for (int i = 0; i < UI.MainAims.Count; i++)
            {
                AimInformation ai = UI.MainAims[i];
                //チェックボックスの表示
                if (ai.Checked)
                {
                    // Source rectangle (0.5,0,0.5,1) picks the right half, the ticked frame; the
                    // box sits 4 pixels below the text row to line up with the glyphs.
                    DrawRectangleAdditionally(new RectF(x, y+4, 16, 16), white, new RectF(0.5f,0,0.5f,1), checkBox, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                }
                else
                {
                    DrawRectangleAdditionally(new RectF(x, y+4, 16, 16), white, new RectF(0, 0, 0.5f, 1), checkBox, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                }
                //目的の表示
                int c = ai.Time / 4;
                // c is the count of revealed characters: with Time 20, c is 5, so only the first
                // five characters show; once c reaches the message length the whole text is drawn.
                if (ai.Message.Count() > c)
                {
                    DrawTextAdditionally(new Vector2DF(x + 16, y), white, font, ai.Message.Substring(0, c), WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                }
                else
                {
                    DrawTextAdditionally(new Vector2DF(x+16, y), white, font, ai.Message, WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                }
                y += 16;
            }
            //ボーナス
            if (UI.BonusAims.Count > 0)
            {
                // A 2-pixel gap is added only when bonus aims exist. Example: with two main aims
                // the header is at y 10, the aims at 26 and 42, and the bonus header lands at 60.
                y += 2;
            }
            if (UI.BonusAims.Count > 0)
            {
                DrawTextAdditionally(new Vector2DF(x, y), white, font, "ボーナス:", WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                y += 16;
            }
            // Bonus rows repeat the main-row layout: checkbox frame by Checked, text revealed by
            // Time / 4.
            for (int i = 0; i < UI.BonusAims.Count; i++)
            {
                AimInformation ai = UI.BonusAims[i];
                //チェックボックスの表示
                if (ai.Checked)
                {
                    DrawRectangleAdditionally(new RectF(x, y + 4, 16, 16), white, new RectF(0.5f, 0, 0.5f, 1), checkBox, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                }
                else
                {
                    DrawRectangleAdditionally(new RectF(x, y + 4, 16, 16), white, new RectF(0, 0, 0.5f, 1), checkBox, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                }
                //目的の表示
                int c = ai.Time / 4;
                if (ai.Message.Count() > c)
                {
                    DrawTextAdditionally(new Vector2DF(x + 16, y), white, font, ai.Message.Substring(0, c), WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                }
                else
                {
                    DrawTextAdditionally(new Vector2DF(x + 16, y), white, font, ai.Message, WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);
                }
                y += 16;
            }
            
        }
    }
}
