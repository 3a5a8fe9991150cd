/*
 * Defines a rotatable plant accessory for the plain. Its three model paths match
 * PlantBambooForest's in the same order, and its visible size is 32 units on each axis.
 */
namespace thrts3.Parameter.MapAccessory {
    public class PlantPlain : MapAccessoryParameter {
        public PlantPlain() {
            Name = "植物(平原)";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa01",
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa02",
                "thrts3/Model/ACC/GRASS_Ab/GRASS_Ab02"
            };
            VisibleSize = new Vector3DF( 32f, 32f, 32f );
            CanBeRotated = true;
        }
    }
}
