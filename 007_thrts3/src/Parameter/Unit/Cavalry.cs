using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Unit
{
    /// <summary>
    /// 騎兵妖精
    /// </summary>
	public class Cavalry:UnitParameter
	{
		/// <summary>
		/// Mounted unit with double population cost and double build time compared to the archers
		/// and lancers.
		/// </summary>
		public Cavalry()
		{
            //基本的な性質
            Name = "毛玉騎兵";
            Description = "近接ユニット\n" +
                "弓兵に強く、槍兵に弱い\n";
            ModelPath = "thrts3/Model/UNIT/CAVALRY_FAIRLY";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IconPath = "thrts3/Image/Icon/CAVALRY.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/CAVALRY.png";
            ParameterFilePath = "thrts3/Parameter/CAVALRY.dat";
            EffectOnDestroyed = typeof(thrts3.Parameter.Effect.UNIT_DESTROYED_RED).FullName;
            SEOnDestroyed = typeof(thrts3.Parameter.SE.UNIT_DESTROYED).FullName;
            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;
            IsFarmer = false;
            IsBattle = true;

            //パラメータ
            HP = 390;
            // It is faster than the infantry at 2.5 and 3.2 but sees less far, with 160.
            Speed = 4;
            Sight = 160;
            DEF = 0;
            BDEF = 0.20;
            SDEF = 0;

            //コスト
            Costs[0] = 50;
            Costs[1] = 0;
            Costs[2] = 50;
            Costs[3] = 0;
            // This is 30 seconds counted in frames.
            MakingTime = Define.FPS * 30;
            // It takes two population slots, twice the cost of an archer or lancer.
            PopulationWeight = 2;
            RankPriority = 1;
            
            //攻撃
            Bullets = new string[] { typeof(BulletCavalry).FullName };

            //タグ
            Tag = new string[]{
                "騎兵"
            };

			//ボタン
			Helper.SetParameterToNormalUnit(this);
			Helper.SetArmyButton(this);

		}
	}
}
