/*
 * Binds this effect to its asset and halves its scale to 0.5.
 */
namespace thrts3.Parameter.Effect {
    public class MARISA_MASTER : EffectParameter {
        public MARISA_MASTER() {
            EffectPath = "thrts3/Effect/MARISA_MASTER.efk";
            Scale = 0.5f;
        }
    }
}
