/*
 * Defines the base stronghold that the side-specific HomeCenter classes extend: Size 8, 15000 HP,
 * MaxExists 1, Supply 15, Capacity 40, and a bullet count from 1 up to 10. Subclass constructors
 * run after this one, so they can replace any value set here.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Effect;
using thrts3.Parameter.Unit;
using thrts3.Parameter.Button;
using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Building
{
	public class HomeCenter : BuildingParameter
	{
		public HomeCenter()
		{
			Name = "拠点";
			Description = "拠点\n人口の上限を増加させる。\n農民やユニークキャラの作成を行う。\n";
			
			Size = 8;
			// Size 8 gives (128, 64, 128).
			ClickedSize = new Vector3DF(16 * Size, 16 * Size / 2, 16 * Size);
			HpBarHeight = 70;
			
			ModelLevel = 0;
			HP = 15000;
			Sight = 320;
			DEF = 0;
			BDEF = 0.5;
			SDEF = 0;
			Costs[0] = 0;
			Costs[1] = 600;
			Costs[2] = 0;
			Costs[3] = 0;
			
			MakingTime = 60 * Define.FPS;
			Supply = 15;

			Helper.SetParameterToBuilding8Size(this);

			MaxExists = 1;
			IsStronghold = true;

			Capacity = 40;
			BulletDefaultCount = 1;
			BulletMAXCount = 10;
			// These fractional increments are smaller than the Tower's 1 per unit.
			BulletFarmerIncCount = 0.51f;
			BulletArmyIncCount = 0.26f;
			Bullets = new string[] { typeof(thrts3.Parameter.Bullet.BulletHomeCenter).FullName };
			Tag = new string[] { "建物", "拠点" };

			Helper.SetBuildingButton(this);
			ButtonParameters.Add(new SetGatherPointForWorker());
			ButtonParameters.Add(new SetGatherPointForArmy());
			ButtonParameters.Add(new ReleaseAllUnit());
			ButtonParameters.Add(new CreateWorker());
			ButtonParameters.Add(new TechnologyNormalUpgradeWithSelector());
			ButtonParameters.Add(new TechnologyHardUpgradeWithSelector());
		}
	}
}
