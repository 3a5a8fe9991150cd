/*
 * Declares the ToolArchery unit: a mass-model ranged battle unit with no count limit. It costs
 * wood and stone, fires BulletToolArchery, and gets the army button from Helper.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Bullet.Kishinjyou;

namespace thrts3.Parameter.Unit.Kishinjyou
{
    public class ToolArchery : UnitParameter
    {
        public ToolArchery()
        {
            Name = "弓";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/TOOL_ARCHERY";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;

            Radius = 7.5f;
            HpBarHeight = 26.0f;

            IconPath = "thrts3/Image/Icon/TOOL_ARCHERY.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/TOOL_ARCHERY.png";
            ParameterFilePath = "thrts3/Parameter/TOOL_ARCHERY.dat";

            EffectOnDestroyed = typeof(UNIT_DESTROYED_BLUE).FullName;
            SEOnDestroyed = typeof(UNIT_DESTROYED).FullName;

            IsUnique = false;
            MaxExists = int.MaxValue;
            SelectPriority = 2;

            IsFarmer = false;
            IsBattle = true;
            // 8 * 30 = 240 HP.
            HP = 8.0 * 30.0;
            Speed = 2.5f;
            // 32 / 2 * 16 = 256, the widest sight of the tool units (ToolLance has 192 and
            // ToolSword 160).
            Sight = 32.0f / 2.0f * 16.0f;
            DEF = 0.0f;
            BDEF = 0.1;
            SDEF = 0.35;

            // Costs is indexed by Resource.Kind cast to int: 25 wood and 25 stone, the same as
            // ToolLance.
            Costs[(int)thrts3.Resource.Kind.Wood] = 25;
            Costs[(int)thrts3.Resource.Kind.Stone] = 25;
            Costs[(int)thrts3.Resource.Kind.Point] = 0;
            Costs[(int)thrts3.Resource.Kind.Item] = 0;
            MakingTime = Define.FPS * 15;

            PopulationWeight = 1;
            RankPriority = 6;


            Bullets = new string[] { typeof(BulletToolArchery).FullName };
            // BulletToolLance lists this string at -35 and BulletToolSword at +25.
            Tag = new string[] { "弓兵" };

            Helper.SetParameterToNormalUnit(this);
            Helper.SetArmyButton(this);
        }
    }
}
