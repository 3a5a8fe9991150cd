/*
 * Binds this effect parameter to the aqua unit-destroyed effect asset.
 */
namespace thrts3.Parameter.Effect {
    public class UNIT_DESTROYED_AQUA : EffectParameter {
        public UNIT_DESTROYED_AQUA() {
            EffectPath = "thrts3/Effect/UNIT_DESTROYED_AQUA.efk";
        }
    }
}
