/*
 * Defines a rotatable plant accessory for the magical forest drawing on eighteen model paths: six
 * GRASS_Aa and GRASS_Ab grasses, four GRASS_B grasses, four flowers and four mushrooms, with a
 * visible size of 32 units on each axis. Aa02 and Ab02 also appear in PlantBambooForest and
 * PlantPlain, and Aa06 appears in PlantYoukaiMountain, so changing those model files affects those
 * sets too.
 */
namespace thrts3.Parameter.MapAccessory {
    public class PlantMagicalForest : MapAccessoryParameter {
        public PlantMagicalForest() {
            Name = "植物(魔法の森)";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa02",
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa04",
                "thrts3/Model/ACC/GRASS_Aa/GRASS_Aa06",
                "thrts3/Model/ACC/GRASS_Ab/GRASS_Ab01",
                "thrts3/Model/ACC/GRASS_Ab/GRASS_Ab02",
                "thrts3/Model/ACC/GRASS_Ab/GRASS_Ab04",
                "thrts3/Model/ACC/GRASS_B/GRASS_B01",
                "thrts3/Model/ACC/GRASS_B/GRASS_B02",
                "thrts3/Model/ACC/GRASS_B/GRASS_B03",
                "thrts3/Model/ACC/GRASS_B/GRASS_B04",
                "thrts3/Model/ACC/FLOWER/FLOWER_A01",
                "thrts3/Model/ACC/FLOWER/FLOWER_A02",
                "thrts3/Model/ACC/FLOWER/FLOWER_A03",
                "thrts3/Model/ACC/FLOWER/FLOWER_A04",
                "thrts3/Model/ACC/MUSHROOM/MUSHROOM_A01",
                "thrts3/Model/ACC/MUSHROOM/MUSHROOM_A02",
                "thrts3/Model/ACC/MUSHROOM/MUSHROOM_B01",
                "thrts3/Model/ACC/MUSHROOM/MUSHROOM_B02",        
            };
            VisibleSize = new Vector3DF( 32f, 32f, 32f );
            CanBeRotated = true;
        }
    }
}
