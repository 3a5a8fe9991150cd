/*
 * Names the bamboo-forest soil surface and points its diffuse, normal and metalness textures at
 * the _b files, with the _SP file serving as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class BambooForestSoil : MapChipParameter {
        public BambooForestSoil() {
            Name = "土(竹林)";
            DiffuseTexturePath = "thrts3/Surface/BambooForest/BambooForest_b_DI.png";
            NormalTexturePath = "thrts3/Surface/BambooForest/BambooForest_b_NO.png";
            MetalnessTexturePath = "thrts3/Surface/BambooForest/BambooForest_b_SP.png";
        }
    }
}
