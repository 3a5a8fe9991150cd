/*
 * Groups the Youkai Mountain grass, soil and rock chips into one surface set by their full type
 * names.
 */
namespace thrts3.Parameter.MapChip {
    public class YoukaiMountain : MapChipGroupParameter {
        public YoukaiMountain() {
            Name = "妖怪の山";
            this.MapChips = new string[]{
                typeof(YoukaiMountainGrass).FullName,
                typeof(YoukaiMountainSoil).FullName,
                typeof(YoukaiMountainRock).FullName,
            };
        }
    }
}
