/*
 * Defines the abstract infantry production circle, which mirrors the cavalry one apart from its
 * effect, icon and buttons. The East and West subclasses are empty and exist only as concrete
 * types.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Button;
using thrts3.Parameter.Effect;

namespace thrts3.Parameter.Building
{
	public abstract class InfantrySquare : BuildingParameter
	{
		public InfantrySquare()
		{
			Name = "歩兵魔方陣";
			Description = "歩兵の生産を行う\n";
			
			IconPath = "thrts3/Image/Icon/BL_EAST_IS.png";
			ThumbnailPath = "thrts3/Image/Thumbnail/BL_EAST_IS.png";
			ModelPath = "thrts3/Model/BL/COMMON/BL_COMMON_M";
			
			PlannedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_6";
			ConstructedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_6";

			// Stores the full type name of BUILDING_MAGIC_CIRCLE_INFANTRY, so renaming that effect
			// class changes this string.
			EffectOnExisting = typeof(BUILDING_MAGIC_CIRCLE_INFANTRY).FullName;

			Size = 6;
			// Size 6 gives (96, 12, 96), since 96 / 8 * 1 = 12.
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

			MakingTime = 30 * Define.FPS;

			Helper.SetParameterToBuilding4Size(this);
			Helper.SetBuildingButton(this);
			ButtonParameters.Add(new SetGatherPointForArmy());
			// Lancer comes before Archer, and both follow the gather-point button.
			ButtonParameters.Add(new CreateLancer());
			ButtonParameters.Add(new CreateArcher());
		}
	}

	public class InfantrySquareEast : InfantrySquare
	{
		public InfantrySquareEast()
		{
			
		}
	}

	public class InfantrySquareWest : InfantrySquare
	{
		public InfantrySquareWest()
		{
			
		}
	}
}
