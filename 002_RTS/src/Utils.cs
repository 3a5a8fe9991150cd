/*
 * Exposes the native timing, distance and hit-test helpers under the public RTS namespace by
 * forwarding each call unchanged to the internal RTS.swig.Utils class. Callers outside the
 * assembly can use them while the wrapper stays internal.
 */
namespace RTS {
    /// <summary>
    /// Holds no state: every member is static and needs no instance, and no argument is checked or
    /// converted before forwarding.
    /// </summary>
    public class Utils {
        public static long GetTime() {
            return swig.Utils.GetTime();
        }

        public static float GetDistance(float x1, float y1, float radius1, float x2, float y2, float radius2){
            return swig.Utils.GetDistance(x1, y1, radius1, x2, y2, radius2);
        }

        public static float GetDistance(float x1, float y1, float x2, float y2) {
            return swig.Utils.GetDistance(x1, y1, x2, y2);
        }

        /// <summary>
        /// The seven-argument overloads pair a circle (x1, y1, radius1) with a box given by x2, y2,
        /// width2 and height2. Because all parameters are floats, swapping the box and radius
        /// arguments still compiles.
        /// </summary>
        public static float GetDistance(float x1, float y1, float radius1, float x2, float y2, float width2, float height2){
            return swig.Utils.GetDistance(x1, y1, radius1, x2, y2, width2, height2);
        }

        public static bool IsHit(float x1, float y1, float radius1, float x2, float y2, float radius2){
            return swig.Utils.IsHit(x1, y1, radius1, x2, y2, radius2);
        }

        public static bool IsHit(float x1, float y1, float x2, float y2){
            return swig.Utils.IsHit(x1, y1, x2, y2);
        }

        public static bool IsHit(float x1, float y1, float radius1, float x2, float y2, float width2, float height2){
            return swig.Utils.IsHit(x1, y1, radius1, x2, y2, width2, height2);
        }
    }
}
