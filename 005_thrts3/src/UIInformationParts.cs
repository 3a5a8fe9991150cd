/*
 * Plain data records for UI state: aim messages, the escape menu, the help panel, cards, and what
 * lies under the mouse, plus a grid-based event area. Each record's CopyTo overwrites an existing
 * target instead of creating one, so callers can keep and refill their own instances. List fields
 * are refilled in place, and their elements are shared rather than cloned.
 */
using System.Collections.Generic;
using ace;

namespace thrts3
{
    class AimInformation
    {
        public bool Checked;
        public string Message = string.Empty;
        public int Time = 0;

        public void CopyTo(AimInformation info)
        {
            info.Checked = Checked;
            info.Message = Message;
            info.Time = Time;
        }
    }

    class MenuInformation
    {
        public bool IsMouseOver = false;
        // Escapeメニューの表示状態

        // ゲームに戻るボタン
        public bool IsReturnToGameShown = false;
        public bool IsReturnToGameOver = false;

        // タイトルへ戻るボタン
        public bool IsReturnToTitleShown = false;
        public bool IsReturnToTitleOver = false;

        // 降伏ボタン
        public bool IsSurrenderedShown = false;
        public bool IsSurrenderedOver = false;

        public void CopyTo(MenuInformation info)
        {
            info.IsMouseOver = IsMouseOver;

            info.IsReturnToGameShown = IsReturnToGameShown;
            info.IsReturnToGameOver = IsReturnToGameOver;

            info.IsReturnToTitleShown = IsReturnToTitleShown;
            info.IsReturnToTitleOver = IsReturnToTitleOver;

            info.IsSurrenderedShown = IsSurrenderedShown;
            info.IsSurrenderedOver = IsSurrenderedOver;
        }
    }

    /// <summary>
    /// The three lists are parallel by icon index; HelpPanel reads IsMouseOver and IsClicked at
    /// each icon's index, so they need at least as many entries as Icons. An empty ShownPanel means
    /// no panel is open.
    /// </summary>
    class HelpPanelInformation
    {
        /// <summary>
        /// どのアイコンが表示されているか
        /// </summary>
        public List<string> Icons = new List<string>();

        /// <summary>
        /// アイコンがクリックされたかどうか
        /// </summary>
        public List<bool> IsClicked = new List<bool>();

        /// <summary>
        /// アイコンにマウスオーバーしているかどうか
        /// </summary>
        public List<bool> IsMouseOver = new List<bool>();

        /// <summary>
        /// 現在表示しているパネルの画像パス
        /// </summary>
        public string ShownPanel = string.Empty;

        public void CopyTo(HelpPanelInformation info)
        {
            // Clearing first makes the target an exact copy even when it held more icons before.
            info.Icons.Clear();
            info.Icons.AddRange(Icons);

            info.IsClicked.Clear();
            info.IsClicked.AddRange(IsClicked);

            info.IsMouseOver.Clear();
            info.IsMouseOver.AddRange(IsMouseOver);

            info.ShownPanel = ShownPanel;
        }
    }

    class CardManagerInformation
    {
        public List<CardInformation> Cards = new List<CardInformation>();

        public string CardBasePath = string.Empty;

        public void Reset()
        {
            Cards.Clear();
            CardBasePath = string.Empty;
        }

        /// <summary>
        /// Card objects are shared with the target rather than copied, so a change to a card
        /// through either list shows in both.
        /// </summary>
        public void CopyTo(CardManagerInformation info)
        {
            info.Cards.Clear();
            info.Cards.AddRange(Cards);

            info.CardBasePath = CardBasePath;
        }
    }

    class CardInformation
    {
        public string CardIconPath = string.Empty;
        public bool IsClicked = false;
        public bool IsMouseOver = false;

        public void CopyTo(CardInformation info)
        {
            info.CardIconPath = CardIconPath;
            info.IsClicked = IsClicked;
            info.IsMouseOver = IsMouseOver;
        }
    }
    
    /// <summary>
    /// A value of -1 in OnMouseObjectID or Team means no object or no team; CursorManager treats
    /// Team -1 as not an enemy.
    /// </summary>
    class MouseOverInformation
    {
        public int MouseX = 0;
        public int MouseY = 0;
        public int OnMouseObjectID = -1;
        public string OnMouseObjectName = string.Empty;
        public string OnMouseTexts = string.Empty;
        public int Team = -1;
        public string PlayerName = string.Empty;
        public bool IsSelectedFarmer = false;
        public bool IsSelectedBattle = false;
        public int MaxExists = 0;
        public int ExistCount = 0;
        public string HotKey = string.Empty;
        /// <summary>
        /// Four cost values; CopyTo copies exactly four into the target's own array, which must be
        /// at least that long.
        /// </summary>
        public int[] Costs = new int[4];
        public UIInformation.SelectedObjectType SelectedObjectType = UIInformation.SelectedObjectType.None;
        public bool OnExistStationableUnit = false;

        /// <summary>
        /// Leaves MouseX, MouseY and Costs as they are, so the mouse position survives a reset.
        /// </summary>
        public void Reset()
        {
            OnMouseObjectID = -1;
            OnMouseObjectName = string.Empty;
            OnMouseTexts = string.Empty;
            Team = -1;
            PlayerName = string.Empty;
            IsSelectedFarmer = false;
            IsSelectedBattle = false;
            MaxExists = 0;
            ExistCount = 0;
            HotKey = string.Empty;
            SelectedObjectType = UIInformation.SelectedObjectType.None;
            OnExistStationableUnit = false;
        }

        public void CopyTo(MouseOverInformation info)
        {
            for (int i = 0; i < 4; i++)
            {
                info.Costs[i] = Costs[i];
            }
            info.ExistCount = ExistCount;
            info.HotKey = HotKey;
            info.IsSelectedBattle = IsSelectedBattle;
            info.IsSelectedFarmer = IsSelectedFarmer;
            info.MaxExists = MaxExists;
            info.MouseX = MouseX;
            info.MouseY = MouseY;
            info.OnMouseObjectID = OnMouseObjectID;
            info.OnMouseObjectName = OnMouseObjectName;
            info.OnMouseTexts = OnMouseTexts;
            info.PlayerName = PlayerName;
            info.SelectedObjectType = SelectedObjectType;
            info.Team = Team;
            info.OnExistStationableUnit = OnExistStationableUnit;
        }

    }
    /// <summary>
    /// A rectangle in grid cells, inclusive at both corners, converted to world units by
    /// Define.GridSize.
    /// </summary>
    public class EventArea
    {
        public string Name = string.Empty;

        public Vector2DI Starting;
        public Vector2DI Ending;

        public Vector2DF Center
        {
            get
            {
                // Midpoint of the corners in world units; e.g. Starting (2,3) and Ending (4,5)
                // give (3,4) times GridSize.
                return new Vector2DF((Starting.X + Ending.X) / 2.0f * Define.GridSize, (Starting.Y + Ending.Y) / 2.0f * Define.GridSize);
            }
        }

        public bool IsHit(float x, float y)
        {
            // Bounds are inclusive and assume Starting is not greater than Ending on either axis;
            // if an axis is reversed, no point hits.
            if (Starting.X * Define.GridSize <= x && x <= Ending.X * Define.GridSize && Starting.Y * Define.GridSize <= y && y <= Ending.Y * Define.GridSize)
            {
                return true;
            }
            return false;
        }
    }
}
