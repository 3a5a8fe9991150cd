/*
 * Defines the broken Kishinjyou map accessory with one model and a visible size of 160 units on
 * each axis.
 */
namespace thrts3.Parameter.MapAccessory {
    public class BrokenKishin : MapAccessoryParameter {
        public BrokenKishin() {
            Name = "破壊された輝針城";
            ModelPaths = new string[]{
                "thrts3/Model/ACC/BROKEN_KISHIN/BROKEN_KISHIN"     
            };
            VisibleSize = new Vector3DF( 160f, 160f, 160f );
        }
    }
}
