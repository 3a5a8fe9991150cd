/*
 * Defines the parameters of the Reimu unique heroine. It is a ranged battle unit with 700 HP that
 * fires BulletReimu and carries the NizyuuKekkai spell on a single Spell1 button. MaxExists limits
 * it to one unit, and its only nonzero cost is ConstParam.UniqueCost in slot 2. Helper calls at
 * the end fill in the default handlers and button data.
 */
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Button.Heroine;
using thrts3.Parameter.Effect;
using thrts3.Parameter.SE;
using thrts3.Parameter.Spell;

namespace thrts3.Parameter.Unit.Heroine
{
    public class Reimu : UnitParameter
    {
        public Reimu()
		{
            Name = "霊夢";
            Description = "遠隔ユニット\n自軍ユニットの防御力を高めるスペルカードを持つ\n";
			ModelPath = "thrts3/Model/UNIT/REIMU";
			IsMassModel = false;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
			HpBarHeight = 30;

			IconPath = "thrts3/Image/Icon/REIMU.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/REIMU.png";

			ParameterFilePath = "thrts3/Parameter/REIMU.dat";

			EffectOnDestroyed = typeof(UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(UNIQUE_DESTROYED).FullName;

			IsUnique = true;
            MaxExists = 1;
			SelectPriority = 0;

			IsFarmer = false;
			IsBattle = true;

            // Defence starts at 0.1 and BDEF and SDEF at 0. NizyuuKekkai moves these values toward
            // 1 when the buff applies.
            HP = 700;
            Speed = 3;
			Sight = 12 * 24;
			DEF = 0.1;
			BDEF = 0;
			SDEF = 0;

			Costs[0] = 0;
			Costs[1] = 0;
			Costs[2] = ConstParam.UniqueCost;
			Costs[3] = 0;
			
			// The build time is Define.FPS * 30, thirty seconds' worth of frames.
			MakingTime = Define.FPS * 30;

			PopulationWeight = 0;
			RankPriority = 7;
			
			Bullets = new[] { typeof(BulletReimu).FullName };

			Tag = new[] { "ユニーク" };

			Spells = new[] { typeof(NizyuuKekkai).FullName };

			// The Helper calls run after every field above is set. PopulationWeight is then set to
			// 1 last, so the earlier value of 0 does not stand.
			ButtonParameters.Add(new Spell1());

			//デフォルトハンドラの初期化
			Helper.SetParameterToNormalUnit(this);
			//マクロボタンデータの取得
			Helper.SetUniqueButton(this);
			//人口コスト
			this.PopulationWeight = 1;
		}
    }
}
