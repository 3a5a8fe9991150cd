/*
 * Groups four plain chips by their full type names. Unlike the other groups shown, it also sets
 * the base, obstacle and forest surface indexes.
 */
namespace thrts3.Parameter.MapChip {
    public class Plain : MapChipGroupParameter {
        public Plain() {
            Name = "平原";
            this.MapChips = new string[]{
                typeof( PlainGrass1 ).FullName,
                typeof( PlainGrass2 ).FullName,
                typeof( PlainSoil ).FullName,
                typeof( PlainRock ).FullName,
            };
            BaseSurfaceIndexes = new int[] { 0 };
            ObstacleSurfaceIndex = 2;
            ForestSurfaceIndex = 1;
        }
    }
}
