/*
 * Draws the choice bar: for each entry in UIInformation.Selectors, an icon standing on the bottom
 * edge at y 720 and a text panel with caption and description, both centered on the x from
 * UIUtils.CalcSelectorPosition. Disabled entries are drawn at alpha 128, the hovered one
 * (OveredSelectorIndex) gets its panel drawn twice, and a fixed right-click hint follows. With no
 * selectors nothing is drawn, hint included.
 */
using System.ComponentModel;

using asd;
using thrts3.View.Title;

/*選択肢UIクラス*/
namespace thrts3.View.Battle
{
    internal class Selector : TextObject2D
    {
        //対象UIの情報をメンバ変数に所持
        private UIInformation UI;

        //選択肢背景画像
        private Texture2D panel;

        //コンストラクタ
        public Selector(UIInformation ui) : base()
        {
            UI = ui;
            panel = Engine.Graphics.CreateTexture2D("Data/UI/Battle/SelectorPanel.png");
        }

        //UI描画
        protected override void OnDrawAdditionally()
        {
            //選択肢表示
            if (UI.Selectors == null)
            {
                // Null means no choices are open; returning here also hides the right-click hint.
                return;
            }

            //選択肢アイコンの描画
            for (int i=0; i<UI.Selectors.Length; i++)
            {
                var s = UI.Selectors[i];
                // Icons are loaded each draw from the entry's path; only the returned x is used in
                // this loop, y is replaced below.
                var t = Engine.Graphics.CreateTexture2D(s.ImagePath);
                int x, y;
                UIUtils.CalcSelectorPosition(i, out x, out y, UI.Selectors);
                RectF rectf = new RectF();
                rectf.Width = t.Size.X;
                rectf.Height = t.Size.Y;
                // Centers the icon on x and rests its bottom on y 720: a 64-pixel-high icon gets Y
                // 656.
                rectf.X = x - rectf.Width / 2;
                rectf.Y = 720 - rectf.Height;
                Color color;
                if (s.IsEnabled)
                {
                    color = new Color(255, 255, 255);
                }
                else
                {
                    color = new Color(255, 255, 255, 128);
                }
                DrawRectangleAdditionally(rectf, color, new RectF(0, 0, 1, 1), t, AlphaBlendMode.Blend, Parameters.PriorityBattleUISelector);
            }

            //選択肢テキスト表示
            for (int i=0; i<UI.Selectors.Length; i++)
            {
                var s = UI.Selectors[i];
                int x, y;
                UIUtils.CalcSelectorPosition(i, out x, out y, UI.Selectors);
                RectF rectf = new RectF();
                rectf.Width = panel.Size.X;
                rectf.Height = panel.Size.Y;
                // Panels use both x and y from CalcSelectorPosition, centered on x like the icons,
                // and are drawn in a second loop after all icons.
                rectf.X = x - rectf.Width / 2;
                rectf.Y = y;
                Color color;
                if (s.IsEnabled)
                {
                    color = new Color(255, 255, 255);
                }
                else
                {
                    color = new Color(255, 255, 255, 128);
                }
                DrawRectangleAdditionally(rectf, color, new RectF(0, 0, 1, 1), panel, AlphaBlendMode.Blend, Parameters.PriorityBattleUISelector);
                if (UI.OveredSelectorIndex == i)
                {
                    // Drawing the same panel again with alpha blending makes the hovered panel
                    // look stronger than the rest.
                    DrawRectangleAdditionally(rectf, color, new RectF(0, 0, 1, 1), panel, AlphaBlendMode.Blend, Parameters.PriorityBattleUISelector);
                }
                // Caption at (10,10) and description at (15,30) inside the panel, in the panel's
                // color so disabled text is dimmed too.
                DrawTextAdditionally(new Vector2DF(x - panel.Size.X / 2 + 10, y + 10), color, 
                    CommonResource.BattleUIFont, s.Caption, WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUISelector);
                DrawTextAdditionally(new Vector2DF(x - panel.Size.X / 2 + 15, y + 30), color,
                    CommonResource.BattleUIFont, s.Description, WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUISelector);
            }

            //右クリックメッセージ表示
            DrawTextAdditionally(new Vector2DF(900, 700), new Color(255, 255, 255),
                    CommonResource.BattleUIFont, "右クリックで選択肢を閉じます。", WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUISelector);
        }
    }
}
