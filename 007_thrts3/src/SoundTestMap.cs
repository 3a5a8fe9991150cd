/*
 * Map generator for the sound test. It yields the map size first, then a terrain-editing action
 * that does nothing, so the terrain is left as generated.
 */
using System;
using System.Collections.Generic;
using thrts3.Parameter.Resource;

namespace thrts3
{
    public class SoundTestMap : MapParameter
    {
        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated. Callers get the Vector2DI
        /// size first and the Action&lt;MapTerrainEditor&gt; second.
        /// </summary>
        public IEnumerable<object> Generate_(World world, MapSize mapsize, int seed)
        {
            // For a MapSize other than the three checked below, the size stays the
            // default-constructed Vector2DI.
            Vector2DI size = new Vector2DI();
            if (mapsize == MapSize.Standard)
                size = new Vector2DI(192, 192);
            if (mapsize == MapSize.Large)
                size = new Vector2DI(256, 256);
            if (mapsize == MapSize.Huge)
                size = new Vector2DI(512, 512);

            yield return size;

            // The lambda is empty, so no terrain changes are made.
            yield return new Action<MapTerrainEditor>((e) =>
            {
            });

        }
    }
}
