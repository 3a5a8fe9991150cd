using System;

namespace thrts3
{
	/// <summary>
	/// ゲーム上に存在する施設のパラメータを格納するクラスです。
	/// </summary>
	public class BuildingParameter : ObjectParameter
	{
		/// <summary>
		/// 施設のモデルレベルを格納したプロパティです。
		/// </summary>
		public int ModelLevel = 0;

		/// <summary>
		/// HPを格納したプロパティです。
		/// </summary>
		public double HP = 0;
		
		/// <summary>
		/// 人口管理における施設の制限数を格納したプロパティです。
		/// </summary>
		public int Supply = 0;

		/// <summary>
		/// 占める1x方向のサイズを格納したプロパティです。
		/// </summary>
		public int Size = 1;

		/// <summary>
		/// レベルアップ時などに必要な各資源の消費量を格納したプロパティです。
		/// </summary>
		public int[] Costs = new int[4] { 0, 0, 0, 0 };

		/// <summary>
		/// クリックなどで施設を選択した際の対象に選択できる範囲の幅を格納したプロパティです。
		/// </summary>
		public int ClickedWidth = 0;

		/// <summary>
		/// クリックなどで施設を選択した際の対象に選択できる範囲の高さを格納したプロパティです。
		/// </summary>
		public int ClickedHeight = 0;

		/// <summary>
		/// 自分自身を認識するために付けられたタグを格納したプロパティです。
		/// </summary>
		public string[] Tag = new string[0];

		/// <summary>
		/// 最大存在数を格納したプロパティです。
		/// </summary>
		public int MaxExists = int.MaxValue;

		/// <summary>
		/// キューへの最大待機数を格納したプロパティです。
		/// </summary>
		public int MaxExistsInQueue = int.MaxValue;

		/// <summary>
		/// スコア管理上の得点を格納したプロパティです。
		/// </summary>
		public int Score = 50;

		/// <summary>
		/// 長さを格納するプロパティです。
		/// </summary>
		public float Length;

		/// <summary>
		/// 高さを格納するプロパティです。
		/// </summary>
		public float Height;

		/// <summary>
		/// HPバーの描画位置の高さを格納するプロパティです。
		/// </summary>
		public float HpBarHeight;

		/// <summary>
		/// この施設が他のオブジェクトの経路探索で通過できるかを表すプロパティです。
		/// </summary>
		public bool PathThrough;

		/// <summary>
		/// この施設が他の自勢力オブジェクトの経路探索でのみ通過できるかを表すプロパティです。
		/// </summary>
		public bool PathThroughOnlyAlly;

		/// <summary>
		/// 与ダメージの倍率を格納したプロパティです
		/// </summary>
		public float DamageRatio = 1f;

		/// <summary>
		/// ユニットを格納できる数を格納するプロパティです
		/// </summary>
		public int Capacity = 0;

		/// <summary>
		/// 攻撃力を格納したプロパティです
		/// </summary>
		public int ATK = 0;

		/// <summary>
		/// 防御力を格納したプロパティです
		/// </summary>
		public double DEF = 0;

		/// <summary>
		/// BDEFの値を格納したプロパティです
		/// </summary>
		public double BDEF = 0;

		/// <summary>
		/// SDEFの値を格納したプロパティです
		/// </summary>
		public double SDEF = 0;

		/// <summary>
		/// 最大射程距離を格納するプロパティです
		/// </summary>
		public float Range = 0f;

		/// <summary>
		/// 最小射程距離を格納したプロパティです。
		/// </summary>
		public float MinRange = 0f;

		/// <summary>
		/// 視界範囲を格納したプロパティです。
		/// </summary>
		public float Sight = 0f;

		/// <summary>
		/// 制作にかかる時間を格納したプロパティです。
		/// </summary>
		public int MakingTime = 0;

		/// <summary>
		/// 建設予定時のモデルへのパスを格納したプロパティです。
		/// </summary>
		public string PlannedModelPath = "";

		/// <summary>
		/// 建設完了時のモデルへのパスを格納したプロパティです。
		/// </summary>
		public string ConstructedModelPath = "";

		/// <summary>
		/// ボタンを押した際に表示する、建設施設の説明文を格納したのプロパティです。
		/// </summary>
		public string ButtonDescription = "";

		/// <summary>
		/// 建設などで必要とされる前提ユニットを格納したプロパティです。
		/// </summary>
		public string[] RequireUnits = new string[0];

		/// <summary>
		/// 建設などで必要とされる前提施設を格納したプロパティです。
		/// </summary>
		public string[] RequireBuildings = new string[0];

		/// <summary>
		/// 建設などで必要とされる前提技術を格納したプロパティです。
		/// </summary>
		public string[] RequireTechnologies = new string[0];

		/// <summary>
		/// 建設時より必要となる時代を格納したプロパティです。
		/// </summary>
		public int RequireAge = 1;

		/// <summary>
		/// 攻撃に使用する弾を格納したプロパティです。
		/// </summary>
		public string[] Bullets = new string[0];

		/// <summary>
		/// 資源回収速度を格納したプロパティです。
		/// </summary>
		public int[] ResourcesSpeed = new int[4] { 0, 0, 0, 0 };

		/// <summary>
		/// 拠点かどうかを格納したプロパティです。
		/// </summary>
		public bool IsStronghold;

		/// <summary>
		/// 農民のみ駐留できるかどうかを格納したプロパティです。
		/// </summary>
		public bool IsFarmerStateOnly;

		/// <summary>
		/// 存在している間のエフェクトの名称を格納したプロパティです。
		/// </summary>
		public string EffectOnExisting = "";

		/// <summary>
		/// 建設完了時のエフェクトの名称を格納したプロパティです。
		/// </summary>
		public string EffectOnCompleteBuilding = "";

		/// <summary>
		/// 建設完了時の効果音の名称を格納したプロパティです。
		/// </summary>
		public string SEOnCompleteBuilding = "";

		/// <summary>
		/// 弾数の初期値、最大値、駐留した農民と兵士一体ごとの増加量を格納したプロパティです。
		/// </summary>
		public int BulletDefaultCount;

		public int BulletMAXCount;

		public float BulletFarmerIncCount;

		public float BulletArmyIncCount;

	}
}
