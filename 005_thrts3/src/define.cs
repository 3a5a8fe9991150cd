/*
 * Shared constants: world units per grid cell, bit masks for teams and object kinds, minimap
 * placement and the frame rate.
 */
namespace thrts3
{
    public class Define
    {
        /// <summary>
        /// World units per grid cell; positions are divided by it to get a cell, e.g. X 40 gives
        /// column 2.
        /// </summary>
        public const float GridSize = 16.0f;
        internal const int MinimapSize = 120;
        public const float ProgressComplete = 10000000.0f;
        public const float GetResourceRangeOffset = 5.0f;

        internal const uint TeamMaskNone = 0;
        /// <summary>
        /// Team bits 0 to 7 cover eight teams, TeamMaskAll sets all of them, and the object-kind
        /// masks start at bit 10 so both can share one word.
        /// </summary>
        internal const uint TeamMask1 = 1 << 0;
        internal const uint TeamMask2 = 1 << 1;
        internal const uint TeamMask3 = 1 << 2;
        internal const uint TeamMask4 = 1 << 3;
        internal const uint TeamMask5 = 1 << 4;
        internal const uint TeamMask6 = 1 << 5;
        internal const uint TeamMask7 = 1 << 6;
        internal const uint TeamMask8 = 1 << 7;
        internal const uint TeamMaskAll = 0xFF;
        internal const uint UnitMask = 1 << 10;
        internal const uint BuildingMask = 1 << 11;
        internal const uint SiteMask = 1 << 12;
        internal const uint ResourceMask = 1 << 13;
        internal const uint ObstacleSelectMask = 1 << 14;
        internal const uint ObstacleNonSelectMask = 1 << 15;

        internal static ace.Vector2DF MinimapPosition = new ace.Vector2DF(110, 612);

        public static int FPS = 20;
    }
}
