/*
 * Binds this effect parameter to its own effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class REIMU_NIZYUU : EffectParameter {
        public REIMU_NIZYUU() {
            EffectPath = "thrts3/Effect/REIMU_NIZYUU.efk";
        }
    }
}
