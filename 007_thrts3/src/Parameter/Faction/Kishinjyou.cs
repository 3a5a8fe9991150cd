/*
 * Defines the Kishinjyou faction on top of the common roster. It sets its name and image key, then
 * appends six units and two buildings. Unlike Heroine, it adds no technologies and does not set
 * Com.
 */
namespace thrts3.Parameter.Faction {
    public class Kishinjyou : FactionCommon {
        public Kishinjyou() {
            Name = "輝針城";
            ImageOnSelection = typeof( Kishinjyou ).FullName;
            this.Units.Add( typeof( thrts3.Parameter.Unit.Kishinjyou.Shinmyoumaru ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Kishinjyou.Seija ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Kishinjyou.Sekibanki ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Kishinjyou.ToolArchery ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Kishinjyou.ToolLance ).FullName );
            this.Units.Add( typeof( thrts3.Parameter.Unit.Kishinjyou.ToolSword ).FullName );
            // This HomeCenter is the one in the Kishinjyou namespace, a different class from
            // Heroine's HomeCenter.
            this.Buildings.Add( typeof( thrts3.Parameter.Building.Kishinjyou.HomeCenter ).FullName );
            this.Buildings.Add( typeof( thrts3.Parameter.Building.Kishinjyou.InversedKishinjyou ).FullName );
        }
    }
}
