/*
 * Binds this effect parameter to the infantry magic-circle effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class BUILDING_MAGIC_CIRCLE_INFANTRY : EffectParameter {
        public BUILDING_MAGIC_CIRCLE_INFANTRY() {
            EffectPath = "thrts3/Effect/BUILDING_MAGIC_CIRCLE_INFANTRY.efk";
        }
    }
}
