/*
 * Binds this effect parameter to the small white hit effect asset.
 */
namespace thrts3.Parameter.Effect {
    public class HIT_SMALL_WHITE : EffectParameter {
        public HIT_SMALL_WHITE() {
            EffectPath = "thrts3/Effect/HIT_SMALL_WHITE.efk";
        }
    }
}
