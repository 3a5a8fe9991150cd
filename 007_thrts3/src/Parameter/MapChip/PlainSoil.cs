/*
 * Names the plain soil surface and points its three textures at the _c files, with _SP used as
 * metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class PlainSoil : MapChipParameter {
        public PlainSoil() {
            Name = "土(平原)";
            DiffuseTexturePath = "thrts3/Surface/Plain/Plain_c_DI.png";
            NormalTexturePath = "thrts3/Surface/Plain/Plain_c_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Plain/Plain_c_SP.png";
        }
    }
}
