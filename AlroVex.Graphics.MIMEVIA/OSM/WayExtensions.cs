using OsmSharp.Complete;

namespace AlroVex.SI.Mapping
{
    /// <summary>
    /// How a road way of OpenStreetMap is tagged.
    /// </summary>
    public static class WayExtensions
    {
        /// <summary>
        /// A way tagged junction=roundabout (or circular).
        /// </summary>
        public static bool IsRoundabout(this CompleteWay way)
        {
            return way.Tags != null && way.Tags.TryGetValue("junction", out string junction) && (junction == "roundabout" || junction == "circular");
        }

        /// <summary>
        /// A slip road or ramp: highway=motorway_link, trunk_link, primary_link and the like.
        /// </summary>
        public static bool IsLink(this CompleteWay way)
        {
            return way.Tags != null && way.Tags.TryGetValue("highway", out string highway) && highway.EndsWith("_link");
        }
    }
}
