/*
 * Binds this effect parameter to the cavalry magic-circle effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class BUILDING_MAGIC_CIRCLE_CAVALRY : EffectParameter {
        public BUILDING_MAGIC_CIRCLE_CAVALRY() {
            EffectPath = "thrts3/Effect/BUILDING_MAGIC_CIRCLE_CAVALRY.efk";
        }
    }
}
