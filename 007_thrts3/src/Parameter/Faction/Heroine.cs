/*
 * Defines the heroine faction on top of the common roster. It sets the display name and the
 * selection image key, then appends four heroine units, two buildings and four technologies. It
 * also names the computer-player type by its full type name.
 */
namespace thrts3.Parameter.Faction {
    public class Heroine : FactionCommon {
        public Heroine() {
            Name = "主人公";
            // The image key is this class's own full type name.
            ImageOnSelection = typeof( Heroine ).FullName;
            this.Units.Add( typeof( thrts3.Parameter.Unit.Heroine.Reimu ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Heroine.Marisa ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Heroine.Alice ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Heroine.ShanghaiDoll ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.Heroine.HomeCenter ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.Heroine.AlicesHouse ).FullName );
            this.Technologies.Add( typeof( thrts3.Parameter.Technology.PowerTest ).FullName );
            this.Technologies.Add( typeof( thrts3.Parameter.Technology.PowerTest2 ).FullName );
            this.Technologies.Add( typeof( thrts3.Parameter.Technology.RequireTest ).FullName );
            this.Technologies.Add( typeof( thrts3.Parameter.Technology.RequireTest2 ).FullName );
            // Com stores a type name string, not a computer-player instance.
            this.Com = typeof( thrts3.VS.HeroineCom ).FullName;
        }
    }
}
