/*
 * Groups the misty-lake grass and soil chips into one surface set by their full type names.
 */
namespace thrts3.Parameter.MapChip {
    public class MistyLake : MapChipGroupParameter {
        public MistyLake() {
            Name = "霧の湖";
            this.MapChips = new string[]{
                typeof(MistyLakeGrass).FullName,
                typeof(MistyLakeSoil).FullName,
            };
        }
    }
}
