/*
 * Declares the Shinmyoumaru unit: a unique ranged battle unit limited to one, paid in Point at
 * ConstParam.UniqueCost, that fires BulletShinmyoumaru with attack 30. PopulationWeight starts at
 * 0 and is set to 1 after the Helper calls.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Bullet.Kishinjyou;

namespace thrts3.Parameter.Unit.Kishinjyou
{
    public class Shinmyoumaru : UnitParameter
    {
        public Shinmyoumaru()
        {
            Name = "針妙丸";
            Description = "遠隔ユニット\n";
            ModelPath = "thrts3/Model/UNIT/SHINMYOUMARU";
            IsMassModel = false;
            ClickedSize = ConstParam.ClickedSize;

            Radius = 7.5f;
            HpBarHeight = 30.0f;

            IconPath = "thrts3/Image/Icon/SHINMYOUMARU.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/SHINMYOUMARU.png";
            ParameterFilePath = "thrts3/Parameter/SHINMYOUMARU.dat";

            EffectOnDestroyed = typeof(UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(UNIQUE_DESTROYED).FullName;

            IsUnique = true;
            // MaxExists of 1 goes with IsUnique set to true, as in the other unique units.
            MaxExists = 1;
            SelectPriority = 0;

            IsFarmer = false;
            IsBattle = true;
            // 520 HP, the lowest of the unique units here.
            HP = 520.0;
            // 21 / 7 = 3.0.
            Speed = 21.0f / 7.0f;
            Sight = 12.0f * 24.0f;
            DEF = 0.1;
            BDEF = 0;
            SDEF = 0;

            Costs[(int)thrts3.Resource.Kind.Wood] = 0;
            Costs[(int)thrts3.Resource.Kind.Stone] = 0;
            Costs[(int)thrts3.Resource.Kind.Point] = ConstParam.UniqueCost;
            Costs[(int)thrts3.Resource.Kind.Item] = 0;
            // The build time is Define.FPS * 30, the same as every unique unit here.
            MakingTime = Define.FPS * 30;

            PopulationWeight = 0;
            RankPriority = 7;

            Bullets = new string[] { typeof(BulletShinmyoumaru).FullName };
            Tag = new string[] { "ユニーク" };

            // Runs after all fields are assigned, and PopulationWeight is overwritten only after
            // that.
            Helper.SetParameterToNormalUnit(this);
            Helper.SetUniqueButton(this);

            //----調整用----
            PopulationWeight = 1;
            //--------------
        }
    }
}
