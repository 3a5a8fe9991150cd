/*
 * Defines a rotatable stone accessory for the bamboo forest from the STONE_A01 and STONE_C01
 * models, with a visible size of 32 units on each axis.
 */
namespace thrts3.Parameter.MapAccessory {
    public class StoneBambooForest : MapAccessoryParameter {
        public StoneBambooForest() {
            Name = "石(竹林)";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/STONE/STONE_A01",
                "thrts3/Model/ACC/STONE/STONE_C01",      
            };
            VisibleSize = new Vector3DF( 32f, 32f, 32f );
            CanBeRotated = true;
        }
    }
}
