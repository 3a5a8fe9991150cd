/*
 * Binds this effect parameter to the green unit-destroyed effect asset.
 */
namespace thrts3.Parameter.Effect {
    public class UNIT_DESTROYED_GREEN : EffectParameter {
        public UNIT_DESTROYED_GREEN() {
            EffectPath = "thrts3/Effect/UNIT_DESTROYED_GREEN.efk";
        }
    }
}
