using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Unit
{
    /// <summary>
    /// 砲撃魔導書
    /// </summary>
	public class Grimoire_Cannon : UnitParameter
	{
		/// <summary>
		/// Long-range area attacker, fragile at 135 HP but with high BDEF and SDEF.
		/// </summary>
		public Grimoire_Cannon()
		{
			//基本的な性質
            Name = "砲撃魔導書";
            Description = "遠隔ユニット\n" +
                "遠距離への範囲攻撃ができる\n";
            ModelPath = "thrts3/Model/UNIT/BOOK_BLUE";
            IconPath = "thrts3/Image/Icon/BOOK_BLUE.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/BOOK_BLUE.png";
            // The parameter file name differs from the class name, so keep the two in step by
            // hand.
            ParameterFilePath = "thrts3/Parameter/GRIMOIRE_MORTAR.dat";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;
            IsFarmer = false;
            IsBattle = true;
            // CanState is false here and on Grimoire_Mortar.
            CanState = false;

            //パラメータ
            HP = 135;
            Speed = 2.5f;
            Sight = 352;
            DEF = 0;
            BDEF = 0.70;
            SDEF = 0.60;

            //コスト
            Costs[0] = 0;
            Costs[1] = 25;
            Costs[2] = 75;
            Costs[3] = 0;
            // This is 30 seconds counted in frames.
            MakingTime = Define.FPS * 30;
            PopulationWeight = 2;
            RankPriority = 8;

            //攻撃
            Bullets = new string[] { typeof(BulletGrimoire_Cannon).FullName };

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
