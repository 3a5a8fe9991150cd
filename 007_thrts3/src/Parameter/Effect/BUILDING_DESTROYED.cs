/*
 * Binds this effect parameter to the building-destroyed effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class BUILDING_DESTROYED : EffectParameter {
        public BUILDING_DESTROYED() {
            EffectPath = "thrts3/Effect/BUILDING_DESTROYED.efk";
        }
    }
}
