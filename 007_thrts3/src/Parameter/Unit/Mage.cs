using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Unit
{
    /// <summary>
    /// 魔杖妖精
    /// </summary>
	public class Mage : UnitParameter
	{
		/// <summary>
		/// Ranged unit with the longest sight among the non-siege units, 416.
		/// </summary>
		public Mage()
		{
            //基本的な性質
            Name = "魔杖妖精";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/WORKER_FAIRLY";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;
            IsFarmer = false;
            IsBattle = true;

            //パラメータ
            HP = 180;
            Speed = 2.2f;
            Sight = 416;
            DEF = 0;
            // BDEF 0.80 is the highest value in this set.
            BDEF = 0.80;
            SDEF = 0.60;

            //コスト
            Costs[0] = 0;
            Costs[1] = 25;
            Costs[2] = 75;
            Costs[3] = 0;
            // This is 30 seconds counted in frames.
            MakingTime = Define.FPS * 30;
            PopulationWeight = 2;
            RankPriority = 9;

            //攻撃
            Bullets = new string[] { typeof(BulletMage).FullName };

            //タグ
            Tag = new string[]{
                "魔兵"
            };

			//ボタン
			Helper.SetParameterToNormalUnit(this);
			Helper.SetArmyButton(this);

		}
	}
}
