/*
 * Names the Youkai Mountain soil surface and points its diffuse, normal and metalness textures at
 * the _b files, with _SP serving as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class YoukaiMountainSoil : MapChipParameter {
        public YoukaiMountainSoil() {
            Name = "土(妖怪の山)";
            DiffuseTexturePath = "thrts3/Surface/YoukaiMountain/YoukaiMountain_b_DI.png";
            NormalTexturePath = "thrts3/Surface/YoukaiMountain/YoukaiMountain_b_NO.png";
            MetalnessTexturePath = "thrts3/Surface/YoukaiMountain/YoukaiMountain_b_SP.png";
        }
    }
}
