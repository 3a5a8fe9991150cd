/*
 * Names the fifth Hell soil surface and points its three textures at the _e files, with _SP used
 * as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class HellSoil5 : MapChipParameter {
        public HellSoil5() {
            Name = "土5(灼熱地獄跡)";
            DiffuseTexturePath = "thrts3/Surface/Hell/Hell_e_DI.png";
            NormalTexturePath = "thrts3/Surface/Hell/Hell_e_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Hell/Hell_e_SP.png";
        }
    }
}
