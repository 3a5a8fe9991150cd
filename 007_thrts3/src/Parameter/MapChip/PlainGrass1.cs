/*
 * Names the first plain grass surface and points its three textures at the _a files, with _SP used
 * as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class PlainGrass1 : MapChipParameter {
        public PlainGrass1() {
            Name = "草原1(平原)";
            DiffuseTexturePath = "thrts3/Surface/Plain/Plain_a_DI.png";
            NormalTexturePath = "thrts3/Surface/Plain/Plain_a_NO.png";
            MetalnessTexturePath = "thrts3/Surface/Plain/Plain_a_SP.png";
        }
    }
}
