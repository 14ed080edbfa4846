// Stand-in for the layout renderer's lookup tables (see SiteLayout): the inscribed circle radii of
// roundabout configurations, held in memory for the session.
using System.Collections.Generic;

namespace AlroVex.SI.Graphics.Layout.Roundabout
{
    /// <summary>
    /// The inscribed circle radius found for each roundabout configuration (the gap to the next
    /// leg, approach, slip, exit and circulating lane numbers, the transition line variant).
    /// </summary>
    public static class LookupTables
    {
        private static readonly Dictionary<(int, int, int, int, int, int, int, bool), double> _inscribedCircles = new();
        private static readonly HashSet<(int, int, int, int, int, int, int, bool)> _settled = new();

        /// <summary>
        /// The radius stored for the configuration, 0 where none is stored yet.
        /// </summary>
        public static double GetInscribedCircle(int legGap, int approachLanes, int slipLanes, int exitLanes, int circulatingLanes, int nextCirculatingLanes, int downstreamCirculatingLanes, bool variant)
        {
            return _inscribedCircles.TryGetValue((legGap, approachLanes, slipLanes, exitLanes, circulatingLanes, nextCirculatingLanes, downstreamCirculatingLanes, variant), out double radius) ? radius : 0.0;
        }

        /// <summary>
        /// True once a search of the configuration has found the radius stored before.
        /// </summary>
        public static bool GetInscribedCircleSettled(int legGap, int approachLanes, int slipLanes, int exitLanes, int circulatingLanes, int nextCirculatingLanes, int downstreamCirculatingLanes, bool variant)
        {
            return _settled.Contains((legGap, approachLanes, slipLanes, exitLanes, circulatingLanes, nextCirculatingLanes, downstreamCirculatingLanes, variant));
        }

        /// <summary>
        /// Stores the radius found for the configuration.
        /// </summary>
        public static void AddInscribedCircle(int legGap, int approachLanes, int slipLanes, int exitLanes, int circulatingLanes, int nextCirculatingLanes, int downstreamCirculatingLanes, bool variant, double radius)
        {
            var key = (legGap, approachLanes, slipLanes, exitLanes, circulatingLanes, nextCirculatingLanes, downstreamCirculatingLanes, variant);
            if (_inscribedCircles.TryGetValue(key, out double stored) && stored == radius)
                _settled.Add(key);
            _inscribedCircles[key] = radius;
        }

        /// <summary>
        /// Keeps the tables: the stand-in holds them in memory for the session.
        /// </summary>
        public static void SaveInscribedCircles()
        {
        }
    }
}
