/*
 * Declares the Meiling unit: a unique melee battle unit limited to one, paid in Point at
 * ConstParam.UniqueCost, that fires BulletMeirin. PopulationWeight is assigned 1 before the Helper
 * calls and 0 after them.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;

namespace thrts3.Parameter.Unit.Koumakan
{
    public class Meiling : UnitParameter
    {
        public Meiling()
        {
            Name = "美鈴";
            Description = "近接ユニット\n";
            ModelPath = "thrts3/Model/UNIT/MEILING";
            IsMassModel = false;
            ClickedSize = ConstParam.ClickedSize;

            Radius = 7.5f;
            HpBarHeight = 30.0f;

            IconPath = "thrts3/Image/Icon/MEILING.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/MEILING.png";
            ParameterFilePath = "thrts3/Parameter/MEILING.dat";

            EffectOnDestroyed = typeof(UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(UNIQUE_DESTROYED).FullName;

            IsUnique = true;
            MaxExists = 1;
            SelectPriority = 0;

            IsFarmer = false;
            IsBattle = true;
            // 800 HP, the most of any unit here.
            HP = 800.0;
            Speed = 3.4f;
            Sight = 12.0f * 24.0f;
            // Only BDEF is nonzero here, whereas the other unique units set DEF to 0.1.
            DEF = 0.0f;
            BDEF = 0.1;
            SDEF = 0;

            Costs[(int)thrts3.Resource.Kind.Wood] = 0;
            Costs[(int)thrts3.Resource.Kind.Stone] = 0;
            Costs[(int)thrts3.Resource.Kind.Point] = ConstParam.UniqueCost;
            Costs[(int)thrts3.Resource.Kind.Item] = 0;
            MakingTime = Define.FPS * 30;

            PopulationWeight = 1;
            RankPriority = 7;

            // Named by full type name, so the string follows the BulletMeirin class's namespace
            // and name.
            Bullets = new string[] { typeof(BulletMeirin).FullName };
            Tag = new string[] { "ユニーク" };

            // Runs while PopulationWeight is still assigned 1, and the 0 comes only after this.
            Helper.SetParameterToNormalUnit(this);
            Helper.SetUniqueButton(this);

            //----調整用----
            PopulationWeight = 0;
            //--------------
        }
    }
}
