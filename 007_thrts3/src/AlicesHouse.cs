/*
 * Defines a production building entirely through its constructor, which fills in BuildingParameter
 * fields: display strings, asset paths, footprint, durability, cost and build time. It then adds a
 * single production button.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Effect;
using thrts3.Parameter.Button;
using thrts3.Parameter.SE;

namespace thrts3
{
	namespace Parameter.Building
	{
		namespace Heroine
		{
			public class AlicesHouse : BuildingParameter
			{
				public AlicesHouse()
				{
					Name = "アリスの家";
					Description = "コスト0の人形の生産を行う\n";
					IconPath = "thrts3/Image/Icon/BL_HER_AH.png";
					ThumbnailPath = "thrts3/Image/Thumbnail/BL_HER_AH.png";
					ModelPath = "thrts3/Model/BL/HER/SP1/BL_HER_SP1";
					
					PlannedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_6";
					ConstructedModelPath = "thrts3/Model/BLC/_CONSTRUCTION/HER/AH";
					
					Size = 6;
					// With Size 6 this evaluates left to right to (96, 48, 96): 96 / 4 = 24, times
					// 2 = 48, so the box is half as tall as it is wide.
					ClickedSize = new Vector3DF(16 * Size, 16 * Size / 4 * 2, 16 * Size);
					HpBarHeight = 50;
					
					ModelLevel = 0;
					HP = 2500;
					Sight = 192;
					DEF = 0;
					BDEF = 0.5;
					SDEF = 0.5;
					Costs[0] = 0;
					Costs[1] = 300;
					Costs[2] = 0;
					Costs[3] = 0;

					MakingTime = 10 * Define.FPS;

					Helper.SetParameterToBuilding8Size(this);

					// Set to 1, as the base HomeCenter also does.
					MaxExists = 1;
					ButtonParameters.Add(new thrts3.Parameter.Button.Heroine.CreateShanghaiDoll());
				}
			}
		}
	}
}
