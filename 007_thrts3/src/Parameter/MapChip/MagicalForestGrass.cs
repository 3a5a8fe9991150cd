/*
 * Names the magical-forest grass surface and points its diffuse, normal and metalness textures at
 * the _a files, with the _SP file serving as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class MagicalForestGrass : MapChipParameter {
        public MagicalForestGrass() {
            Name = "草原(魔法の森)";
            DiffuseTexturePath = "thrts3/Surface/MagicalForest/MagicalForest_a_DI.png";
            NormalTexturePath = "thrts3/Surface/MagicalForest/MagicalForest_a_NO.png";
            MetalnessTexturePath = "thrts3/Surface/MagicalForest/MagicalForest_a_SP.png";
        }
    }
}
