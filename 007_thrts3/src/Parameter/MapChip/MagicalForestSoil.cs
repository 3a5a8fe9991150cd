/*
 * Names the magical-forest soil surface and points its diffuse, normal and metalness textures at
 * the _c files, with the _SP file serving as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class MagicalForestSoil : MapChipParameter {
        public MagicalForestSoil() {
            Name = "土(魔法の森)";
            DiffuseTexturePath = "thrts3/Surface/MagicalForest/MagicalForest_c_DI.png";
            NormalTexturePath = "thrts3/Surface/MagicalForest/MagicalForest_c_NO.png";
            MetalnessTexturePath = "thrts3/Surface/MagicalForest/MagicalForest_c_SP.png";
        }
    }
}
