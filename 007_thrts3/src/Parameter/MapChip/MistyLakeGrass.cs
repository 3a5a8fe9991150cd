/*
 * Names the misty-lake grass surface and points its diffuse, normal and metalness textures at the
 * _a files, with _SP as metalness.
 */
namespace thrts3.Parameter.MapChip {
    public class MistyLakeGrass : MapChipParameter {
        public MistyLakeGrass() {
            Name = "草原(霧の湖)";
            DiffuseTexturePath = "thrts3/Surface/MistyLake/MistyLake_a_DI.png";
            NormalTexturePath = "thrts3/Surface/MistyLake/MistyLake_a_NO.png";
            MetalnessTexturePath = "thrts3/Surface/MistyLake/MistyLake_a_SP.png";
        }
    }
}
