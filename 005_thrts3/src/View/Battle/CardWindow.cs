/*
 * When the card manager holds a card path, draws a white rectangle the size of that card texture
 * centered in the window, with a caption telling the player to right-click to go back, layered
 * above the rest of the battle UI.
 */
using asd;
using thrts3.View.Title;

/*カードウィンドウUIクラス*/
namespace thrts3.View.Battle
{
    internal class CardWindow : TextObject2D
    {
        //対象UIの情報をメンバ変数に所持
        private UIInformation UI;

        //コンストラクタ
        public CardWindow(UIInformation ui) : base()
        {
            UI = ui;
        }

        //UI描画
        protected override void OnDrawAdditionally()
        {
            //表示開始
            Color white = new Color(255, 255, 255);
            float s = 1;

            if (UI.CardManager.CardBasePath != string.Empty)
            {
                // The texture is loaded on every draw and used only for its size; the rectangle
                // itself is drawn with no texture.
                var cardTexture = Engine.Graphics.CreateTexture2D(UI.CardManager.CardBasePath);
                if (cardTexture != null)
                {
                    // Centering: with a 1280-wide window and a 400-wide card, startX is (1280 -
                    // 400) / 2 = 440; s scales the card and is 1 here.
                    float startX = (Engine.WindowSize.X - cardTexture.Size.X*s) / 2;
                    float startY = (Engine.WindowSize.Y - cardTexture.Size.Y*s) / 2;
                    // Priority +1000 for the panel and +1001 for its caption puts the text over
                    // the panel and both over the other battle UI.
                    DrawRectangleAdditionally(new RectF(startX,startY,cardTexture.Size.X*s,cardTexture.Size.Y*s),
                        new Color(255, 255, 255), new RectF(0, 0, 1, 1), null, AlphaBlendMode.Blend,
                        Parameters.PriorityBattleUI + 1000);
                    DrawTextAdditionally(new Vector2DF(startX, startY), white, CommonResource.BattleUIFont,
                        "カードウィンドウ\n右クリックで戻る", WritingDirection.Horizontal, AlphaBlendMode.Blend,
                        Parameters.PriorityBattleUI + 1001);
                }
            }
        }
    }
}
