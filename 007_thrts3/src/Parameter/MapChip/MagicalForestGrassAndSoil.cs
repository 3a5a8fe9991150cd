/*
 * Names the mixed grass-and-soil surface of the magical forest and points its diffuse, normal and
 * metalness textures at the _b files, with _SP serving as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class MagicalForestGrassAndSoil : MapChipParameter {
        public MagicalForestGrassAndSoil() {
            Name = "草原+土(魔法の森)";
            DiffuseTexturePath = "thrts3/Surface/MagicalForest/MagicalForest_b_DI.png";
            NormalTexturePath = "thrts3/Surface/MagicalForest/MagicalForest_b_NO.png";
            MetalnessTexturePath = "thrts3/Surface/MagicalForest/MagicalForest_b_SP.png";
        }
    }
}
