/*
 * Level step that needs the technology Named "Normalへアップグレード" first; it replaces the base TechTime
 * and Costs[0] and also sets Costs[2] to 800.
 */
namespace thrts3.Parameter.Technology
{
    public class LevelupFactionToHard : LevelupFaction
    {
        public LevelupFactionToHard()
        {
            Name = "Hardへアップグレード";
            Description = "勢力レベルをHardにアップグレードする";
            TechTime = Define.FPS*60;
            Costs[0] = 800;
            Costs[2] = 800; 
            RequireTechnologies.Add("Normalへアップグレード");
            IconPath = "thrts3/Image/Icon/UpgradeFaction3.png";
        }
    }
}
