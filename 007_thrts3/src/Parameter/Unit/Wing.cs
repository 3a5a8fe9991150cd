using thrts3.Parameter.Bullet;

namespace thrts3.Parameter.Unit
{
    /// <summary>
    /// 翼妖精
    /// </summary>
    public class Wing : UnitParameter
    {
        /// <summary>
        /// Flying ranged unit with the same cost and time as the cavalry.
        /// </summary>
        public Wing()
        {
            //基本的な性質
            Name = "翼妖精";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/WING_FAIRLY";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IconPath = "thrts3/Image/Icon/WING.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/WING.png";
            ParameterFilePath = "thrts3/Parameter/WING.dat";
            EffectOnDestroyed = typeof(thrts3.Parameter.Effect.UNIT_DESTROYED_GREEN).FullName;
            SEOnDestroyed = typeof(thrts3.Parameter.SE.UNIT_DESTROYED).FullName;
            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;
            IsFarmer = false;
            IsBattle = true;

            //パラメータ
            HP = 345;
            // At 4.2 it is the fastest of the line units, below only the scout at 5.
            Speed = 4.2f;
            Sight = 192;
            DEF = 0.1;
            BDEF = 0;
            SDEF = 0;

            //コスト
            Costs[0] = 50;
            Costs[1] = 0;
            Costs[2] = 50;
            Costs[3] = 0;
            // This is 30 seconds counted in frames.
            MakingTime = Define.FPS * 30;
            PopulationWeight = 2;
            RankPriority = 4;

            //攻撃
            Bullets = new string[] { typeof(BulletWing).FullName };
            
            //タグ
            Tag = new string[]{
                "翼兵"
            };

            //ボタン
			Helper.SetParameterToNormalUnit(this);
			Helper.SetArmyButton(this);

        }
    }
}
