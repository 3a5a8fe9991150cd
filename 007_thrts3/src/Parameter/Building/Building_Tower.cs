/*
 * Gives the abstract Tower two concrete variants. TowerEast also supplies an icon, a thumbnail and
 * a parameter file, while TowerWest replaces only the model.
 */
using thrts3.Parameter.Button;
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;

namespace thrts3.Parameter.Building
{
	public class TowerEast : Tower
	{
		public TowerEast()
		{
			IconPath = "thrts3/Image/Icon/BL_EAST_T.png";
			ThumbnailPath = "thrts3/Image/Thumbnail/BL_EAST_T.png";
			ModelPath = "thrts3/Model/BL/EAST/BL_EAST_T/BL_EAST_T";
			ParameterFilePath = "thrts3/Parameter/EAST_T.dat";
		}
	}

	public class TowerWest : Tower
	{
		public TowerWest()
		{
			ModelPath = "thrts3/Model/BL/WEST/BL_WEST_T/BL_WEST_T";
		}
	}
}
