/*
 * Names the bamboo-forest grass surface and points its diffuse, normal and metalness textures at
 * the _a files, with the _SP file serving as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class BambooForestGrass : MapChipParameter {
        public BambooForestGrass() {
            Name = "草原(竹林)";
            DiffuseTexturePath = "thrts3/Surface/BambooForest/BambooForest_a_DI.png";
            NormalTexturePath = "thrts3/Surface/BambooForest/BambooForest_a_NO.png";
            MetalnessTexturePath = "thrts3/Surface/BambooForest/BambooForest_a_SP.png";
        }
    }
}
