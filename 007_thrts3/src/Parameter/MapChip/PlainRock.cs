/*
 * Names the plain rock surface and points its three textures at the _e files, with _SP used as
 * metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class PlainRock : MapChipParameter {
        public PlainRock() {
            Name = "岩(平原)";
            DiffuseTexturePath = "thrts3/Surface/Plain/Plain_e_DI.png";
            NormalTexturePath = "thrts3/Surface/Plain/Plain_e_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Plain/Plain_e_SP.png";
        }
    }
}
