/*
 * Binds this effect parameter to its own effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class ALICE_DOLL_AFFECTED : EffectParameter {
        public ALICE_DOLL_AFFECTED() {
            EffectPath = "thrts3/Effect/ALICE_DOLL_AFFECTED.efk";
        }
    }
}
