/*
 * Defines the abstract mage production circle in the same shape as the infantry and cavalry
 * circles, with East and West as empty concrete subclasses.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Button;
using thrts3.Parameter.Effect;

namespace thrts3.Parameter.Building
{
	public abstract class MageSquare : BuildingParameter
	{
		public MageSquare()
		{
			Name = "魔兵魔方陣";
			Description = "魔兵の生産を行う\n";
			
			IconPath = "thrts3/Image/Icon/BL_EAST_MS.png";
			ThumbnailPath = "thrts3/Image/Thumbnail/BL_EAST_MS.png";
			ModelPath = "thrts3/Model/BL/COMMON/BL_COMMON_M";
			
			PlannedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_6";
			ConstructedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_6";
			
			EffectOnExisting = typeof(BUILDING_MAGIC_CIRCLE_MAGE).FullName;

			Size = 6;
			// Size 6 gives (96, 12, 96).
			ClickedSize = new Vector3DF(16 * Size, 16 * Size / 8 * 1, 16 * Size);
			HpBarHeight = 50;
			
			ModelLevel = 0;
			HP = 2000;
			Sight = 160;
			DEF = 0;
			BDEF = 0.5;
			SDEF = 0.5;
			Costs[0] = 0;
			Costs[1] = 150;
			Costs[2] = 0;
			Costs[3] = 0;

			// All three circles take 30 × FPS, longer than the 20 × FPS of Brewery and Church.
			MakingTime = 30 * Define.FPS;

			Helper.SetParameterToBuilding4Size(this);
			Helper.SetBuildingButton(this);
			// These follow SetBuildingButton's entries: first the gather-point button, then the
			// two grimoire buttons.
			ButtonParameters.Add(new SetGatherPointForArmy());
			ButtonParameters.Add(new CreateGrimoire_Area());
			ButtonParameters.Add(new CreateGrimoire_Break());
		}
	}

	public class MageSquareEast : MageSquare
	{
		public MageSquareEast()
		{
			
		}
	}

	public class MageSquareWest : MageSquare
	{
		public MageSquareWest()
		{
			
		}
	}
}
