/*
 * Static presets that write into a parameter object passed in: unit and building creation and
 * destruction effects and sounds, the age-technology sound, and command buttons, plus a
 * digit-based scaling helper. Each preset overwrites fields, so the last call to touch a field
 * wins. The button presets append to ButtonParameters, so calling one twice on the same object
 * adds the buttons twice.
 */
namespace thrts3.Parameter {
    internal class Helper {
        #region Unit
        public static void SetParameterToNormalUnit( UnitParameter param ) {
            param.SEOnCreating = typeof( thrts3.Parameter.SE.UNIT_CREATED ).FullName;
            param.EffectOnCreating = typeof( thrts3.Parameter.Effect.UNIT_CREATED ).FullName;
        }
        #endregion
        
        #region 建物
        public static void SetParameterToBuilding4Size( BuildingParameter param ) {
            param.EffectOnCompleteBuilding = typeof( thrts3.Parameter.Effect.BUILDING_CREATED ).FullName;
            param.SEOnCompleteBuilding = typeof( thrts3.Parameter.SE.BUILDING_CREATED ).FullName;
            param.EffectOnDestroyed = typeof( thrts3.Parameter.Effect.BUILDING_DESTROYED ).FullName;
            param.SEOnDestroyed = typeof( thrts3.Parameter.SE.BUILDING_DESTROYED ).FullName;
        }
        /// <summary>
        /// Identical to the 4-size preset except that the destroyed sound is
        /// MAJOR_BUILDING_DESTROYED.
        /// </summary>
        public static void SetParameterToBuilding8Size( BuildingParameter param ) {
            param.EffectOnCompleteBuilding = typeof( thrts3.Parameter.Effect.BUILDING_CREATED ).FullName;
            param.SEOnCompleteBuilding = typeof( thrts3.Parameter.SE.BUILDING_CREATED ).FullName;
            param.EffectOnDestroyed = typeof( thrts3.Parameter.Effect.BUILDING_DESTROYED ).FullName;
            param.SEOnDestroyed = typeof( thrts3.Parameter.SE.MAJOR_BUILDING_DESTROYED ).FullName;
        }
        #endregion

        #region 技術
        public static void SetParameterToNormalTech( TechnologyParameter param ) {
        }
     
        /// <summary>
        /// Only the sound on creating is set, to the faction level-up sound.
        /// </summary>
        public static void SetParameterToAgeTech( TechnologyParameter param ) {
            param.SEOnCreating = typeof( thrts3.Parameter.SE.LEVELUP_FACTION ).FullName;
        }
        #endregion

        #region ボタン
        public static void SetArmyButton( UnitParameter param ) {
            param.ButtonParameters.Add( new thrts3.Parameter.Button.Delete() );
            param.ButtonParameters.Add( new thrts3.Parameter.Button.Stop() );
        }
        public static void SetUniqueButton( UnitParameter param ) {
            param.ButtonParameters.Add( new thrts3.Parameter.Button.Delete() );
            param.ButtonParameters.Add( new thrts3.Parameter.Button.Stop() );
        }
        /// <summary>
        /// The brewery build button is added before Delete and Stop, so it comes first in the list.
        /// </summary>
        public static void SetWorkerButton( UnitParameter param ) {
            param.ButtonParameters.Add( new thrts3.Parameter.Button.BuldingBrewery() );
            param.ButtonParameters.Add( new thrts3.Parameter.Button.Delete() );
            param.ButtonParameters.Add( new thrts3.Parameter.Button.Stop() );
        }
        public static void SetBuildingButton( BuildingParameter param ) {
            param.ButtonParameters.Add( new thrts3.Parameter.Button.Delete() );
        }
        #endregion
        /// <summary>
        /// Finds div, the largest power of ten not above scale, or 1 when scale is under 10, then
        /// multiplies param by scale/div, so the first digit of scale is the units place. Trace for
        /// 133334: div climbs 10, 100 … 1000000, stops, drops back to 100000, giving param ×
        /// 1.33334. Likewise 14 gives × 1.4, 10 gives × 1, and 0 sets param to 0. The arithmetic is
        /// done in double, so the fraction is kept.
        /// </summary>
        public static void Multiply_Parameter( ref double param, int scale ) {
            int div = 10;
            while ( div <= scale ) {
                div *= 10;
            }
            div /= 10;
            param = param * scale / div;
        }

    }
}
