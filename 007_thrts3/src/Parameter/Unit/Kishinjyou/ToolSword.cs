/*
 * Declares the ToolSword unit: a mass-model melee battle unit with no count limit. It costs wood
 * and Point, fires BulletToolSword, and gets the army button from Helper.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Bullet.Kishinjyou;

namespace thrts3.Parameter.Unit.Kishinjyou
{
    public class ToolSword : UnitParameter
    {
        public ToolSword()
        {
            Name = "剣";
            Description = "近接ユニット\n";
            ModelPath = "thrts3/Model/UNIT/TOOL_SWORD";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;

            Radius = 7.5f;
            HpBarHeight = 26.0f;

            IconPath = "thrts3/Image/Icon/TOOL_SWORD.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/TOOL_SWORD.png";
            ParameterFilePath = "thrts3/Parameter/TOOL_SWORD.dat";

            EffectOnDestroyed = typeof(UNIT_DESTROYED_RED).FullName;
            SEOnDestroyed = typeof(UNIT_DESTROYED).FullName;

            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;

            IsFarmer = false;
            IsBattle = true;
            // 17 * 30 = 510 HP, the most of the tool units, and Sight is 32 / 2 * 10 = 160.
            HP = 17.0 * 30.0;
            // 3.7 is the highest unit speed here.
            Speed = 3.7f;
            Sight = 32.0f / 2.0f * 10.0f;
            DEF = 0.0f;
            BDEF = 0.2;
            SDEF = 0.0f;

            Costs[(int)thrts3.Resource.Kind.Wood] = 50;
            Costs[(int)thrts3.Resource.Kind.Stone] = 0;
            // 50 wood plus 50 Point, making this the only tool unit charged Point.
            Costs[(int)thrts3.Resource.Kind.Point] = 50;
            Costs[(int)thrts3.Resource.Kind.Item] = 0;
            MakingTime = Define.FPS * 30;

            // A weight of 2, against 1 for the other tool units.
            PopulationWeight = 2;
            RankPriority = 1;

            Bullets = new string[] { typeof(BulletToolSword).FullName };
            // BulletToolArchery lists this string at -35 and BulletToolLance at +100.
            Tag = new string[] { "騎兵" };

            Helper.SetParameterToNormalUnit(this);
            Helper.SetArmyButton(this);
        }
    }
}
