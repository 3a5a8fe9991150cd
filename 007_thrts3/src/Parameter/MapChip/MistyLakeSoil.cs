/*
 * Names the misty-lake soil surface and points its diffuse, normal and metalness textures at the
 * _b files, with _SP as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class MistyLakeSoil : MapChipParameter {
        public MistyLakeSoil() {
            Name = "土(霧の湖)";
            DiffuseTexturePath = "thrts3/Surface/MistyLake/MistyLake_b_DI.png";
            NormalTexturePath = "thrts3/Surface/MistyLake/MistyLake_b_NO.png";
            MetalnessTexturePath = "thrts3/Surface/MistyLake/MistyLake_b_SP.png";
        }
    }
}
