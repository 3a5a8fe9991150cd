/*
 * Level step whose indexed TechAction, after the base level-up, disables the chosen selector on
 * the stronghold's TechnologyHardUpgradeWithSelector button.
 */
using System.Linq;

namespace thrts3.Parameter.Technology
{
    public class LevelupFactionToNormal : LevelupFaction
    {
        public LevelupFactionToNormal()
        {
            Name = "Normalへアップグレード";
            Description = "勢力レベルをNormalにアップグレードする";
            TechTime = Define.FPS*50;
            Costs[0] = 400;
            IconPath = "thrts3/Image/Icon/UpgradeFaction2.png";
        }


        public override bool TechAction(object o,int index)
        {
            base.TechAction(o,index);
            if(o is thrts3.Faction){
                thrts3.Faction f = o as thrts3.Faction;
                // Uses the first stronghold found and its first TechnologyHardUpgradeWithSelector
                // button, so index must be a valid position in that button's Selectors.
                var botan = f.BuildingParameters.Where(b => b.Value.IsStronghold).FirstOrDefault().Value.ButtonParameters.Where(b => b is thrts3.Parameter.Button.TechnologyHardUpgradeWithSelector).FirstOrDefault();
                botan.Selectors[index].IsEnabled = false;
            }
            return true;
        }
    }
}
