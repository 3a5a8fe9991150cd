/*
 * Binds this effect parameter to the white unit-destroyed effect asset.
 */
namespace thrts3.Parameter.Effect {
    public class UNIT_DESTROYED_WHITE : EffectParameter {
        public UNIT_DESTROYED_WHITE() {
            EffectPath = "thrts3/Effect/UNIT_DESTROYED_WHITE.efk";
        }
    }
}
