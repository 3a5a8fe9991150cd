using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Unit
{
    /// <summary>
    /// 破城魔導書
    /// </summary>
	public class Grimoire_Mortar : UnitParameter
	{
		/// <summary>
		/// Siege unit with the largest cost, build time and population weight in this set.
		/// </summary>
		public Grimoire_Mortar()
		{
			//基本的な性質
            Name = "破城魔導書";
            Description = "遠隔ユニット\n" +
                "建物に特化した攻撃力を持つ\n";
            ModelPath = "thrts3/Model/UNIT/BOOK_RED";
            IconPath = "thrts3/Image/Icon/BOOK_RED.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/BOOK_RED.png";
            ParameterFilePath  = "thrts3/Parameter/GRIMOIRE_BATTERINGRAM.dat";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;
            IsFarmer = false;
            IsBattle = true;

            // With IsLikeBuilding set, the unit is given the building-like flag while still
            // counted as an army unit.
            IsLikeBuilding = true;
            CanState = false;

            //パラメータ
            HP = 270;
            Speed = 2f;
            Sight = 448;
            DEF = 0;
            BDEF = 0.70;
            SDEF = 0.60;

            //コスト
            Costs[0] = 0;
            Costs[1] = 75;
            Costs[2] = 75;
            Costs[3] = 0;
            // This is 45 seconds counted in frames.
            MakingTime = Define.FPS * 45;
            // It takes three population slots.
            PopulationWeight = 3;
            RankPriority = 10;

            //攻撃
            Bullets = new string[] { typeof(BulletGrimoire_Mortar).FullName };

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
