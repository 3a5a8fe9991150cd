/*
 * Names the third Hell soil surface and points its three textures at the _c files, with _SP used
 * as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class HellSoil3 : MapChipParameter {
        public HellSoil3() {
            Name = "土3(灼熱地獄跡)";
            DiffuseTexturePath = "thrts3/Surface/Hell/Hell_c_DI.png";
            NormalTexturePath = "thrts3/Surface/Hell/Hell_c_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Hell/Hell_c_SP.png";
        }
    }
}
