/*
 * Binds this effect parameter to the mage magic-circle effect asset path.
 */
namespace thrts3.Parameter.Effect {
    public class BUILDING_MAGIC_CIRCLE_MAGE : EffectParameter {
        public BUILDING_MAGIC_CIRCLE_MAGE() {
            EffectPath = "thrts3/Effect/BUILDING_MAGIC_CIRCLE_MAGE.efk";
        }
    }
}
