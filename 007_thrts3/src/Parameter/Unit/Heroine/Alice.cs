using thrts3.Parameter.Bullet;
using thrts3.Parameter.Spell;
using thrts3.Parameter.Button.Heroine;

namespace thrts3.Parameter.Unit.Heroine
{
    /// <summary>
    /// アリス
    /// </summary>
	public class Alice:UnitParameter
	{
		/// <summary>
		/// Unique heroine who carries the DollsWar spell; only one may exist at a time.
		/// </summary>
		public Alice()
		{
            //基本的な性質
            Name = "アリス";
            Description = "遠隔ユニット\n" +
                "自軍人形ユニットを強化するスペルカードを持つ\n";
            ModelPath = "thrts3/Model/UNIT/ALICE";
            IsMassModel = false;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 30.0f;
            IconPath = "thrts3/Image/Icon/ALICE.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/ALICE.png";
            ParameterFilePath = "thrts3/Parameter/ALICE.dat";
            EffectOnDestroyed = typeof(thrts3.Parameter.Effect.UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(thrts3.Parameter.SE.UNIQUE_DESTROYED).FullName;
            IsUnique = true;
            // IsUnique together with MaxExists 1 caps this unit at a single instance.
            MaxExists = 1;
            SelectPriority = 0;
            IsFarmer = false;
            IsBattle = true;

            //パラメータ
            HP = 580;
            Speed = 3;
            Sight = 288;
            DEF = 0.10;
            BDEF = 0;
            SDEF = 0;

            //コスト
            Costs[0] = 0;
            Costs[1] = 0;
            // She is paid entirely in resource 2, at the shared unique price.
            Costs[2] = ConstParam.UniqueCost;
            Costs[3] = 0;
            MakingTime = Define.FPS * 30;
            PopulationWeight = 0;
            RankPriority = 7;

            //攻撃
            Bullets = new string[] { typeof(BulletAlice).FullName };
            
            //タグ
            Tag = new string[]{
                "ユニーク"
            };
            
            //スペル
            Spells = new string[]{
            	typeof(DollsWar).FullName,
            };
            
            //ボタン
            ButtonParameters.Add(new Spell3());
			Helper.SetParameterToNormalUnit(this);
            Helper.SetUniqueButton(this);
			// Set again after the helpers so this value stands whatever they assigned; the 0 above
			// does not take effect.
			PopulationWeight = 1;
		}
	}
}
