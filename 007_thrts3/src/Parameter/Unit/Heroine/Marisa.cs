/*
 * Declares the Marisa unit: a single unique battle unit with its asset paths, stats, costs and
 * build time, one bullet and one spell named by full type name, and a spell button. The fields are
 * set first, then the Helper calls run, and PopulationWeight is overwritten to 1 last.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Button.Heroine;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Spell;

namespace thrts3.Parameter.Unit.Heroine
{
    public class Marisa : UnitParameter
    {
        public Marisa()
        {
            Name = "魔理沙";
            Description = "遠隔ユニット\n建築物に強い攻撃スペルカードを持つ\n";
            ModelPath = "thrts3/Model/UNIT/MARISA";
            IsMassModel = false;
            ClickedSize = ConstParam.ClickedSize;

            Radius = 7.5f;
            HpBarHeight = 30.0f;

            IconPath = "thrts3/Image/Icon/MARISA.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/MARISA.png";
            ParameterFilePath = "thrts3/Parameter/MARISA.dat";

            EffectOnDestroyed = typeof(UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(UNIQUE_DESTROYED).FullName;

            IsUnique = true;
            MaxExists = 1;
            SelectPriority = 0;

            IsFarmer = false;
            IsBattle = true;
            HP = 540.0;
            Speed = 3.2f;
            Sight = 12.0f * 24.0f;
            DEF = 0.1;
            BDEF = 0;
            SDEF = 0;

            Costs[(int)thrts3.Resource.Kind.Wood] = 0;
            Costs[(int)thrts3.Resource.Kind.Stone] = 0;
            // Costs is indexed by the Resource.Kind value cast to int. Only Point is charged, at
            // ConstParam.UniqueCost.
            Costs[(int)thrts3.Resource.Kind.Point] = ConstParam.UniqueCost;
            Costs[(int)thrts3.Resource.Kind.Item] = 0;
            MakingTime = Define.FPS * 30;

            PopulationWeight = 0;
            RankPriority = 7;

            Bullets = new string[] { typeof(BulletMarisa).FullName };
            Tag = new string[] { "ユニーク" };

            // This names MasterSpark by its full type name, the same way Bullets names
            // BulletMarisa.
            Spells = new string[] { typeof(Spell.MasterSpark).FullName };
            ButtonParameters.Add(new thrts3.Parameter.Button.Heroine.Spell2());

            // Runs after all the fields above are assigned, so any values it reads are the ones
            // set here.
            Helper.SetParameterToNormalUnit(this);
            Helper.SetUniqueButton(this);

            //----調整用----
            PopulationWeight = 1;
            //--------------
        }
    }
}
