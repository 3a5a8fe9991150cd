using System;

namespace thrts3
{
    public class Utls
    {
        /// <summary>
        /// Distance between the edges of two objects. A unit uses its radius; a non-unit uses its
        /// grid size as a footprint. Null input, or two non-units, gives 0.
        /// </summary>
        public static float GetDistance(thrts3.Object o1, thrts3.Object o2)
        {
            if (o1 == null || o2 == null)
            {
                return 0;
            }

            if (o1 is thrts3.Unit)
            {
                if (o2 is thrts3.Unit)
                {
                    return RTS.Utils.GetDistance
                    (
                        o1.Position.X,
                        o1.Position.Z,
                        o1.RTSObject.GetRadius(),
                        o2.Position.X,
                        o2.Position.Z,
                        o2.RTSObject.GetRadius()
                    );
                }
                else
                {
                    // The unit always comes first in the call, so the order of the arguments does
                    // not matter to the caller.
                    return RTS.Utils.GetDistance
                    (
                        o1.Position.X,
                        o1.Position.Z,
                        o1.RTSObject.GetRadius(),
                        o2.Position.X,
                        o2.Position.Z,
                        o2.RTSObject.GetGridSize(),
                        o2.RTSObject.GetGridSize()
                    );
                }
            }
            else if (o2 is thrts3.Unit)
            {
                return RTS.Utils.GetDistance
                (
                    o2.Position.X,
                    o2.Position.Z,
                    o2.RTSObject.GetRadius(),
                    o1.Position.X,
                    o1.Position.Z,
                    o1.RTSObject.GetGridSize(),
                    o1.RTSObject.GetGridSize()
                );
            }
			else
			{
				return 0;
			}
        }

        /// <summary>
        /// True when range is at least the edge distance. It uses the same cases as GetDistance,
        /// but null or two non-units give false, not 0.
        /// </summary>
        public static bool IsinRange(thrts3.Object o1, thrts3.Object o2, float range)
        {
            if (o1 == null || o2 == null)
            {
                return false;
            }

            if (o1 is thrts3.Unit)
            {
                if (o2 is thrts3.Unit)
                {
                    return range >= RTS.Utils.GetDistance
                    (
                        o1.Position.X,
                        o1.Position.Z,
                        o1.RTSObject.GetRadius(),
                        o2.Position.X,
                        o2.Position.Z,
                        o2.RTSObject.GetRadius()
                    );
                }
                else
                {
                    return range >= RTS.Utils.GetDistance
                    (
                        o1.Position.X,
                        o1.Position.Z,
                        o1.RTSObject.GetRadius(),
                        o2.Position.X,
                        o2.Position.Z,
                        o2.RTSObject.GetGridSize(),
                        o2.RTSObject.GetGridSize()
                    );
                }
            }
            else if (o2 is thrts3.Unit)
            {
                return range >= RTS.Utils.GetDistance
                (
                    o2.Position.X,
                    o2.Position.Z,
                    o2.RTSObject.GetRadius(),
                    o1.Position.X,
                    o1.Position.Z,
                    o1.RTSObject.GetGridSize(),
                    o1.RTSObject.GetGridSize()
                );
            }

            return false;
        }
    }
}
