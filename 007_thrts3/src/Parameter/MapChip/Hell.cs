/*
 * Groups the five Hell soil chips, in order 1 to 5, into one surface set by their full type names.
 */
namespace thrts3.Parameter.MapChip {
    public class Hell : MapChipGroupParameter {
        public Hell() {
            Name = "灼熱地獄跡";
            this.MapChips = new string[]{
                typeof(HellSoil1).FullName,
                typeof(HellSoil2).FullName,
                typeof(HellSoil3).FullName,
                typeof(HellSoil4).FullName,
                typeof(HellSoil5).FullName,
            };
        }
    }
}
