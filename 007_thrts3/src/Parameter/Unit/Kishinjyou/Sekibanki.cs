/*
 * Declares the Sekibanki unit: a unique ranged battle unit limited to one, paid in Point at
 * ConstParam.UniqueCost, that fires BulletSekibanki with range 160. PopulationWeight is set to 0,
 * then to 1 after the Helper calls.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Bullet.Kishinjyou;

namespace thrts3.Parameter.Unit.Kishinjyou
{
    public class Sekibanki : UnitParameter
    {
        public Sekibanki()
        {
            Name = "赤蛮奇";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/SEKIBANKI";
            IsMassModel = false;
            ClickedSize = ConstParam.ClickedSize;

            Radius = 7.5f;
            HpBarHeight = 30.0f;

            IconPath = "thrts3/Image/Icon/SEKIBANKI.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/SEKIBANKI.png";
            ParameterFilePath = "thrts3/Parameter/SEKIBANKI.dat";

            EffectOnDestroyed = typeof(UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(UNIQUE_DESTROYED).FullName;

            IsUnique = true;
            MaxExists = 1;
            SelectPriority = 0;

            IsFarmer = false;
            IsBattle = true;
            // 540 + 80 = 620, which is Marisa's 540 plus 80.
            HP = 540.0 + 80;
            // 21 / 7 = 3.0, lower than Marisa's 3.2.
            Speed = 21.0f / 7.0f;
            Sight = 12.0f * 24.0f;
            DEF = 0.1;
            BDEF = 0;
            SDEF = 0;

            Costs[(int)thrts3.Resource.Kind.Wood] = 0;
            Costs[(int)thrts3.Resource.Kind.Stone] = 0;
            // Costs is indexed by Resource.Kind cast to int, and Point is the only nonzero entry.
            Costs[(int)thrts3.Resource.Kind.Point] = ConstParam.UniqueCost;
            Costs[(int)thrts3.Resource.Kind.Item] = 0;
            MakingTime = Define.FPS * 30;

            PopulationWeight = 0;
            RankPriority = 7;

            Bullets = new string[] { typeof(BulletSekibanki).FullName };
            Tag = new string[] { "ユニーク" };

            Helper.SetParameterToNormalUnit(this);
            Helper.SetUniqueButton(this);

            // Assigned after the Helper calls, so 1 is the value left once construction ends.
            PopulationWeight = 1;
        }
    }
}
