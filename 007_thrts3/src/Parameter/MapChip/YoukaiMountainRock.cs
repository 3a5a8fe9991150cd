/*
 * Names the Youkai Mountain rock surface and points its diffuse, normal and metalness textures at
 * the _c files, with _SP serving as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class YoukaiMountainRock : MapChipParameter {
        public YoukaiMountainRock() {
            Name = "岩(妖怪の山)";
            DiffuseTexturePath = "thrts3/Surface/YoukaiMountain/YoukaiMountain_c_DI.png";
            NormalTexturePath = "thrts3/Surface/YoukaiMountain/YoukaiMountain_c_NO.png";
            MetalnessTexturePath = "thrts3/Surface/YoukaiMountain/YoukaiMountain_c_SP.png";
        }
    }
}
