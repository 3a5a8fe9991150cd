/*
 * Defines a rotatable plant accessory for the misty lake with four grass models, numbers 03 and 05
 * from both GRASS_Aa and GRASS_Ab, and a visible size of 32 units on each axis.
 */
namespace thrts3.Parameter.MapAccessory {
    public class PlantMistyLake : MapAccessoryParameter {
        public PlantMistyLake() {
            Name = "植物(霧の湖)";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa03",
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa05",
                "thrts3/Model/ACC/GRASS_Ab/GRASS_Ab03",
                "thrts3/Model/ACC/GRASS_Ab/GRASS_Ab05",
            };
            VisibleSize = new Vector3DF( 32f, 32f, 32f );
            CanBeRotated = true;
        }
    }
}
