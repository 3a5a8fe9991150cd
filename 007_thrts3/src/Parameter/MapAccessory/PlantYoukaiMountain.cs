/*
 * Defines a rotatable plant accessory for Youkai Mountain with four grass models, numbers 06 and
 * 07 from GRASS_Aa and GRASS_Ab, and a visible size of 32 units on each axis. GRASS_Aa06 is also
 * used by PlantMagicalForest.
 */
namespace thrts3.Parameter.MapAccessory {
    public class PlantYoukaiMountain : MapAccessoryParameter {
        public PlantYoukaiMountain() {
            Name = "植物(妖怪の山)";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa06",
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa07",
                "thrts3/Model/ACC/GRASS_Ab/GRASS_Ab06",
                "thrts3/Model/ACC/GRASS_Ab/GRASS_Ab07",     
            };
            VisibleSize = new Vector3DF( 32f, 32f, 32f );
            CanBeRotated = true;
        }
    }
}
