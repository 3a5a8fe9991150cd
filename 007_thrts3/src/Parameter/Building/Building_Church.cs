/*
 * Defines the abstract church building with Capacity 5, a rate on resource slot 2 and
 * IsFarmerStateOnly set, plus East and West variants.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Button;
using thrts3.Parameter.Effect;
using thrts3.Parameter.Unit;

namespace thrts3.Parameter.Building
{
	public abstract class Church : BuildingParameter
	{
		public Church()
		{
			Name = "分社";
			Description = "農民が駐留することにより信仰資源を生成する。\n";
			PlannedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_6";
			ConstructedModelPath = "thrts3/Model/BLC/_CONSTRUCTION/EAST/C";
			Size = 6;
			// Size 6 gives (96, 32, 96): 96 / 6 = 16, times 2 = 32.
			ClickedSize = new Vector3DF(16 * Size, 16 * Size / 6 * 2, 16 * Size);
			HpBarHeight = 50;
			
			ModelLevel = 0;
			HP = 1500;
			Sight = 96;
			DEF = 0;
			BDEF = 0.5;
			SDEF = 0.5;
			Costs[0] = 0;
			// Costs 300 in slot 1, twice the Brewery's 150.
			Costs[1] = 300;
			Costs[2] = 0;
			Costs[3] = 0;

			MakingTime = 20 * Define.FPS;
			Supply = 0;

			Helper.SetParameterToBuilding4Size(this);

			Capacity = 5;
			// Uses slot 2 where Brewery uses slot 0, and the rate is FPS times 3.
			ResourcesSpeed[2] = Define.FPS * 3;
			IsFarmerStateOnly = true;

			Helper.SetBuildingButton(this);
			ButtonParameters.Add(new SetGatherPointForWorker());
			ButtonParameters.Add(new ReleaseAllUnit());
		}
	}
	
	public class ChurchEast : Church
	{
		public ChurchEast()
		{
			IconPath = "thrts3/Image/Icon/BL_EAST_C.png";
			ThumbnailPath = "thrts3/Image/Thumbnail/BL_EAST_C.png";
			ModelPath = "thrts3/Model/BL/EAST/BL_EAST_C/BL_EAST_C";
		}
	}
	public class ChurchWest : Church
	{
		public ChurchWest()
		{
			// The only variant here that replaces the base Name.
			Name = "教会";
			ModelPath = "thrts3/Model/BL/WEST/BL_WEST_C/BL_WEST_C";
		}
	}
}
