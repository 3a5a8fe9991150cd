/*
 * Tracks whether the card window is open and which base image it shows. Opening sets a fixed
 * loading-screen image path, and closing empties the path and hides the window. Export passes the
 * current path to a CardManagerInformation after resetting it. CardPanel is a plain holder for a
 * card's icon path, panel path, and click and hover flags.
 */
using System.Drawing;

using ace;

namespace thrts3
{
    public class CardManager
    {
        internal string ShownCardBasePath
        {
            private set;
            get;
        }

        internal bool IsCardBaseShown
        {
            private set;
            get;
        }

        internal CardManager()
        {
            ShownCardBasePath = string.Empty;
            IsCardBaseShown = false;
        }

        internal void Update()
        {
            
        }

        internal void OpenCardWindow()
        {
            ShownCardBasePath = "thrts3/Image/Background/NowLoading.png";
            IsCardBaseShown = true;
        }

        internal void CloseCardWindow()
        {
            ShownCardBasePath = string.Empty;
            IsCardBaseShown = false;
        }

        /// <summary>
        /// カード設定情報を出力する。
        /// </summary>
        /// <param name="cardManager">カード設定情報。</param>
        internal void Export( CardManagerInformation cardManager )
        {
            // 情報を初期化。
            cardManager.Reset();

            // Only the path is exported, not IsCardBaseShown. A closed window exports an empty
            // path.
            cardManager.CardBasePath = ShownCardBasePath;
        }

        public class CardPanel
        {          
            /// <summary>
            /// カードの画像パス。
            /// </summary>
            public string IconPath = null;

            /// <summary>
            /// 表示するカード。
            /// </summary>
            public string PanelPanelPath = null;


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
