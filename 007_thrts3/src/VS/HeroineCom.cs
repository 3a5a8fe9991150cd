using System.Linq;

using thrts3.Parameter.Building.Heroine;

namespace thrts3.VS
{
	/// <summary>
	/// 東方属性のCOMのクラスです。
	/// </summary>
    public class HeroineCom : Com
    {
		/// <summary>
		/// 経過時間
		/// </summary>
		private int time = 0;

		/// <summary>
		/// コンストラクタ
		/// </summary>
        public HeroineCom() : base() { }

		/// <summary>
		/// オブジェクト初期化時に呼ばれるメソッド
		/// </summary>
		/// <param name="world">worldの参照</param>
		/// <param name="faction">このComを持つ勢力の参照</param>
		public override void OnInitialize(World world, Faction faction, ComDifficulty difficulty)
		{
		}

		/// <summary>
		/// 毎フレーム呼ばれるメソッド
		/// </summary>
		/// <param name="world">worldの参照</param>
		/// <param name="faction">このComを持つ勢力の参照</param>
		public override void OnUpdate(World world, Faction faction)
		{
			// Every 30 ticks, presses button 0 on its own HomeCenter, if it has one.
			if (this.time % 30 == 0)
			{
				// 本拠地取得
				var building = world.BuildingManager.Buildings.Where(b => b.faction == faction && b.Parameter.GetType() == typeof(HomeCenter)).FirstOrDefault();

				if (building != null)
				{
					building.PushButton(0);
				}
			}

			// Runs every frame, so the interval is counted in update calls.
			++this.time;
		}
	}
}
