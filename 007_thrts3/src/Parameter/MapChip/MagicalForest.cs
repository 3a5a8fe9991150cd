/*
 * Groups the magical-forest grass, mixed grass-and-soil, and soil chips into one surface set by
 * their full type names.
 */
namespace thrts3.Parameter.MapChip {
    public class MagicalForest : MapChipGroupParameter {
        public MagicalForest() {
            Name = "魔法の森";
            this.MapChips = new string[]{
                typeof(MagicalForestGrass).FullName,
                typeof(MagicalForestGrassAndSoil).FullName,
                typeof(MagicalForestSoil).FullName,
            };
        }
    }
}
