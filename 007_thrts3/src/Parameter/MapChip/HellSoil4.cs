/*
 * Names the fourth Hell soil surface and points its three textures at the _d files, with _SP used
 * as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class HellSoil4 : MapChipParameter {
        public HellSoil4() {
            Name = "土4(灼熱地獄跡)";
            DiffuseTexturePath = "thrts3/Surface/Hell/Hell_d_DI.png";
            NormalTexturePath = "thrts3/Surface/Hell/Hell_d_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Hell/Hell_d_SP.png";
        }
    }
}
