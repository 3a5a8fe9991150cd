/*
 * Raises a faction's level through Faction.LevelupAge. The one-argument TechAction returns what
 * LevelupAge reports. The indexed overload runs it, logs the index, records it in SelectedNum and
 * reports true.
 */
using System;

namespace thrts3.Parameter.Technology
{
    public class LevelupFaction : TechnologyParameter
    {
        public LevelupFaction() : base()
        {
            Name = "勢力レベルへ移行";
            Description = "勢力レベルをアップグレードする";
            TechTime = Define.FPS * 5;
            Costs[0] = 10;
            IsUpgradingFactionLevel = true;
            Helper.SetParameterToAgeTech(this);
        }

        public override bool TechAction(object o)
        {
            if(o is thrts3.Faction)
            {
                thrts3.Faction f = o as thrts3.Faction;
                return f.LevelupAge();
            }
            return false;
        }

        public override bool TechAction(object o, int index)
        {
            // The LevelupAge result is discarded, so this overload returns true whether or not the
            // level rose.
            TechAction(o);
            System.Console.WriteLine("Tech {0}", index);
            if(o is thrts3.Faction){
                thrts3.Faction f = o as thrts3.Faction;
                f.SelectedNum.Add(index);
            }
            return true;
        }


    }
}
