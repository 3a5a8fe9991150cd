/*
 * Builds the parameters for a ranged battle unit: its display data, its stats, its costs and its
 * bullet. Helper methods then apply shared unit settings and army buttons once every field is set.
 */
namespace thrts3.Parameter.Unit
{
  /// <summary>
  ///  砲撃
  /// </summary>
  public class Grimoire_Area : UnitParameter
  {
    public Grimoire_Area()
    {
      Name = "砲撃魔導書";
      Description = "遠隔ユニット\n";
      ModelPath = "thrts3/Model/UNIT/WORKER_FAIRLY";
      IsMassModel = false;
      ClickedSize = ConstParam.ClickedSize;
      Radius = 7.5f;
      HpBarHeight = 26;
      IsUnique = false;
      MaxExists = int.MaxValue;
      SelectPriority = 2;
      IsFarmer = false;
      IsBattle = true;


      //数値設定
      HP = 180f;
      Speed = 2.5f;
      // Sight works out to 22 × 16 = 352, which is wider than its bullet's MaxRange of 288.
      Sight = 22 * 16;
      DEF = 0f;
      BDEF = 0.6f;
      SDEF = 0.6f;
      //建設コストの設定
      Costs[(int)thrts3.Resource.Kind.Wood]  = 0;
      Costs[(int)thrts3.Resource.Kind.Stone]  = 5;
      Costs[(int)thrts3.Resource.Kind.Point] = 15;
      Costs[(int)thrts3.Resource.Kind.Item] = 0;
      // Define.FPS multiplied by 2, which is two seconds' worth of frames.
      MakingTime = Define.FPS * 2;
      PopulationWeight = 2;
      RankPriority = 7;
      
      // The bullet is referenced by its full type name, which ties this unit to
      // BulletGrimoire_Area.
      Bullets = new[] { typeof(Bullet.BulletGrimoire_Area).FullName };
      Tag = new[] { "魔兵" };
      
      // The helpers run last, so they see every field assigned above.
      Helper.SetParameterToNormalUnit(this);
      Helper.SetArmyButton(this);
    }
  }
}
