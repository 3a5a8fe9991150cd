using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Unit
{
    /// <summary>
    /// 槍妖精
    /// </summary>
	public class Lancer:UnitParameter
	{
		/// <summary>
		/// Melee line unit with the same cost and build time as the archer, strong against 騎兵 and
		/// buildings.
		/// </summary>
		public Lancer()
		{
            //基本的な性質
            Name = "槍妖精";
            Description = "近接ユニット\n" +
                "騎兵に強く、弓兵に弱い\n";
            ModelPath = "thrts3/Model/UNIT/LANCER_FAIRLY";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IconPath = "thrts3/Image/Icon/LANCER.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/LANCER.png";
            // Each unit type reads its own parameter file path.
            ParameterFilePath = "thrts3/Parameter/LANCER.dat";
            EffectOnDestroyed = typeof(thrts3.Parameter.Effect.UNIT_DESTROYED_GREEN).FullName;
            SEOnDestroyed = typeof(thrts3.Parameter.SE.UNIT_DESTROYED).FullName;
            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;
            IsFarmer = false;
            IsBattle = true;

            //パラメータ
            HP = 270;
            Speed = 3.2f;
            Sight = 192;
            DEF = 0.10;
            BDEF = 0;
            SDEF = 0.20;

            //コスト
            Costs[0] = 25;
            Costs[1] = 25;
            Costs[2] = 0;
            Costs[3] = 0;
            // This is 15 seconds counted in frames.
            MakingTime = Define.FPS * 15;
            PopulationWeight = 1;
            RankPriority = 3;

            //攻撃
            Bullets = new string[] { typeof(BulletLancer).FullName };

            //タグ
            Tag = new string[]{
                "槍兵"
            };

			//ボタン
			Helper.SetParameterToNormalUnit(this);
			Helper.SetArmyButton(this);

		}
	}
}
