/*
 * Groups the bamboo-forest grass and soil chips into one surface set, listed by their full type
 * names.
 */
namespace thrts3.Parameter.MapChip {
    public class BambooForest : MapChipGroupParameter {
        public BambooForest() {
            Name = "竹林";
            this.MapChips = new string[]{
                typeof(BambooForestGrass).FullName,
                typeof(BambooForestSoil).FullName,
            };
        }
    }
}
