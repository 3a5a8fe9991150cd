/*
 * Builds the parameters for a slower, tougher ranged battle unit flagged IsLikeBuilding. It costs
 * more stone and more population than the area grimoire, and its bullet is aimed at 建物. Helper
 * methods run last to apply shared settings and buttons.
 */
namespace thrts3.Parameter.Unit
{
  /// <summary>
  ///  砲撃
  /// </summary>
  public class Grimoire_Break : UnitParameter
  {
    public Grimoire_Break()
    {
      Name = "破城魔導書";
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
      // This flag is set only here and not on Grimoire_Area.
      IsLikeBuilding = true;

      //数値設定
      HP = 360f;
      Speed = 2;
      // Sight works out to 28 × 16 = 448, which is wider than its bullet's MaxRange of 416.
      Sight = 28 * 16;
      DEF = 0f;
      BDEF = 0.6f;//貫通
      SDEF = 0.6f;

      //建設コストの設定
      Costs[(int)thrts3.Resource.Kind.Wood] = 0;
      Costs[(int)thrts3.Resource.Kind.Stone] = 15;
      Costs[(int)thrts3.Resource.Kind.Point] = 15;
      Costs[(int)thrts3.Resource.Kind.Item] = 0;
      MakingTime = Define.FPS * 2;
      PopulationWeight = 3;
      RankPriority = 9;
      
      // This references the BulletGrimoire_Break type by its full name.
      Bullets = new[] { typeof(Bullet.BulletGrimoire_Break).FullName };
      Tag = new[] { "魔兵" };
      
      Helper.SetParameterToNormalUnit(this);
      Helper.SetArmyButton(this);
    }
  }
}
