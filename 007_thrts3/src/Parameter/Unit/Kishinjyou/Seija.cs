/*
 * Declares the Seija unit: a unique ranged battle unit limited to one, paid in Point at
 * ConstParam.UniqueCost, that fires BulletSeija. The fields are set, then the Helper calls run,
 * then PopulationWeight is overwritten to 1.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Bullet.Kishinjyou;

namespace thrts3.Parameter.Unit.Kishinjyou
{
    public class Seija : UnitParameter
    {
        public Seija()
        {
            Name = "正邪";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/SEIJA";
            IsMassModel = false;
            ClickedSize = ConstParam.ClickedSize;

            Radius = 7.5f;
            HpBarHeight = 30.0f;

            IconPath = "thrts3/Image/Icon/SEIJA.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/SEIJA.png";
            ParameterFilePath = "thrts3/Parameter/SEIJA.dat";

            EffectOnDestroyed = typeof(UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(UNIQUE_DESTROYED).FullName;

            IsUnique = true;
            MaxExists = 1;
            SelectPriority = 0;

            IsFarmer = false;
            IsBattle = true;
            // 6 * 30 * 4 = 720 HP, four times the 180 of ShanghaiDoll.
            HP = 6.0 * 30.0 * 4.0;
            Speed = 3.2f;
            // 12 * 24 = 288, the same sight as the other unique units here.
            Sight = 12.0f * 24.0f;
            DEF = 0.1;
            BDEF = 0;
            SDEF = 0;

            Costs[(int)thrts3.Resource.Kind.Wood] = 0;
            Costs[(int)thrts3.Resource.Kind.Stone] = 0;
            Costs[(int)thrts3.Resource.Kind.Point] = ConstParam.UniqueCost;
            Costs[(int)thrts3.Resource.Kind.Item] = 0;
            MakingTime = Define.FPS * 30;

            // This is replaced by 1 after the Helper calls at the end of the constructor.
            PopulationWeight = 0;
            RankPriority = 7;

            Bullets = new string[] { typeof(BulletSeija).FullName };
            Tag = new string[] { "ユニーク" };

            // Called after every field is assigned, so any values the helpers read are these.
            Helper.SetParameterToNormalUnit(this);
            Helper.SetUniqueButton(this);

            //----調整用----
            PopulationWeight = 1;
            //--------------
        }
    }
}
