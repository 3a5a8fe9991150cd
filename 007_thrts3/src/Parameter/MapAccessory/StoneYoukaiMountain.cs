/*
 * Defines a rotatable stone accessory for Youkai Mountain from the STONE models A01, B01, C01 and
 * D01, which overlap the bamboo-forest and Hell stone sets, with a visible size of 32 units on
 * each axis.
 */
namespace thrts3.Parameter.MapAccessory {
    public class StoneYoukaiMountain : MapAccessoryParameter {
        public StoneYoukaiMountain() {
            Name = "石(妖怪の山)";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/STONE/STONE_A01",
                "thrts3/Model/ACC/STONE/STONE_B01",
                "thrts3/Model/ACC/STONE/STONE_C01",
                "thrts3/Model/ACC/STONE/STONE_D01",
            };
            VisibleSize = new Vector3DF( 32f, 32f, 32f );
            CanBeRotated = true;
        }
    }
}
