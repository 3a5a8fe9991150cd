/*
 * Defines a rotatable stone accessory for the Hell map from two STONE models and two SHARP_ROCK
 * models, with a visible size of 32 units on each axis.
 */
namespace thrts3.Parameter.MapAccessory {
    public class StoneHell : MapAccessoryParameter {
        public StoneHell() {
            Name = "石(灼熱地獄跡)";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/STONE/STONE_B01",
                "thrts3/Model/ACC/STONE/STONE_D01",
                "thrts3/Model/ACC/SHARP_ROCK/SHARP_ROCK_A",
                "thrts3/Model/ACC/SHARP_ROCK/SHARP_ROCK_B",
            };
            VisibleSize = new Vector3DF( 32f, 32f, 32f );
            CanBeRotated = true;
        }
    }
}
