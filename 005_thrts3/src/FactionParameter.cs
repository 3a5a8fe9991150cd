using System.Collections.Generic;

namespace thrts3
{
	/// <summary>
	/// 陣営に関するパラメータを格納したクラスです。
	/// </summary>
	public class FactionParameter
	{
		/// <summary>
		/// 名称を格納したのプロパティです。
		/// </summary>
		public string Name = "";

		/// <summary>
		/// 中立かどうかを格納したプロパティです。
		/// </summary>
		public bool IsNeutral;

		/// <summary>
		/// 人口管理における陣営の最大値を格納したプロパティです。
		/// </summary>
		public int MaxSupply = 200;

		/// <summary>
		/// 画面右下に表示するための、陣営の画像を格納したプロパティです。
		/// </summary>
		public string ImageOnSelection = "";

		/// <summary>
		/// プレイアブルかどうかを格納したプロパティです。
		/// </summary>
		public bool IsOnlyCom;

		/// <summary>
		/// 配下のユニットの名称を格納したプロパティです。
		/// </summary>
		public List<string> Units = new List<string>();

		/// <summary>
		/// 配下の施設の名称を格納したプロパティです。
		/// </summary>
		public List<string> Buildings = new List<string>();

		/// <summary>
		/// 配下の弾の名称を格納したプロパティです。
		/// </summary>
		public string[] Bullets = new string[0];

		/// <summary>
		/// 配下の技術の名称を格納したプロパティです。
		/// </summary>
		public List<string> Technologies = new List<string>();

		/// <summary>
		/// 配下のエフェクトの名称を格納したプロパティです。
		/// </summary>
		public string[] Effects = new string[0];

		/// <summary>
		/// COMが操作する時の思考(Com)の型名を格納したプロパティです。
		/// </summary>
		public string Com = "";
	}
}
