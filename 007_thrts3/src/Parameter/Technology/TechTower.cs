using thrts3.Parameter.Building;
using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Technology
{
    /// <summary>
    /// 監視塔
    /// </summary>
	public class TechTower:BuildingTech
	{
		/// <summary>
		/// Tower upgrade: it takes 30 seconds of frames, costs resources 0 and 2, and scales both
		/// tower HP and tower attack.
		/// </summary>
		public TechTower()
		{
			//基本的な性質
			Name = "監視塔";
			Description = "塔の能力を強化する";
            // The time is counted in frames, so Define.FPS * 30 is 30 seconds whatever the frame
            // rate is.
            TechTime = Define.FPS * 30;

            // Targets are matched by full type name, so renaming or moving either tower class
            // silently drops it from the upgrade.
            TechTargets = new string[] { 
                typeof(TowerEast).FullName,
                typeof(TowerWest).FullName
            };

            //コスト
            Costs[0] = 150;
            Costs[2] = 150;
        }

        public override void TechActionParamaterChange(BuildingParameter b)
        {
            // This uses the same factor as the attack change below, so tower durability and damage
            // grow together.
            Helper.Multiply_Parameter(ref b.HP, 15);
        }

        public override void TechActionParamaterChange(BulletParameter b)
        {
            Helper.Multiply_Parameter(ref b.Attack, 15);
        }
	}
}
