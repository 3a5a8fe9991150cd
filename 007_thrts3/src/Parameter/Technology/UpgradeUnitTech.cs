/*
 * Unit counterpart of UpgradeBuildingTech: for a Faction it raises the first non-null target's
 * Upgrade by one and applies the UpgradeList entry at that new index.
 */
namespace thrts3.Parameter.Technology
{
    public class UpgradeUnitTech : TechnologyParameter
    {

        public UpgradeUnitTech()
        {
            Name = "ユニットのアップグレード";
            Description = "ユニットをアップグレードする";
            TechTime = Define.FPS * 5;
            TechTargets = new string[] { };
            Costs[0] = 10;
            Helper.SetParameterToNormalTech(this);
        }

        public override bool TechAction(object o)
        {

            if(o is thrts3.Faction){
                thrts3.Faction f = o as thrts3.Faction;
                foreach(var tt in TechTargets){
                    var p = f.UnitParameters[tt];
                    if(p != null){
                        p.Upgrade++;

                        p.UpgradeParamater(f.UnitParameters[p.UpgradeList[p.Upgrade]]);

                        return true;
                    }
                }
            }
            

            // Reached when o is not a Faction or when no target entry is non-null.
            return false;
        }
    }
}
