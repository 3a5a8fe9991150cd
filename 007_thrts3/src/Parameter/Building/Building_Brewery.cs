/*
 * Defines the abstract brewery, a building with Capacity 5, a rate on resource slot 0 and
 * IsFarmerStateOnly set. It also defines East and West variants that add art only.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Button;
using thrts3.Parameter.Effect;
using thrts3.Parameter.Unit;

namespace thrts3.Parameter.Building
{
	public abstract class Brewery : BuildingParameter
	{
		public Brewery()
		{
			Name = "醸造所";
			Description = "農民が駐留することにより酒資源を生成する。\n";
			PlannedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_6";
			ConstructedModelPath = "thrts3/Model/BLC/_CONSTRUCTION/EAST/B";
			Size = 6;
			// Size 6 gives (96, 32, 96), since 96 / 6 * 2 = 32.
			ClickedSize = new Vector3DF(16 * Size, 16 * Size / 6 * 2, 16 * Size);
			HpBarHeight = 50;
			
			ModelLevel = 0;
			HP = 1000;
			Sight = 96;
			DEF = 0;
			BDEF = 0.5;
			SDEF = 0.5;
			Costs[0] = 0;
			Costs[1] = 150;
			Costs[2] = 0;
			Costs[3] = 0;

			MakingTime = 20 * Define.FPS;
			Supply = 0;

			Helper.SetParameterToBuilding4Size(this);

			Capacity = 5;
			// FPS is multiplied before dividing. Writing 5 / 2 first would be integer division and
			// give FPS * 2 instead of roughly FPS * 2.5.
			ResourcesSpeed[0] = Define.FPS * 5 / 2;
			IsFarmerStateOnly = true;
			
			Helper.SetBuildingButton(this);
			// These buttons are appended after whatever SetBuildingButton has already placed in
			// ButtonParameters.
			ButtonParameters.Add(new SetGatherPointForWorker());
			ButtonParameters.Add(new ReleaseAllUnit());
		}
	}
	
	public class BreweryEast : Brewery
	{
		public BreweryEast()
		{
			IconPath = "thrts3/Image/Icon/BL_EAST_B.png";
			ThumbnailPath = "thrts3/Image/Thumbnail/BL_EAST_B.png";
			ModelPath = "thrts3/Model/BL/EAST/BL_EAST_B/BL_EAST_B";
		}
	}
	public class BreweryWest : Brewery
	{
		public BreweryWest()
		{
			ModelPath = "thrts3/Model/BL/WEST/BL_WEST_B/BL_WEST_B";
		}
	}
}
