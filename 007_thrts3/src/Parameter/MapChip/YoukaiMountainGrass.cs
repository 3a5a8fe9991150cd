/*
 * Names the Youkai Mountain grass surface and points its diffuse, normal and metalness textures at
 * the _a files, with _SP serving as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class YoukaiMountainGrass : MapChipParameter {
        public YoukaiMountainGrass() {
            Name = "草原(妖怪の山)";
            DiffuseTexturePath = "thrts3/Surface/YoukaiMountain/YoukaiMountain_a_DI.png";
            NormalTexturePath = "thrts3/Surface/YoukaiMountain/YoukaiMountain_a_NO.png";
            MetalnessTexturePath = "thrts3/Surface/YoukaiMountain/YoukaiMountain_a_SP.png";
        }
    }
}
