/*
 * Defines the Heroine side's stronghold and the stronghold bullets. BulletHomeCenter holds the
 * shared stats, and BulletHomeCenterHeroine and the Kishinjyou bullet inherit them because their
 * constructors run after the base one. Those subclasses override only effects and sounds.
 * Strongholds name their bullet by a full type name string, so renaming or moving these classes
 * changes the stored value.
 */
using thrts3;
using thrts3.Parameter.Effect;
using thrts3.Parameter.Unit;
using thrts3.Parameter.Button;
using thrts3.Parameter.Building;
using thrts3.Parameter.Bullet;
using thrts3.Parameter.SE;

namespace thrts3
{
	namespace Parameter.Building.Heroine
	{
		public class HomeCenter : thrts3.Parameter.Building.HomeCenter
		{
			public HomeCenter()
			{
				Name = "博麗神社";
				IconPath = "thrts3/Image/Icon/BL_HER_HC.png";
				ThumbnailPath = "thrts3/Image/Thumbnail/BL_HER_HC.png";
				ModelPath = "thrts3/Model/BL/HER/BL_HER_HC";
				PlannedModelPath = "thrts3/Model/BLC/_PLANNED/_PLANNED_8";
				ConstructedModelPath = "thrts3/Model/BLC/_CONSTRUCTION/HER/HC";
				ParameterFilePath = "thrts3/Parameter/HER_HC.dat";
				Bullets = new string[] { typeof(thrts3.Parameter.Bullet.BulletHomeCenterHeroine).FullName };
				ButtonParameters.Add(new thrts3.Parameter.Button.Heroine.CreateUnique1());
				ButtonParameters.Add(new thrts3.Parameter.Button.Heroine.CreateUnique2());
				ButtonParameters.Add(new thrts3.Parameter.Button.Heroine.CreateUnique3());
			}
		}
	}
	namespace Parameter.Bullet
	{
		public class BulletHomeCenter : BulletParameter
		{
			public BulletHomeCenter()
			{
				ConstParam.SetBullet_OneShot(this);
				Effect = Effect = typeof(BULLET_ARCHER_FAIRLY).FullName;
				
				EffectOnHit = typeof(HIT_SMALL_WHITE).FullName;
				SEOnHit = typeof(HIT_ARROW).FullName;
				
				Type = BulletType.Cannon;
				DamageType = BulletDamageType.Normal;
				MaxRange = 288;
				AttackDelay = 1;
				AttackRigor = 0;
				AttackSpeed = 12;
				
				Speed   = ConstParam.BulletBuildingSpeed;
				Gravity = 0;
				Attack  = 9 * 1d;
				// Added in the base constructor, so every subclass bullet also carries this -75
				// bonus against 斥候.
				DamageBonus.Add(new Bonus("斥候", -75));
			}
		}

		public class BulletHomeCenterHeroine : BulletHomeCenter
		{
			/// <summary>
			/// Reassigns values the base already set, so the range of 288, attack speed of 12 and
			/// damage bonus stay unchanged.
			/// </summary>
			public BulletHomeCenterHeroine()
			{
				Effect = Effect = typeof(BULLET_ARCHER_FAIRLY).FullName;
				EffectOnHit = typeof(HIT_SMALL_WHITE).FullName;


				SEOnHit = typeof(HIT_ARROW).FullName;
			}
		}
	}
}
