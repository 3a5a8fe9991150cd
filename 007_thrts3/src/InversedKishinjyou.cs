/*
 * Defines a Kishinjyou building that sets its stats directly instead of calling a size helper, and
 * adds one button, CreateWorker.
 */
using thrts3;
using thrts3.Parameter.Unit;
using thrts3.Parameter.Button;
using thrts3.Parameter.Effect;
using thrts3.Parameter.Bullet;

namespace thrts3
{
	namespace Parameter.Building.Kishinjyou
	{
		public class InversedKishinjyou : BuildingParameter
		{
			public InversedKishinjyou()
			{
				Name = "輝針城(逆)";
				IconPath = "thrts3/Image/Icon/BL_KISHIN_IK.png";
				ThumbnailPath = "thrts3/Image/Thumbnail/BL_KISHIN_IK.png";
				ModelPath = "thrts3/Model/BL/KISHIN/SP1/BL_KISHIN_SP1";
				PlannedModelPath = "thrts3/Model/BL/COMMON/BL_COMMON_PLANNED8";
				ConstructedModelPath = "thrts3/Model/BL/COMMON/BL_COMMON_PLANNED8";
				
				HP = 100;
				
				Size = 6;
				// Size 6 gives (96, 48, 96): 96 / 4 = 24, times 2 = 48.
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

				// The time is ten times Define.FPS, so build time scales with that constant.
				MakingTime = 10 * Define.FPS;

				ButtonParameters.Add(new CreateWorker());
			}
		}
	}
}
