/*
 * Fixed screen layout of the battle UI in pixels, and the hit tests built on it. Each Calc method
 * turns a slot index into the top-left corner of a button or icon in a row-major grid. Each IsOn
 * method tests a mouse point against that corner plus the button size, with both edges inclusive,
 * so the UI code and these helpers share one layout source.
 */
using ace;


namespace thrts3
{
	class UIUtils
	{
		public const string SelectPositionMessage = "地面をクリックしてください。";
		public const string BuildingMessage = "建築位置をクリックしてください。";

		public const int ButtonSize = 50;

		public static ace.Vector2DF CardButtonSize = new ace.Vector2DF(75, 60);

		public static ace.Vector2DF CardButtonPosition = new ace.Vector2DF(255, 490);

		public const int ThumbnailSize = 100;


		public const int AlertButtonSize = 46;
		public const int RetreatButtonSize = 46;

		public static ace.Vector2DF AlertButtonPosition = new ace.Vector2DF(210, 490);
		public static ace.Vector2DF RetreatButtonPosition = new ace.Vector2DF(165, 490);
		public static ace.Vector2DF StatusPosition = new ace.Vector2DF(370, 530);

		/// <summary>
		/// 生産ボタンの座標を計算する。
		/// </summary>
		public static void CalcProductionPosition(int index, out int x, out int y)
		{
			// The production grid starts to the right of the status thumbnail: x = 370 + 5 + 100 +
			// 5 = 480 and y = 530 + 5 = 535.
			int x_ = (int)UIUtils.StatusPosition.X + 5 + UIUtils.ThumbnailSize + 5;
			int y_ = (int)UIUtils.StatusPosition.Y + 5;

			// vOffset steps x and hOffset steps y; both are 55, the 50-pixel button size plus 5
			// pixels.
			int vOffset = 55;
			int hOffset = 55;

			// Six per row: index 7 is column 1 of row 1, which gives (535, 590).
			int i_ = index % 6;
			int j_ = index / 6;

			x = x_ + vOffset * i_;
			y = y_ + hOffset * j_;
		}

		/// <summary>
		/// ボタンの座標を計算する。
		/// </summary>
		public static void CalcButtonPosition(int index, out int x, out int y)
		{
			// Command button origin; index 8 is column 2 of row 1, at (935 + 110, 486 + 55) =
			// (1045, 541).
			int x_ = 935;
			int y_ = 486;

			int vOffset = 55;
			int hOffset = 55;

			int i_ = index % 6;
			int j_ = index / 6;

			x = x_ + vOffset * i_;
			y = y_ + hOffset * j_;
		}


		/// <summary>
		/// 選択物のアイコンの座標を計算する。
		/// </summary>
		public static void CalcSelectedIconPosition(int index, int count, out int x, out int y)
		{
			int colNum = 10;

			int offsetX = 371;
			int offsetY = 531;

			// Ten icons per row at a 51-pixel pitch: index 12 lands at (371 + 102, 531 + 51) =
			// (473, 582).
			int i = index % colNum;
			int j = index / colNum;

			x = offsetX + 51 * i;
			y = offsetY + 51 * j;
		}

		/// <summary>
		/// 警戒ボタンの上に乗っているか。
		/// </summary>
		public static bool IsOnAlertButton(int x, int y)
		{
			// Both edges are inclusive, so the alert button spans x 210 to 256 and y 490 to 536.
			return UIUtils.AlertButtonPosition.X <= x && x <= UIUtils.AlertButtonPosition.X + UIUtils.AlertButtonSize &&
				UIUtils.AlertButtonPosition.Y <= y && y <= UIUtils.AlertButtonPosition.Y + UIUtils.AlertButtonSize;

		}

		/// <summary>
		/// 退避ボタンの上に乗っているか。
		/// </summary>
		public static bool IsOnRetreatButton(int x, int y)
		{
			return UIUtils.RetreatButtonPosition.X <= x && x <= UIUtils.RetreatButtonPosition.X + UIUtils.RetreatButtonSize &&
				UIUtils.RetreatButtonPosition.Y <= y && y <= UIUtils.RetreatButtonPosition.Y + UIUtils.RetreatButtonSize;
		}

		/// <summary>
		/// カードボタンの上に乗っているか。
		/// </summary>
		public static bool IsOnCardButton(int x, int y)
		{
			// The card button spans x 255 to 330 and y 490 to 550.
			return UIUtils.CardButtonPosition.X <= x && x <= UIUtils.CardButtonPosition.X + CardButtonSize.X &&
				UIUtils.CardButtonPosition.Y <= y && y <= UIUtils.CardButtonPosition.Y + CardButtonSize.Y;
		}

		/// <summary>
		/// ゲームボタンの上に乗っているか。
		/// </summary>
		public static bool IsOnButton(int index, int x, int y)
		{
			int bx;
			int by;

			// Shares its corner with CalcButtonPosition, so the hit test follows any change to the
			// grid.
			UIUtils.CalcButtonPosition(index, out bx, out by);

			return bx <= x && x <= bx + UIUtils.ButtonSize && by <= y && y <= by + UIUtils.ButtonSize;
		}

		/// <summary>
		/// ヘルプパネルのボタンの座標を計算する。
		/// </summary>
		public static void CalcHelpPanelButtonPosition(int index, out int x, out int y)
		{
			// The buttons are a row along the top right, from the right edge leftwards, with the
			// same size and pitch as the game buttons.
			x = 1280 - 10 - UIUtils.ButtonSize - 55 * index;
			// Sits 10 pixels from the top; index 0 has x = 1280 - 10 - 50 = 1220, and index 1 has
			// x = 1165.
			y = 10;
		}

		/// <summary>
		/// ヘルプパネルのボタンの上に乗っているか。
		/// </summary>
		public static bool IsOnHelpPanelButton(int index, int x, int y)
		{
			int bx;
			int by;

			UIUtils.CalcHelpPanelButtonPosition(index, out bx, out by);

			return bx <= x && x <= bx + UIUtils.ButtonSize && by <= y && y <= by + UIUtils.ButtonSize;
		}
	}
}
