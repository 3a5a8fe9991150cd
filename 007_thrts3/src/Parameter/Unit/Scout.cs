using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Unit
{
    /// <summary>
    /// 斥候妖精
    /// </summary>
	public class Scout : UnitParameter
	{
		/// <summary>
		/// Fast unit (speed 5) with a token attack of 1.
		/// </summary>
		public Scout()
		{
			//基本的な性質
            Name = "斥候妖精";
            Description = "遠隔ユニット\n" +
                "移動速度が速い\n";
            ModelPath = "thrts3/Model/UNIT/SCOUT_FAIRLY";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IconPath = "thrts3/Image/Icon/SCOUT.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/SCOUT.png";
            ParameterFilePath = "thrts3/Parameter/SCOUT.dat";
            EffectOnDestroyed = typeof(thrts3.Parameter.Effect.UNIT_DESTROYED_GREEN).FullName;
            SEOnDestroyed = typeof(thrts3.Parameter.SE.UNIT_DESTROYED).FullName;
            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;
            IsFarmer = false;
            IsBattle = true;

            //パラメータ
            HP = 180;
            Speed = 5f;
            Sight = 176;
            DEF = 0;
            BDEF = 0;
            SDEF = 0;

            //コスト
            Costs[0] = 50;
            Costs[1] = 0;
            Costs[2] = 50;
            Costs[3] = 0;
            // This is 30 seconds counted in frames.
            MakingTime = Define.FPS * 30;
            PopulationWeight = 1;
            RankPriority = 0;

            //攻撃
            Bullets = new string[] { typeof(BulletScout).FullName };

            //タグ
            Tag = new string[]{
                "斥候"
            };

			//ボタン
			Helper.SetParameterToNormalUnit(this);
			Helper.SetArmyButton(this);

		}
	}
}
