/*
 * Defines a rotatable plant accessory for the bamboo forest with three grass models and a visible
 * size of 32 units on each axis. PlantPlain lists the same three paths.
 */
namespace thrts3.Parameter.MapAccessory {
    public class PlantBambooForest : MapAccessoryParameter {
        public PlantBambooForest() {
            Name = "植物(竹林)";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa01",
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa02",
                "thrts3/Model/ACC/GRASS_Ab/GRASS_Ab02",
            };
            VisibleSize = new Vector3DF( 32f, 32f, 32f );
            CanBeRotated = true;
        }
    }
}
