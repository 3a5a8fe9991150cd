/*
 * Binds this effect parameter to the blue unit-destroyed effect asset.
 */
namespace thrts3.Parameter.Effect {
    public class UNIT_DESTROYED_BLUE : EffectParameter {
        public UNIT_DESTROYED_BLUE() {
            EffectPath = "thrts3/Effect/UNIT_DESTROYED_BLUE.efk";
        }
    }
}
