/*
 * Unit settings for Remilia, a unique ranged battle unit. At most one can exist, and its only cost
 * is ConstParam.UniqueCost in the third cost slot. It fires BulletRemilia and takes Define.FPS *
 * 30 frames to make.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Building.Heroine;
using thrts3.Parameter.Building;
using thrts3.Parameter.Button;
using thrts3.Parameter.Faction;
using thrts3.Parameter.Resource;

namespace thrts3.Parameter.Unit.Koumakan
{
    public class Remilia : UnitParameter
    {
        public Remilia()
        {
            Name = "レミリア";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/REMIRIA";
            IsMassModel = false;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 30.0f;
            IconPath = "thrts3/Image/Icon/REMILIA.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/REMILIA.png";
            ParameterFilePath = "thrts3/Parameter/REMILIA.dat";
            EffectOnDestroyed = typeof(Effect.UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(SE.UNIQUE_DESTROYED).FullName;

            IsUnique = true;
            MaxExists = 1;
            SelectPriority = 0;
            IsFarmer = false;
            IsBattle = true;
            HP = 600;
            Speed = 3.4f;
            Sight = 288.0f;
            DEF = 0.1;
            BDEF = 0.0;
            SDEF = 0.0;
            Costs[0] = 0;
            Costs[1] = 0;
            Costs[2] = ConstParam.UniqueCost;
            Costs[3] = 0;
            // Build time in frames: 30 seconds' worth. For example, with an FPS of 60 this is
            // 1800.
            MakingTime = Define.FPS * 30;
            PopulationWeight = 1;
            RankPriority = 7;
            // The bullet is referenced by its type's full name, which links this unit to
            // BulletRemilia.
            Bullets = new[] { typeof(BulletRemilia).FullName};
            Tag = new[] { "ユニーク" };

            // The two helpers run while PopulationWeight is still 1. The next line then leaves the
            // unit's final weight at 0, so it takes no population.
            Helper.SetParameterToNormalUnit(this);
            Helper.SetUniqueButton(this);
            PopulationWeight = 0;
        }
    }
}
