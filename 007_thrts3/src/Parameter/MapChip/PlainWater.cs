/*
 * Names the plain water surface and points its three textures at the _d files, with _SP used as
 * metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class PlainWater : MapChipParameter {
        public PlainWater() {
            Name = "水(平原)";
            DiffuseTexturePath = "thrts3/Surface/Plain/Plain_d_DI.png";
            NormalTexturePath = "thrts3/Surface/Plain/Plain_d_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Plain/Plain_d_SP.png";
        }
    }
}
