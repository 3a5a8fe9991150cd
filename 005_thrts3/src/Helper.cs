/*
 * Holds static helpers for team comparison and for placing a field position on the rotated
 * minimap.
 */
using System;
using ace;

namespace thrts3
{
    public class Helper
    {
        #region Common Functions

        public static bool IsSameTeam(Faction faction1, Faction faction2)
        {
            // Compares Team numbers only, so a faction always counts as on its own team.
            return (faction1.Team == faction2.Team);
        }
        #endregion

        #region Internal Functions
        /// <summary>
        /// Field X and Z are divided by the grid counts times 16, centred, scaled to plus or minus
        /// 60, then rotated by the negated camera angle in degrees; e.g. a 100 by 100 grid,
        /// position (1200, 0, 400) and rotation 0 give (30, -30). The result comes through
        /// minimapPosition; the return value is always false.
        /// </summary>
        internal static bool GetMinimapPositionWithFieldPosition(int gridWidthCount, int gridHeightCount, float cameraRotation, ace.Vector3DF fieldPosition, out ace.Vector2DF minimapPosition)
        {
            minimapPosition = new ace.Vector2DF();

            float minimapSize = 60;

            float diffX = fieldPosition.X / (float)(gridWidthCount * 16.0f);
            float diffY = fieldPosition.Z / (float)(gridHeightCount * 16.0f);

            float xx = (diffX - 0.5f) * 2.0f * minimapSize;
            float yy = (diffY - 0.5f) * 2.0f * minimapSize;

            float rad =  -cameraRotation / 180.0f * 3.14f;

            float x2 =
                (float) Math.Cos(rad) * xx +
                (float) Math.Sin(rad) * yy;
    
            float y2 =
                -(float) Math.Sin(rad) * xx +
                (float) Math.Cos(rad) * yy;

            minimapPosition = new ace.Vector2DF(x2, y2);

            return false;
        }

        #endregion
    }
}
