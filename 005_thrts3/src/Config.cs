/*
 * Holds static settings for the library: whether to run inside a window, the minimap ground and
 * selection colors, and fixed color tables indexed by player and by team. The static constructor
 * fills both tables before any static member of the class is first read, so code that looks up a
 * player or team color gets a set entry for every index the arrays hold.
 */
namespace thrts3
{
	/// <summary>
	/// ライブラリの設定を保持したクラスです。
	/// </summary>
	public class Config
	{
		/// <summary>
		/// ウィンドウ内で実行するかどうかを格納したプロパティです。
		/// </summary>
		public static bool WithinWindows = true;

		/// <summary>
		/// ミニマップの地形の色を格納したプロパティです。
		/// </summary>
		public static Color MinimapGroundColor = new Color(64, 112, 8);

		/// <summary>
		/// ミニマップの選択オブジェクトの色を格納したプロパティです。
		/// </summary>
		public static Color MinimapSelectedObjectColor = new Color(255, 255, 255);

		/// <summary>
		/// プレイヤーそれぞれの色を格納したプロパティです。
		/// </summary>
		public static Color[] PlayerColors = new Color[11];

		/// <summary>
		/// チームごとの色を格納したプロパティです。
		/// </summary>
		public static Color[] TeamColors = new Color[13];

		/// <summary>
		/// The static constructor runs once, before the first access to any static member, and
		/// fills all 11 player entries and all 13 team entries; valid indexes are therefore 0 to 10
		/// for players and 0 to 12 for teams, and any other index throws IndexOutOfRangeException.
		/// </summary>
		static Config()
		{
			// Each entry is given as red, green and blue components from 0 to 255.
			PlayerColors[0] = new Color(0, 0, 255);
			PlayerColors[1] = new Color(255, 0, 0);
			PlayerColors[2] = new Color(255, 255, 0);
			PlayerColors[3] = new Color(0, 255, 0);
			PlayerColors[4] = new Color(255, 0, 255);
			PlayerColors[5] = new Color(255, 200, 0);
			PlayerColors[6] = new Color(0, 255, 255);
			PlayerColors[7] = new Color(100, 100, 100);
			PlayerColors[8] = new Color(200, 100, 100);
			PlayerColors[9] = new Color(100, 200, 100);
			PlayerColors[10] = new Color(100, 100, 200);

			TeamColors[0] = new Color(128, 128, 255);
			TeamColors[1] = new Color(255, 100, 100);
			TeamColors[2] = new Color(255, 255, 128);
			TeamColors[3] = new Color(128, 255, 128);
			TeamColors[4] = new Color(255, 178, 255);
			TeamColors[5] = new Color(255, 178, 64);
			TeamColors[6] = new Color(128, 255, 255);
			TeamColors[7] = new Color(229, 229, 229);
			TeamColors[8] = new Color(149, 150, 151);
			TeamColors[9] = new Color(126, 191, 241);
			TeamColors[10] = new Color(16, 98, 70);
			TeamColors[11] = new Color(78, 42, 4);
			TeamColors[12] = new Color(128, 128, 128);
		}
	}
}
