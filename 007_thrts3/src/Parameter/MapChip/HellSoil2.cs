/*
 * Names the second Hell soil surface and points its three textures at the _b files, with _SP used
 * as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class HellSoil2 : MapChipParameter {
        public HellSoil2() {
            Name = "土2(灼熱地獄跡)";
            DiffuseTexturePath = "thrts3/Surface/Hell/Hell_b_DI.png";
            NormalTexturePath = "thrts3/Surface/Hell/Hell_b_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Hell/Hell_b_SP.png";
        }
    }
}
