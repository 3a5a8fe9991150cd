using System;

namespace thrts3
{
	/// <summary>
	/// 操作UIのボタンのパラメータを格納したクラスです。
	/// </summary>
	public class ButtonParameter
	{
		/// <summary>
		/// ボタンの挙動を格納したプロパティです。
		/// </summary>
		public ButtonBehavior Behavior;

		/// <summary>
		/// ボタンの名称を格納したプロパティです。
		/// </summary>
		public string Name = "";

		/// <summary>
		/// アイコンへのパスを格納したプロパティです。
		/// </summary>
		public string IconPath = "";

		/// <summary>
		/// 格子状で配置する際の位置を格納したプロパティです。
		/// </summary>
		public int PositionIndex;

		/// <summary>
		/// キーを格納したプロパティです。
		/// </summary>
		public string HotKey = "";

		/// <summary>
		/// ボタンの説明を格納したプロパティです。
		/// </summary>
		public string Description = "";

		/// <summary>
		/// 生産、建設、研究の対象のパラメータ名を格納したプロパティです。
		/// </summary>
		public string TargetParameter = "";

		/// <summary>
		/// 押下に必要な時代を格納したプロパティです。
		/// </summary>
		public int RequireAge = 1;

		/// <summary>
		/// 押下に必要な、陣営が選択した選択肢の番号を格納したプロパティです。負の値は不要を表します。
		/// </summary>
		public int RequireSelectedNum = -1;

		/// <summary>
		/// ボタン範囲の動作を格納したプロパティです。
		/// </summary>
		public ButtonAreaBehavior AreaBehavior;

		/// <summary>
		/// 研究時に選ぶ選択肢を格納したプロパティです。
		/// </summary>
		public Selector[] Selectors = new Selector[0];

		/// <summary>
		/// 施設のパラメータ名を格納したプロパティです。
		/// </summary>
		public string BuildingParameter = "";

		/// <summary>
		/// 施設の完成状態を格納したプロパティです。
		/// </summary>
		public bool IsBuildingCompleted = true;

		/// <summary>
		/// ボタンを表示するかどうかを取得します。
		/// </summary>
		/// <param name="o">選択オブジェクト</param>
		/// <returns>表示されているかどうか</returns>
		public virtual bool IsShown(Object o)
		{
			// By default every button is shown and enabled; subclasses override these to hide or
			// disable buttons for the selected object.
			return true;
		}

		/// <summary>
		/// ボタンが押下可能かどうかを取得します。
		/// </summary>
		/// <param name="o">選択オブジェクト</param>
		/// <returns>有効になっているかどうか</returns>
		public virtual bool IsEnabled(Object o)
		{
			return true;
		}

		/// <summary>
		/// ボタンを押下したとき、座標を指定せずに実行される処理です。
		/// </summary>
		/// <param name="o">選択オブジェクト</param>
		public virtual void ExecuteDirectly(Object o)
		{
		}
		
		/// <summary>
		/// ボタンを押下した後、操作対象となる座標を指定して実行される処理です。
		/// </summary>
		/// <param name="o">選択オブジェクト</param>
		/// <param name="position">操作対象の座標</param>
		public virtual void ExecuteWithPosition(Object o, Vector3DF position)
		{
		}

		/// <summary>
		/// ボタン下部に表示するゲージの色を取得します。
		/// </summary>
		/// <param name="o">選択オブジェクト</param>
		/// <returns>ゲージの色</returns>
		public virtual Color GetGaugeColor(Object o)
		{
			// With the default gauge value of 0 the gauge shows empty, so this colour only matters
			// once a subclass returns a value above 0.
			return Color.White;
		}

		/// <summary>
		/// ボタン下部に表示するゲージの量(0から1)を取得します。
		/// </summary>
		/// <param name="o">選択オブジェクト</param>
		/// <returns>ゲージの量(0から1)</returns>
		public virtual float GetGaugeValue(Object o)
		{
			return 0.0f;
		}
	}
}
