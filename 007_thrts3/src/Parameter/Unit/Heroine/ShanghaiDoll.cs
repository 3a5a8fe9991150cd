/*
 * Declares the Shanghai doll unit: a non-unique, mass-model battle unit with no resource cost. It
 * fires one bullet named by full type name, gets the army button, and is finished by the Helper
 * calls.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;

namespace thrts3.Parameter.Unit.Heroine
{
    public class ShanghaiDoll : UnitParameter
    {
        public ShanghaiDoll()
        {
            Name = "上海人形";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/SHANGHAI_DOLL";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;

            Radius = 7.5f;
            HpBarHeight = 26.0f;

            IconPath = "thrts3/Image/Icon/SHANGHAI_DOLL.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/SHANGHAI_DOLL.png";
            ParameterFilePath = "thrts3/Parameter/SHANGHAI_DOLL.dat";

            EffectOnDestroyed = typeof(UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(UNIT_DESTROYED).FullName;

            IsUnique = false;
            // MaxExists is int.MaxValue here, against 1 for the IsUnique units.
            MaxExists = int.MaxValue;
            SelectPriority = 2;

            IsFarmer = false;
            IsBattle = true;
            // 6 * 30 = 180 HP, and Sight works out to 32 / 2 * 12 = 192.
            HP = 6.0 * 30.0;
            Speed = 2.8f;
            Sight = 32.0f / 2.0f * 12.0f;
            DEF = 0.0f;
            BDEF = 0.0f;
            // SDEF at 0.35 is the only nonzero defense of the three.
            SDEF = 0.35;

            Costs[(int)thrts3.Resource.Kind.Wood] = 0;
            Costs[(int)thrts3.Resource.Kind.Stone] = 0;
            Costs[(int)thrts3.Resource.Kind.Point] = 0;
            Costs[(int)thrts3.Resource.Kind.Item] = 0;
            // All four costs are 0, so the build time is the only price set here.
            MakingTime = Define.FPS * 45;

            PopulationWeight = 1;
            RankPriority = 5;

            Bullets = new string[] { typeof(BulletShanghai_Doll).FullName };
            Tag = new string[] { "上海人形" };

            Helper.SetParameterToNormalUnit(this);
            Helper.SetArmyButton(this);
        }
    }
}
