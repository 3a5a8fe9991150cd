/*
 * Defines a rotatable fallen-tree accessory for the misty lake with two model paths and a visible
 * size of 32 units on each axis.
 */
namespace thrts3.Parameter.MapAccessory {
    public class BrokenTreeMistyLake : MapAccessoryParameter {
        public BrokenTreeMistyLake() {
            Name = "倒木(霧の湖)";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/BROKEN_TREE_WHITE/BROKEN_TREE_A",
                "thrts3/Model/ACC/BROKEN_TREE_WHITE/BROKEN_TREE_B",        
            };
            VisibleSize = new Vector3DF( 32f, 32f, 32f );
            CanBeRotated = true;
        }
    }
}
