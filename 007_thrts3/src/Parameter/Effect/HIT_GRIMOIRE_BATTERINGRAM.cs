/*
 * Binds this effect parameter to the battering-ram hit effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class HIT_GRIMOIRE_BATTERINGRAM : EffectParameter {
        public HIT_GRIMOIRE_BATTERINGRAM() {
            EffectPath = "thrts3/Effect/HIT_GRIMOIRE_BATTERINGRAM.efk";
        }
    }
}
