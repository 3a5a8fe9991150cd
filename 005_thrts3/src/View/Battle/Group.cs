/*
 * Draws one badge per non-empty unit group: a background plate, the group's icon, its unit count
 * and, when one is bound, a hotkey icon. Slot positions come from UIUtils.CalcGroupIconPosition
 * using the group's index, so an empty group leaves its slot blank instead of shifting the others.
 * Hotkey icons are found by two lookups in the World, first from the group's hotkey to a key, then
 * from that key to an image path.
 */
using asd;
using thrts3.View.Title;

/*グループUIクラス*/
namespace thrts3.View.Battle
{
    internal class Group : TextObject2D
    {
        //対象UIの情報をメンバ変数に所持
        public UIInformation UI;
        /// <summary>
        /// Used only for its HotKeys and KeyToPath tables.
        /// </summary>
        private World world;

        //グループアイコン背景
        private Texture2D back;

        //色
        private Color white = new Color(255, 255, 255);

        //コンストラクタ
        public Group(World world, UIInformation ui) : base()
        {
            this.world = world;
            UI = ui;
            back = Engine.Graphics.CreateTexture2D("UI/Battle/Group.png");
        }

        //UI描画
        protected override void OnDrawAdditionally()
        {
            var font = CommonResource.BattleUIFont;

            //グループ状況の描画
            for (int i = 0; i < UI.Groups.Length; i++)
            {
                var g = UI.Groups[i];
                // Empty groups are skipped but i still advances, keeping each group at its fixed
                // slot.
                if (g.Count == 0)
                {
                    continue;
                }
                int x, y;
                UIUtils.CalcGroupIconPosition(i, out x, out y);
                var pos = new Vector2DF(x, y);

                //背景の表示
                var offset = new Vector2DF();
                // The plate is drawn at its full texture size with unit UVs; offset is zero, so it
                // starts exactly at the slot position.
                DrawSpriteAdditionally(
                    pos + offset, pos + offset + new Vector2DF(back.Size.X, 0),
                    pos + offset + new Vector2DF(back.Size.X, back.Size.Y), pos + offset + new Vector2DF(0, back.Size.Y),
                    white, white, white, white,
                    new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                    back, AlphaBlendMode.Blend, Parameters.PriorityBattleUI);

                //アイコンの表示
                var grpIconOffset = new Vector2DF(5, 1);
                // The group icon is loaded from its path each draw and drawn 20 by 20 pixels at
                // (5,1) inside the plate, one priority above it so it sits on top.
                var u = Engine.Graphics.CreateTexture2D(g.ImagePath);
                const int grpIconSize = 20;
                if (u != null)
                {
                    DrawSpriteAdditionally(
                        pos + grpIconOffset, pos + grpIconOffset + new Vector2DF(grpIconSize, 0),
                        pos + grpIconOffset + new Vector2DF(grpIconSize, grpIconSize), pos + grpIconOffset + new Vector2DF(0, grpIconSize),
                        white, white, white, white,
                        new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                        u, AlphaBlendMode.Blend, Parameters.PriorityBattleUI+1);
                }

                //文字の表示
                var textOffset = new Vector2DF(grpIconSize + 6, 1);
                // The count text starts at x 26 (icon size 20 plus 6), just right of the icon.
                DrawTextAdditionally(pos + textOffset, white, font, g.Count.ToString(),
                    WritingDirection.Horizontal, AlphaBlendMode.Blend, Parameters.PriorityBattleUI+1);

                //ホットキーアイコンの表示
                Keys key;
                string path;
                // Both lookups must succeed; a hotkey with no key, or a key with no image path,
                // leaves the badge without a hotkey icon.
                if (world.HotKeys.TryGetValue(g.HotKey, out key)
                    &&
                    world.KeyToPath.TryGetValue(key, out path))
                {
                    Texture2D hotKeyUI = Engine.Graphics.CreateTexture2D(path);
                    if (hotKeyUI != null)
                    {
                        // The hotkey icon goes at (17,21) from the slot, at its own texture size
                        // and on its own priority layer.
                        var hotKeyOffset = new Vector2DF(17, 21);
                        DrawSpriteAdditionally(
                            pos + hotKeyOffset, pos + hotKeyOffset + new Vector2DF(hotKeyUI.Size.X, 0),
                            pos + hotKeyOffset + new Vector2DF(hotKeyUI.Size.X, hotKeyUI.Size.Y),
                            pos + hotKeyOffset + new Vector2DF(0, hotKeyUI.Size.Y),
                            white, white, white, white,
                            new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                            hotKeyUI, AlphaBlendMode.Blend, Parameters.PriorityBattleUIHotKey);
                    }
                }
            }
        }
    }
}
