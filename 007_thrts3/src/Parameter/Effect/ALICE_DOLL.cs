/*
 * Binds this effect parameter to its single effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class ALICE_DOLL : EffectParameter {
        public ALICE_DOLL() {
            EffectPath = "thrts3/Effect/ALICE_DOLL.efk";
        }
    }
}
