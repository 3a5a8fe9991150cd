/*
 * Advances the upgrade stage of a building parameter. TechAction walks TechTargets and, at the
 * first non-null entry, increments Upgrade and applies UpgradeParamater with the entry that
 * UpgradeList names at the new stage, then returns true.
 */
namespace thrts3.Parameter.Technology
{
    public class UpgradeBuildingTech : TechnologyParameter
    {

        public UpgradeBuildingTech()
        {
            Name = "建物のアップグレード";
            Description = "建物をアップグレードする";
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
                    var p = f.BuildingParameters[tt];
                    if(p != null){
                        // Example: Upgrade 0 becomes 1 and UpgradeList[1] is applied, and later
                        // targets are never reached.
                        p.Upgrade++;
                        p.UpgradeParamater(f.BuildingParameters[p.UpgradeList[p.Upgrade]]);
                        return true;
                    }
                }
            }
            
            return false;
        }
    }
}
