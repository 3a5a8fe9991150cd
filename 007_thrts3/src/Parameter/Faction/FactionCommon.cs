/*
 * Builds the roster shared by the factions shown here. The abstract base constructor fills the
 * Units, Buildings and Technologies lists with the full type names of ten common units, eight
 * buildings and two faction level-up technologies. Heroine and Kishinjyou run this constructor
 * first and then replace Name and append their own entries, so the shared entries come first in
 * each of their lists.
 */
namespace thrts3.Parameter.Faction {
    public abstract class FactionCommon : FactionParameter {
        public FactionCommon() {
            Name = "勢力共通設定";
            
            // Entries are type full-name strings, not instances, so moving or renaming a parameter
            // class changes the stored string.
            this.Units.Add( typeof( thrts3.Parameter.Unit.Worker ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Archer ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Lancer ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Cavalry ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Wing ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Grimoire_Cannon ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Mage ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Grimoire_Mortar ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Scout ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Defender ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.HouseEast ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.BreweryEast ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.ChurchEast ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.LaboratoryEast ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.InfantrySquareEast ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.CavalrySquareEast ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.MageSquareEast ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.TowerEast ).FullName );
            // The technologies are added in order, Normal before Hard.
            this.Technologies.Add( typeof( thrts3.Parameter.Technology.LevelupFactionToNormal ).FullName );
            this.Technologies.Add( typeof( thrts3.Parameter.Technology.LevelupFactionToHard ).FullName );
        }
    }
}
