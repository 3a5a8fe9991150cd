/*
 * Follows the same flow as BuildingTech but over a faction's unit parameters. TechAction merges
 * tag-matched unit keys into TechTargets. Then, for each target present in UnitParameters, it
 * passes every UpgradeList entry to TechActionParamaterChange, or the unit itself when the list is
 * empty, plus the non-Drop bullets of the first entry. Subclasses such as PowerTest supply the
 * targets and the actual change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3.Parameter.Technology
{
    public class UnitTech : TechnologyParameter
    {

        public UnitTech()
        {
            Name = "ユニットの能力強化";
            Description = "ユニットの能力強化";
            TechTime = Define.FPS * 5;
            TechTargets = new string[] { };
            Costs[0] = 10;
            Helper.SetParameterToNormalTech(this);
        }

        public override bool TechAction(object o)
        {
            if(o is thrts3.Faction){
                thrts3.Faction f = o as thrts3.Faction;
                // Matched keys come first, then the prior TechTargets. Keys already present are
                // skipped, and the result replaces TechTargets for every later call.
                if (TechTargetTags.Length > 0) {
                    List<string> t =new List<string>();
                    foreach (var tag in TechTargetTags) {
                        foreach (var up in f.UnitParameters) {
                            if (up.Value.Tag.Contains(tag) && !TechTargets.Contains(up.Key) && !t.Contains(up.Key)) {
                                t.Add(up.Key);
                            }
                        }
                    }
                    t.AddRange(TechTargets);
                    TechTargets = t.ToArray();
                }
                
                foreach(var tt in TechTargets){
                    if (f.UnitParameters.ContainsKey(tt)) {
                        var p = f.UnitParameters[tt];
                        // Example: a unit with UpgradeList [A, B] changes A and then B, with
                        // bullet changes applied through A only; with an empty list the unit entry
                        // itself is changed once.
                        for (int i = -1; i < p.UpgradeList.Length; i++ ) {
                            UnitParameter p2 = null;
                            if (i == -1 ) i = 0;
                            if (p.UpgradeList.Length == 0) {
                                p2 = p;
                            } else {
                                p2 = f.UnitParameters[p.UpgradeList[i]];
                            }
                            
                            if (p2 != null) {
                                TechActionParamaterChange(p2);

                                if (i == 0) {
                                    foreach (var b in p2.Bullets) {
                                        if (f.BulletParameters[b].AttackType != BulletAttackType.Drop) {
                                            TechActionParamaterChange(f.BulletParameters[b]);
                                        }
                                    }
                                }
                            }
                        }
                        
                    }
                }
                return true;
            }
            
            // Returns false without touching anything when o is not a Faction.
            return false;
        }
    }
}
