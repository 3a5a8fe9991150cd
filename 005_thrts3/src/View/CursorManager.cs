/*
 * Picks the cursor shape on each update from the mouse-over state in UIInformation. The three
 * checks run in order and later ones overwrite earlier ones. A stationable unit therefore wins
 * over the farmer resource cursors, which win over the attack cursor.
 */
using asd;

namespace thrts3.View
{
    class CursorManager : asd.TextureObject2D
    {
        UIInformation UI;

        public CursorManager(UIInformation ui)
        {
            UI = ui;
        }

        protected override void OnUpdate()
        {
            if (UI.MouseOver.IsSelectedBattle)
            {
                // Attack only when the hovered object has a team, not -1, that differs from the
                // player's own; e.g. own team 0 over team 1 gives the attack cursor.
                if (UI.Team != UI.MouseOver.Team && UI.MouseOver.Team != -1)
                {
                    Cursors.Mode = CursorMode.CursorAttack;
                }
                else
                {
                    Cursors.Mode = CursorMode.Cursor;
                }
            }
            else
            {
                Cursors.Mode = CursorMode.Cursor;
            }

            if (UI.MouseOver.IsSelectedFarmer)
            {
                if (UI.MouseOver.SelectedObjectType == UIInformation.SelectedObjectType.ManaContainer)
                {
                    Cursors.Mode = CursorMode.CursorAlcohol;
                }
                else if (UI.MouseOver.SelectedObjectType == UIInformation.SelectedObjectType.Tree)
                {
                    Cursors.Mode = CursorMode.CursorWood;
                }
                else if (UI.MouseOver.SelectedObjectType == UIInformation.SelectedObjectType.Faith)
                {
                    Cursors.Mode = CursorMode.CursorFaith;
                }
                else
                {
                    // With a farmer selected, any other hovered type resets the cursor to plain,
                    // replacing an attack cursor set above.
                    Cursors.Mode = CursorMode.Cursor;
                }
            }

            if (UI.MouseOver.OnExistStationableUnit)
            {
                Cursors.Mode = CursorMode.CursorIn;
            }
        }

    }
}
