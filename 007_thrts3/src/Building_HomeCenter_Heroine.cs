/*
 * Specialises the base stronghold for the Kishinjyou side and gives it its own bullet. The base
 * HomeCenter constructor runs first, so only the name, assets, bullet list and three extra buttons
 * change here. HP, costs, capacity and the base buttons are inherited.
 */
using thrts3;
using thrts3.Parameter;
using thrts3.Parameter.Effect;
using thrts3.Parameter.Unit;
using thrts3.Parameter.Button;
using thrts3.Parameter.Bullet;

namespace thrts3
{
	namespace Parameter.Building
	{
		namespace Kishinjyou
		{
			public class HomeCenter : thrts3.Parameter.Building.HomeCenter
			{
				public HomeCenter()
				{
					Name = "輝針城";
					IconPath = "thrts3/Image/Icon/BL_KISHIN_HC.png";
					ThumbnailPath = "thrts3/Image/Thumbnail/BL_KISHIN_HC.png";
					ModelPath = "thrts3/Model/BL/KISHIN/HC/BL_KISHIN_HC";
					PlannedModelPath = "thrts3/Model/BL/COMMON/BL_COMMON_PLANNED8";
					ConstructedModelPath = "thrts3/Model/BL/COMMON/BL_COMMON_PLANNED8";
					// Replaces the base bullet list rather than adding to it, so this stronghold
					// fires BulletHomeCenterKishinjyou. That bullet keeps the inherited range,
					// speed and damage bonus.
					Bullets = new string[] { typeof(thrts3.Parameter.Bullet.BulletHomeCenterKishinjyou).FullName };
					ButtonParameters.Add(new thrts3.Parameter.Button.Kishinjyou.CreateUnique1());
					ButtonParameters.Add(new thrts3.Parameter.Button.Kishinjyou.CreateUnique2());
					ButtonParameters.Add(new thrts3.Parameter.Button.Kishinjyou.CreateUnique3());
				}
			}
		}
	}
	namespace Parameter.Bullet
	{
		public class BulletHomeCenterKishinjyou : BulletHomeCenter
		{
			public BulletHomeCenterKishinjyou()
			{
				EffectOnHit = typeof(HIT_SMALL_WHITE).FullName;
				SEOnHit = typeof(thrts3.Parameter.SE.HIT_BULLET_W).FullName;
				Effect = "thrts3/Model/UNIT/WORKER_FAIRLY";
			}
		}
	}
}
