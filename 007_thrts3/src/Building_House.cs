/*
 * Defines the supply building as an abstract base holding all shared stats, with East and West
 * variants that differ only in art.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Button;
using thrts3.Parameter.Effect;

namespace thrts3
{
	namespace Parameter.Building
	{
		public abstract class House : BuildingParameter
		{
			public House()
			{
				Name = "家";
				Description = "人口の上限を増加させる。\n";
				
				PlannedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_4";
				ConstructedModelPath = "thrts3/Model/BLC/_CONSTRUCTION/EAST/H";
				
				Size = 4;
				ClickedSize = new Vector3DF(16 * Size, 16 * Size / 4 * 2, 16 * Size);
				HpBarHeight = 50;
				
				ModelLevel = 0;
				HP = 1500;
				Sight = 192;
				DEF = 0;
				BDEF = 0.5;
				SDEF = 0.5;
				Costs[0] = 0;
				Costs[1] = 50;
				Costs[2] = 0;
				Costs[3] = 0;

				MakingTime = 10 * Define.FPS;
				// Supply is 10 here, against 15 on HomeCenter.
				Supply = 10;
				Helper.SetParameterToBuilding4Size(this);
				Helper.SetBuildingButton(this);
			}
		}
		
		public class HouseEast : House
		{
			public HouseEast()
			{
				IconPath = "thrts3/Image/Icon/BL_EAST_H.png";
				ThumbnailPath = "thrts3/Image/Thumbnail/BL_EAST_H.png";
				ModelPath = "thrts3/Model/BL/EAST/BL_EAST_H/BL_EAST_H";
			}
		}
		
		/// <summary>
		/// Derives from HouseEast rather than House, so it keeps the East icon and thumbnail and
		/// swaps only the model.
		/// </summary>
		public class HouseWest : HouseEast
		{
			public HouseWest()
			{
				ModelPath = "thrts3/Model/BL/WEST/BL_WEST_H/BL_WEST_H";
			}
		}
	}
}
