/*
 * Binds this effect parameter to the mortar hit effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class HIT_GRIMOIRE_MORTAR : EffectParameter {
        public HIT_GRIMOIRE_MORTAR() {
            EffectPath = "thrts3/Effect/HIT_GRIMOIRE_MORTAR.efk";
        }
    }
}
