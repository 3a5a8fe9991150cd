/*
 * Binds this effect parameter to its affected-side effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class REIMU_NIZYUU_AFFECTED : EffectParameter {
        public REIMU_NIZYUU_AFFECTED() {
            EffectPath = "thrts3/Effect/REIMU_NIZYUU_AFFECTED.efk";
        }
    }
}
