using thrts3.Parameter.Faction;
using thrts3.Parameter.Map;

namespace thrts3
{
	/// <summary>
	/// 対戦モードのミッションの基底クラス
	/// </summary>
	public class VSMission : Mission
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public VSMission()
			: base()
		{
			// Only the Heroine faction on the Plain map is offered.
			SelectableFactions = new[] { typeof(Heroine).FullName };
			SelectableMaps = new[] { typeof(Plain).FullName };
			Mode = MissionMode.Competition;
		}
	
		/// <summary>
		/// 初期化時のメソッド
		/// worldの初期化が完了した後に呼ばれます
		/// </summary>
		/// <param name="world">ワールドオブジェクト</param>
		public override void OnInitialize(World world)
		{
			
		}

		/// <summary>
		/// 毎フレーム呼ばれるメソッド
		/// </summary>
		/// <param name="world"></param>
		public override void OnUpdate(World world)
		{

		}
	}
}
