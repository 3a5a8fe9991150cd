/*
 * Unit settings for Sakuya, a unique ranged battle unit set up like Remilia. It has 640 HP instead
 * of 600, speed 3 instead of 3.4, and fires BulletSakuya.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Building.Heroine;
using thrts3.Parameter.Building;
using thrts3.Parameter.Button;
using thrts3.Parameter.Faction;
using thrts3.Parameter.Resource;

namespace thrts3.Parameter.Unit.Koumakan
{
    public class Sakuya : UnitParameter
    {
        public Sakuya()
        {
            Name = "咲夜";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/SAKUYA";
            IsMassModel = false;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 30.0f;
            IconPath = "thrts3/Image/Icon/SAKUYA.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/SAKUYA.png";
            ParameterFilePath = "thrts3/Parameter/SAKUYA.dat";
            EffectOnDestroyed = typeof(Effect.UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(SE.UNIQUE_DESTROYED).FullName;

            IsUnique = true;
            MaxExists = 1;
            SelectPriority = 0;
            IsFarmer = false;
            IsBattle = true;
            HP = 640;
            Speed = 3;
            Sight = 288.0f;
            DEF = 0.1;
            BDEF = 0.0;
            SDEF = 0.0;
            Costs[0] = 0;
            Costs[1] = 0;
            Costs[2] = ConstParam.UniqueCost;
            Costs[3] = 0;
            // Define.FPS * 30 gives 30 seconds in frames, the same build time as Remilia.
            MakingTime = Define.FPS * 30;
            PopulationWeight = 1;
            RankPriority = 7;
            // The type full name ties this unit to BulletSakuya's range of 160 and attack of 26.
            Bullets = new[] { typeof(BulletSakuya).FullName};
            Tag = new[] { "ユニーク" };
            // Both helpers see PopulationWeight = 1. The reset to 0 after them is what the unit
            // finally keeps.
            Helper.SetParameterToNormalUnit(this);
            Helper.SetUniqueButton(this);
            PopulationWeight = 0;
        }
    }
}
