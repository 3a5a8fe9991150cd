/*
 * Names the second plain grass surface and points its three textures at the _b files, with _SP
 * used as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class PlainGrass2 : MapChipParameter {
        public PlainGrass2() {
            Name = "草原2(平原)";
            DiffuseTexturePath = "thrts3/Surface/Plain/Plain_b_DI.png";
            NormalTexturePath = "thrts3/Surface/Plain/Plain_b_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Plain/Plain_b_SP.png";
        }
    }
}
