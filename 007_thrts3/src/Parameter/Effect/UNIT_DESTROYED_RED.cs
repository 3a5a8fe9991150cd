/*
 * Binds this effect parameter to the red unit-destroyed effect asset.
 */
namespace thrts3.Parameter.Effect {
    public class UNIT_DESTROYED_RED : EffectParameter {
        public UNIT_DESTROYED_RED() {
            EffectPath = "thrts3/Effect/UNIT_DESTROYED_RED.efk";
        }
    }
}
