/*
 * Declares the ToolLance unit: a mass-model melee battle unit with no count limit. It costs wood
 * and stone, fires BulletToolLance, and gets the army button from Helper.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Bullet.Kishinjyou;

namespace thrts3.Parameter.Unit.Kishinjyou
{
    public class ToolLance : UnitParameter
    {
        public ToolLance()
        {
            Name = "槍";
            Description = "近接ユニット\n";
            ModelPath = "thrts3/Model/UNIT/TOOL_LANCE";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;

            Radius = 7.5f;
            HpBarHeight = 26.0f;

            IconPath = "thrts3/Image/Icon/TOOL_LANCE.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/TOOL_LANCE.png";
            ParameterFilePath = "thrts3/Parameter/TOOL_LANCE.dat";

            EffectOnDestroyed = typeof(UNIT_DESTROYED_GREEN).FullName;
            SEOnDestroyed = typeof(UNIT_DESTROYED).FullName;

            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;

            IsFarmer = false;
            IsBattle = true;
            // 12 * 30 = 360 HP, and Sight is 32 / 2 * 12 = 192.
            HP = 12.0 * 30.0;
            Speed = 3.0f;
            Sight = 32.0f / 2.0f * 12.0f;
            DEF = 0.1;
            BDEF = 0.0f;
            // This is the only one of the three tool units with a nonzero DEF.
            SDEF = 0.2;

            Costs[(int)thrts3.Resource.Kind.Wood] = 25;
            Costs[(int)thrts3.Resource.Kind.Stone] = 25;
            Costs[(int)thrts3.Resource.Kind.Point] = 0;
            Costs[(int)thrts3.Resource.Kind.Item] = 0;
            // The build time is Define.FPS * 15, half of ToolSword's.
            MakingTime = Define.FPS * 15;

            PopulationWeight = 1;
            // RankPriority 3 sits between ToolSword's 1 and ToolArchery's 6.
            RankPriority = 3;

            Bullets = new string[] { typeof(BulletToolLance).FullName };
            // BulletToolArchery lists this string with a +25 bonus.
            Tag = new string[] { "槍兵" };

            Helper.SetParameterToNormalUnit(this);
            Helper.SetArmyButton(this);
        }
    }
}
