/*
 * Names the first Hell soil surface and points its three textures at the _a files, with _SP used
 * as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class HellSoil1 : MapChipParameter {
        public HellSoil1() {
            Name = "土1(灼熱地獄跡)";
            DiffuseTexturePath = "thrts3/Surface/Hell/Hell_a_DI.png";
            NormalTexturePath = "thrts3/Surface/Hell/Hell_a_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Hell/Hell_a_SP.png";
        }
    }
}
