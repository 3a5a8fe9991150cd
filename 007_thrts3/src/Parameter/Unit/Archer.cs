using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Unit
{
    /// <summary>
    /// 弓妖精
    /// </summary>
	public class Archer:UnitParameter
	{
		/// <summary>
		/// Ranged line unit built from resources 0 and 1; its bonuses favour it against units
		/// tagged 槍兵 and 翼兵.
		/// </summary>
		public Archer()
		{
            //基本的な性質
            Name = "弓妖精";
            // Each "\n" ends one display line of the tooltip.
            Description = "遠隔ユニット\n" +
                "槍兵に強く、騎兵に弱い\n";
            ModelPath = "thrts3/Model/UNIT/ARCHER_FAIRLY";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IconPath = "thrts3/Image/Icon/ARCHER.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/ARCHER.png";
            ParameterFilePath = "thrts3/Parameter/ARCHER.dat";
            EffectOnDestroyed = typeof(thrts3.Parameter.Effect.UNIT_DESTROYED_BLUE).FullName;
            SEOnDestroyed = typeof(thrts3.Parameter.SE.UNIT_DESTROYED).FullName;
            IsUnique = false;
            // int.MaxValue leaves the per-type count uncapped; only unique units use a small
            // limit.
            MaxExists = int.MaxValue;
            SelectPriority = 2;
            IsFarmer = false;
            IsBattle = true;

            //パラメータ
            HP = 180;
            Speed = 2.5f;
            Sight = 256;
            DEF = 0;
            BDEF = 0.10;
            SDEF = 0.35;

            //コスト
            Costs[0] = 25;
            Costs[1] = 25;
            Costs[2] = 0;
            Costs[3] = 0;
            // This is 15 seconds counted in frames.
            MakingTime = Define.FPS * 15;
            // Population cost 1 for the cheap line units; the costlier units below use 2 or 3.
            PopulationWeight = 1;
            RankPriority = 6;

            //攻撃
            Bullets = new string[] { typeof(BulletArcher).FullName };
            
            //タグ
            Tag = new string[]{
                "弓兵"
            };

			//ボタン
			Helper.SetParameterToNormalUnit(this);
			Helper.SetArmyButton(this);

		}
	}
}
