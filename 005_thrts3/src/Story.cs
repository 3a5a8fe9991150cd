/*
 * Holds mission script state: indexed main and bonus objectives with per-objective timers, and
 * help panels keyed by id that the player can hover and click. Scripts add, change, check and
 * clear objectives and panels. The UI passes mouse positions to the hover and click methods, and
 * Update ages objectives each frame. Export copies everything into lists owned by the caller and a
 * HelpPanelInformation. Help panel buttons are matched to screen slots by their position in the
 * dictionary's enumeration, not by id.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ace;

namespace thrts3
{
    public class Story
    {
        /// <summary>
        /// 画面に表示するパス。
        /// </summary>
        internal string ShownHelpPanelPath
        {
            private set;
            get;
        }

        /// <summary>
        /// ヘルプパネルを表示しているかを表す。
        /// </summary>
        internal bool IsHelpPanelShown
        {
            private set;
            get;
        }

        public World World
        {
            private set;
            get;
        }

        private List<AimInformation> mains = new List<AimInformation>();

        private List<AimInformation> bonuses = new List<AimInformation>();

        private Dictionary<int, HintPanel> helpPanels = new Dictionary<int, HintPanel>();

        internal Story( World world )
        {
            World = world;
            ShownHelpPanelPath = string.Empty;
            IsHelpPanelShown = false;
        }

        public void AddMainAim( int index, string message )
        {
            // Adding past the end pads the list with blank entries. For example, adding at index 3
            // to an empty list also creates blank entries 0 to 2.
            while( mains.Count <= index )
            {
                mains.Add( new AimInformation() );
            }

            mains[ index ].Message = message;
        }

        public bool GetIsCheckedMainAim( int index )
        {
            // An index at or beyond Count returns false instead of throwing.
            if( mains.Count() <= index ) return false;
            return mains[ index ].Checked;
        }

        public void ChangeMainAim( int index, string message, bool isAimReset = true )
        {
            // Changing an index that was never added is silently ignored. isAimReset restarts the
            // objective's Time counter.
            if( mains.Count <= index ) return;
            mains[ index ].Message = message;
            if( isAimReset ) mains[ index ].Time = 0;
        }

        public void CheckMainAim( int index )
        {
            // Check and Clear index the list directly, so an index that was never added throws
            // ArgumentOutOfRangeException.
            mains[ index ].Checked = true;
        }

        public void ClearMainAim( int index )
        {
            // Clearing blanks the entry but keeps its slot, so later indices do not shift.
            mains[ index ].Message = string.Empty;
            mains[ index ].Checked = false;
            mains[ index ].Time = 0;
        }

        public void AddBonusAim( int index, string message )
        {
            // Bonus objectives follow the same padding rule as main objectives.
            while( bonuses.Count <= index )
            {
                bonuses.Add( new AimInformation() );
            }

            bonuses[ index ].Message = message;
        }

        public void ChangeBonusAim( int index, string message, bool isAimReset = true )
        {
            if( bonuses.Count <= index ) return;
            bonuses[ index ].Message = message;
            if( isAimReset ) bonuses[ index ].Time = 0;
        }

        public void CheckBonusAim( int index )
        {
            bonuses[ index ].Checked = true;
        }

        public void ClearBonusAim( int index )
        {
            bonuses[ index ].Message = string.Empty;
            bonuses[ index ].Checked = false;
            bonuses[ index ].Time = 0;
        }

        public int AddHelpPanel( string iconPath, string hintPanelPath )
        {
            HintPanel panel = new HintPanel();
            panel.IconPath = iconPath;
            panel.HelpPanelPath = hintPanelPath;
            panel.IsClicked = false;
            panel.IsMouseOver = false;
            // Each new id is one above the current largest key. For example, ids 0, 1, 2 with 2
            // removed give 2 again as the next id. Removing 0 instead leaves a gap, and the next
            // id is 3.
            int id = 0;
            if( helpPanels.Count > 0 )
            {
                id = helpPanels.Keys.Max() + 1;
            }
            helpPanels.Add( id, panel );

            return id;
        }

        public void RemoveHelpPanel( int id )
        {
            helpPanels.Remove( id );
        }

        /// <summary>
        /// ヘルプパネルを閉じる。
        /// </summary>
        internal void CloseHelpPanel()
        {
            ShownHelpPanelPath = string.Empty;
            IsHelpPanelShown = false;
        }

        /// <summary>
        /// マウスが乗っているか判定する。
        /// </summary>
        /// <param name="x">画面座標。</param>
        /// <param name="y">画面座標。</param>
        internal bool IsMouseOver( int x, int y )
        {
            // i is the panel's position in enumeration order, which after removals can differ from
            // its id.
            int i = 0;
            foreach( var it in helpPanels )
            {
                if( UIUtils.IsOnHelpPanelButton( i, x, y ) )
                {
                    return true;
                }
                i++;
            }

            return false;
        }

        /// <summary>
        /// クリック時の処理。
        /// </summary>
        internal bool Click( int x, int y )
        {
            int i = 0;

            foreach( var it in helpPanels )
            {
                if( UIUtils.IsOnHelpPanelButton( i, x, y ) )
                {
                    // A click stores the panel's content path for display and flags the panel.
                    // IsClicked stays true after CloseHelpPanel, which clears only the shown path
                    // and the flag.
                    ShownHelpPanelPath = it.Value.HelpPanelPath;
                    IsHelpPanelShown = true;
                    it.Value.IsClicked = true;
                    return true;
                }

                i++;
            }

            return false;
        }

        /// <summary>
        /// マウスオーバーの状態を更新する。
        /// </summary>
        /// <param name="x">画面座標。</param>
        /// <param name="y">画面座標。</param>
        internal void UpdateMouseOver( int x, int y )
        {
            int i = 0;
            foreach( var it in helpPanels )
            {
                // Every panel is recomputed, so moving off all buttons clears hover without a call
                // to ResetMouseOver.
                it.Value.IsMouseOver = UIUtils.IsOnHelpPanelButton( i, x, y );
                i++;
            }
        }


        /// <summary>
        /// マウスオーバーをリセットする。
        /// </summary>
        internal void ResetMouseOver()
        {
            int i = 0;
            foreach( var it in helpPanels )
            {
                it.Value.IsMouseOver = false;
                i++;
            }
        }

        /// <summary>
        /// 状態を更新する。
        /// </summary>
        internal void Update()
        {
            foreach( AimInformation it in mains )
            {
                // Each objective's Time advances once per call, blank padded entries included.
                it.Time++;
            }

            foreach( AimInformation it in bonuses )
            {
                it.Time++;
            }
        }

        /// <summary>
        /// Story情報を出力する。
        /// </summary>
        /// <param name="mains_">メインミッション情報。</param>
        /// <param name="bonuses_">ボーナスミッション情報。</param>
        /// <param name="helpPanel">ヘルプパネル。</param>
        internal void Export( List<AimInformation> mains_, List<AimInformation> bonuses_, HelpPanelInformation helpPanel )
        {
            // 数が違っていたら、作り直す。
            if( mains_.Count != mains.Count )
            {
                mains_.Clear();
                while( mains.Count != mains_.Count )
                {
                    mains_.Add( new AimInformation() );
                }
            }

            // 数が違っていたら、作り直す。
            if( bonuses_.Count != bonuses.Count )
            {
                bonuses_.Clear();
                while( bonuses.Count != bonuses_.Count )
                {
                    bonuses_.Add( new AimInformation() );
                }
            }

            // 各ミッション情報を出力する。
            for( int i = 0; i < mains.Count; i++ )
            {
                mains[ i ].CopyTo( mains_[ i ] );
            }

            for( int i = 0; i < bonuses.Count; i++ )
            {
                bonuses[ i ].CopyTo( bonuses_[ i ] );
            }

            // ヘルプパネルシステムを出力する。
            helpPanel.Icons.Clear();
            helpPanel.IsClicked.Clear();
            helpPanel.IsMouseOver.Clear();
            foreach( var it in helpPanels )
            {
                helpPanel.Icons.Add( it.Value.IconPath );
                helpPanel.IsClicked.Add( it.Value.IsClicked );
                helpPanel.IsMouseOver.Add( it.Value.IsMouseOver );
            }

            helpPanel.ShownPanel = ShownHelpPanelPath;
        }

        /// <summary>
        /// Per-panel state: the icon for the button, the content path shown on click, and the click
        /// and hover flags that Export publishes.
        /// </summary>
        public class HintPanel
        {
            /// <summary>
            /// ヒント画像のパス。
            /// </summary>
            public string IconPath = null;

            /// <summary>
            /// 表示するヘルプパネル。
            /// </summary>
            public string HelpPanelPath = null;

            /// <summary>
            /// クリックしている。
            /// </summary>
            public bool IsClicked = false;

            /// <summary>
            /// マウスが上にある。
            /// </summary>
            public bool IsMouseOver = false;
        }
    }
}
