/*
 * Draws the battle menu from the hover and visibility flags in UIInformation.Menu. The menu button
 * always appears, using the second image of CommonResource.BattleMenus while the mouse is over it
 * and the first otherwise. When the return-to-title or surrender entry is open a background panel
 * is drawn, and each open entry (return to game, return to title, surrender) is drawn fully opaque
 * while hovered and at alpha 100 of 255 otherwise, which is how the hovered choice is highlighted.
 * Positions come from UIUtils, sizes from CommonResource, and everything uses
 * PriorityBattleUIMenu.
 */
using asd;
using thrts3.View.Title;

/*メニューUIクラス*/
namespace thrts3.View.Battle
{
    internal class Menu : TextObject2D
    {
        //対象UIの情報をメンバ変数に所持
        private UIInformation UI;

        //コンストラクタ
        public Menu(UIInformation ui) : base()
        {
            UI = ui;
        }

        //UI描画
        protected override void OnDrawAdditionally()
        {
            //メニューボタンの表示
            if (UI.Menu.IsMouseOver)
            {
                // Hovered state uses BattleMenus[1], stretched to BattleMenuSize at MenuPosition.
                DrawRectangleAdditionally(
                    new RectF(UIUtils.MenuPosition.X, UIUtils.MenuPosition.Y,
                        CommonResource.BattleMenuSize.X, CommonResource.BattleMenuSize.Y),
                    new Color(255, 255, 255),
                    new RectF(0, 0, 1, 1),
                    CommonResource.BattleMenus[1], AlphaBlendMode.Blend,
                    Parameters.PriorityBattleUIMenu
                );
            }
            else
            {
                // Normal state uses BattleMenus[0] in the same rectangle, so the button swaps
                // images without moving.
                DrawRectangleAdditionally(
                    new RectF(UIUtils.MenuPosition.X, UIUtils.MenuPosition.Y,
                        CommonResource.BattleMenuSize.X, CommonResource.BattleMenuSize.Y),
                    new Color(255, 255, 255),
                    new RectF(0, 0, 1, 1),
                    CommonResource.BattleMenus[0], AlphaBlendMode.Blend,
                    Parameters.PriorityBattleUIMenu
                );
            }
            //メニュー背景の表示
            if (UI.Menu.IsReturnToTitleShown || UI.Menu.IsSurrenderedShown)
            {
                // The background appears only when the title or surrender entry is shown; the
                // return-to-game flag alone does not bring it up.
                DrawRectangleAdditionally(
                    new RectF(UIUtils.MenuBackPosition.X, UIUtils.MenuBackPosition.Y,
                        CommonResource.BattleMenuBackSize.X, CommonResource.BattleMenuBackSize.Y),
                    new Color(255, 255, 255),
                    new RectF(0, 0, 1, 1),
                    CommonResource.BattleMenuBack, AlphaBlendMode.Blend,
                    Parameters.PriorityBattleUIMenu
                );
            }
            // Each entry below follows one pattern: skipped when hidden, plain white when hovered,
            // white at alpha 100 when not, with the same texture and rectangle in both cases.
            if (UI.Menu.IsReturnToGameShown)
            {
                if (UI.Menu.IsReturnToGameOver)
                {
                    DrawRectangleAdditionally(
                        new RectF(UIUtils.MenuReturnToGamePosition.X, UIUtils.MenuReturnToGamePosition.Y,
                            CommonResource.BattleMenuReturnToGameSize.X, CommonResource.BattleMenuReturnToGameSize.Y),
                        new Color(255, 255, 255),
                        new RectF(0, 0, 1, 1),
                        CommonResource.BattleMenuReturnToGame, AlphaBlendMode.Blend,
                        Parameters.PriorityBattleUIMenu
                    );
                }
                else
                {
                    // Alpha 100 of 255 dims the unhovered entry to roughly 40 percent opacity.
                    DrawRectangleAdditionally(
                        new RectF(UIUtils.MenuReturnToGamePosition.X, UIUtils.MenuReturnToGamePosition.Y,
                            CommonResource.BattleMenuReturnToGameSize.X, CommonResource.BattleMenuReturnToGameSize.Y),
                        new Color(255, 255, 255, 100),
                        new RectF(0, 0, 1, 1),
                        CommonResource.BattleMenuReturnToGame, AlphaBlendMode.Blend,
                        Parameters.PriorityBattleUIMenu
                    );
                }
            }
            // Return-to-title entry, with its own position and size from UIUtils and
            // CommonResource.
            if (UI.Menu.IsReturnToTitleShown)
            {
                if (UI.Menu.IsReturnToTitleOver)
                {
                    DrawRectangleAdditionally(
                        new RectF(UIUtils.MenuReturnToTitlePosition.X, UIUtils.MenuReturnToTitlePosition.Y,
                            CommonResource.BattleMenuReturnToTitleSize.X, CommonResource.BattleMenuReturnToTitleSize.Y),
                        new Color(255, 255, 255),
                        new RectF(0, 0, 1, 1),
                        CommonResource.BattleMenuReturnToTitle, AlphaBlendMode.Blend,
                        Parameters.PriorityBattleUIMenu
                    );
                }
                else
                {
                    DrawRectangleAdditionally(
                        new RectF(UIUtils.MenuReturnToTitlePosition.X, UIUtils.MenuReturnToTitlePosition.Y,
                            CommonResource.BattleMenuReturnToTitleSize.X, CommonResource.BattleMenuReturnToTitleSize.Y),
                        new Color(255, 255, 255, 100),
                        new RectF(0, 0, 1, 1),
                        CommonResource.BattleMenuReturnToTitle, AlphaBlendMode.Blend,
                        Parameters.PriorityBattleUIMenu
                    );
                }
            }
            // Surrender entry; its shown and hovered flags are read apart from the other entries,
            // so any mix of entries can be drawn at once.
            if (UI.Menu.IsSurrenderedShown)
            {
                if (UI.Menu.IsSurrenderedOver)
                {
                    DrawRectangleAdditionally(
                        new RectF(UIUtils.MenuSurrenderPosition.X, UIUtils.MenuSurrenderPosition.Y,
                            CommonResource.BattleMenuSurrenderSize.X, CommonResource.BattleMenuSurrenderSize.Y),
                        new Color(255, 255, 255),
                        new RectF(0, 0, 1, 1),
                        CommonResource.BattleMenuSurrender, AlphaBlendMode.Blend,
                         Parameters.PriorityBattleUIMenu
                    );
                }
                else
                {
                    DrawRectangleAdditionally(
                        new RectF(UIUtils.MenuSurrenderPosition.X, UIUtils.MenuSurrenderPosition.Y,
                            CommonResource.BattleMenuSurrenderSize.X, CommonResource.BattleMenuSurrenderSize.Y),
                        new Color(255, 255, 255, 100),
                        new RectF(0, 0, 1, 1),
                        CommonResource.BattleMenuSurrender, AlphaBlendMode.Blend,
                        Parameters.PriorityBattleUIMenu
                    );
                }
            }
        }
    }
}
