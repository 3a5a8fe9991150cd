using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Unit
{
    /// <summary>
    /// 防衛妖精
    /// </summary>
	public class Defender : UnitParameter
	{
		/// <summary>
		/// Cheap defensive unit with 0 population weight and a 5-second build.
		/// </summary>
		public Defender()
		{
			//基本的な性質
            Name = "防衛妖精";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/ARCHER_FAIRLY";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IconPath = "thrts3/Image/Icon/ARCHER.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/ARCHER.png";
            // It shares the archer's model, icon and parameter file, so edits to those assets
            // affect both units.
            ParameterFilePath = "thrts3/Parameter/ARCHER.dat";
            EffectOnDestroyed = typeof(thrts3.Parameter.Effect.UNIT_DESTROYED_BLUE).FullName;
            SEOnDestroyed = typeof(thrts3.Parameter.SE.UNIT_DESTROYED).FullName;
            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;
            IsFarmer = false;
            IsBattle = true;

            //パラメータ
            HP = 450;
            Speed = 2.5f;
            Sight = 352;
            DEF = 0;
            BDEF = 0;
            SDEF = 0;

            //コスト
            Costs[0] = 30;
            Costs[1] = 0;
            Costs[2] = 0;
            Costs[3] = 0;
            // This is 5 seconds counted in frames.
            MakingTime = Define.FPS * 5;
            // Weight 0 means it does not use population.
            PopulationWeight = 0;
            RankPriority = 0;

            //攻撃
            Bullets = new string[] { typeof(BulletDefender).FullName };
            
            //タグ
            Tag = new string[]{
                "防衛"
            };

			//ボタン
			Helper.SetParameterToNormalUnit(this);
			Helper.SetArmyButton(this);

		}
	}
}
