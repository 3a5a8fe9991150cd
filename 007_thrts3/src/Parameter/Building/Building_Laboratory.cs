/*
 * Defines the abstract research building with shared stats and no buttons beyond
 * SetBuildingButton's, plus East and West variants that add art.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Effect;
using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Building
{
	public abstract class Laboratory : BuildingParameter
	{
		public Laboratory()
		{
			Name = "研究所";
			Description = "技術の研究を行う\n";

			PlannedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_6";
			ConstructedModelPath = "thrts3/Model/BLC/_CONSTRUCTION/EAST/L";

			Size = 6;
			// 96 / 7 is not a whole number. If Size is an integer the division truncates to 13 and
			// the height is 26; otherwise it is about 27.4.
			ClickedSize = new Vector3DF(16 * Size, 16 * Size / 7 * 2, 16 * Size);
			HpBarHeight = 50;
			ModelLevel = 0;
			HP = 2500;
			// Sight of 224 is higher than the production circles' 160.
			Sight = 224;
			DEF = 0;
			BDEF = 0.5;
			SDEF = 0.5;
			Costs[0] = 0;
			Costs[1] = 150;
			Costs[2] = 0;
			Costs[3] = 0;

			MakingTime = 20 * Define.FPS;

			Helper.SetParameterToBuilding4Size(this);
			Helper.SetBuildingButton(this);
		}
	}
	
	public class LaboratoryEast : Laboratory
	{
		public LaboratoryEast()
		{
			IconPath = "thrts3/Image/Icon/BL_EAST_L.png";
			ThumbnailPath = "thrts3/Image/Thumbnail/BL_EAST_L.png";
			ModelPath = "thrts3/Model/BL/EAST/BL_EAST_L/BL_EAST_L";
		}
	}
	public class LaboratoryWest : Laboratory
	{
		public LaboratoryWest()
		{
			ModelPath = "thrts3/Model/BL/WEST/BL_WEST_L/BL_WEST_L";
		}
	}
}
