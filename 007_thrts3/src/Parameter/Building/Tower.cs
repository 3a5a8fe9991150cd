/*
 * Defines the abstract defensive tower, a building of Size 4 with Capacity 20 that fires
 * BulletTower. Its bullet count has a default of 1, a maximum of 10 and increments of 1 for both
 * farmers and army.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Unit;
using thrts3.Parameter.Button;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;

namespace thrts3.Parameter.Building
{
	public abstract class Tower : BuildingParameter
	{
		public Tower()
		{
			Name = "塔";
			Description = "射程内の敵を攻撃する\n駐留すると攻撃数が増加\n";
			// Set here with the East model, so a subclass that leaves ModelPath alone shows the
			// East tower.
			ModelPath = "thrts3/Model/BL/EAST/BL_EAST_T/BL_EAST_T";
			
			PlannedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_4";
			ConstructedModelPath = "thrts3/Model/BLC/_CONSTRUCTION/EAST/T";
			
			Size = 4;
			// Size 4 gives a cube of (64, 64, 64), since 64 / 4 * 4 = 64.
			ClickedSize = new Vector3DF(16 * Size, 16 * Size / 4 * 4, 16 * Size);
			HpBarHeight = 50;
			ModelLevel = 0;
			HP = 3000;
			Sight = 320;
			DEF = 0;
			BDEF = 0.5;
			SDEF = 0.5;
			Costs[0] = 0;
			Costs[1] = 150;
			Costs[2] = 0;
			Costs[3] = 0;

			MakingTime = 40 * Define.FPS;
			Supply = 0;
			Helper.SetParameterToBuilding4Size(this);

			Capacity = 20;
			BulletDefaultCount = 1;
			BulletMAXCount = 10;
			BulletFarmerIncCount = 1;
			BulletArmyIncCount = 1;
			Bullets = new string[] { typeof(thrts3.Parameter.Bullet.BulletTower).FullName };
			
			Helper.SetBuildingButton(this);
			ButtonParameters.Add(new SetGatherPointForWorker());
			ButtonParameters.Add(new SetGatherPointForArmy());
			ButtonParameters.Add(new ReleaseAllUnit());
		}
	}
}
