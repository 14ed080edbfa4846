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

        /// <summary>
        /// 1 for a road driven only along its nodes, -1 only against them, 0 both ways: its oneway
        /// tag, else one-way for a roundabout or a motorway.
        /// </summary>
        public static int OnewayDirection(this CompleteWay way)
        {
            if (way.Tags == null)
                return 0;
            if (way.Tags.TryGetValue("oneway", out string oneway))
            {
                if (oneway == "yes" || oneway == "true" || oneway == "1")
                    return 1;
                if (oneway == "-1" || oneway == "reverse")
                    return -1;
                if (oneway == "no")
                    return 0;
            }
            return way.IsRoundabout() || (way.Tags.TryGetValue("highway", out string highway) && highway == "motorway") ? 1 : 0;
        }
    }
}
