using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.NetworkGraph;
using AlroVex.SI.Resources;
using OsmSharp;
using OsmSharp.Complete;

namespace AlroVex.SI.Mapping.Layout
{
    /// <summary>
    /// A site made from a roundabout found on the map: one leg per road that meets it.
    /// </summary>
    public static class Roundabout
    {
        public static Site CreateRoundabout(Map map, List<CompleteWay> roundaboutWays, Model siteModel, int siteIncrement, Dictionary<double, int> moveLeg)
        {
            var ringNodes = new HashSet<long>(roundaboutWays.SelectMany(w => w.Nodes).Where(n => n?.Id != null).Select(n => n.Id.Value));
            var ringWays = new HashSet<long>(roundaboutWays.Select(w => w.Id));
            var approaches = new List<(Node From, Node To, string Name, bool In, bool Out)>();
            foreach (CompleteWay way in map.Ways.Values.Where(w => !ringWays.Contains(w.Id) && w.Tags != null && w.Tags.ContainsKey("highway")))
            {
                for (int i = 0; i < way.Nodes.Length; i++)
                {
                    if (way.Nodes[i]?.Id == null || !ringNodes.Contains(way.Nodes[i].Id.Value))
                        continue;
                    // The road leaves the ring towards its neighbour off the ring.
                    foreach (int j in new[] { i - 1, i + 1 })
                    {
                        if (j >= 0 && j < way.Nodes.Length && way.Nodes[j]?.Id != null && !ringNodes.Contains(way.Nodes[j].Id.Value))
                        {
                            var (enters, leaves) = SiteFromMap.Directions(way, i, j);
                            approaches.Add((way.Nodes[i], way.Nodes[j], SiteFromMap.NameOf(way), enters, leaves));
                        }
                    }
                }
            }
            List<Node> centreNodes = roundaboutWays.SelectMany(w => w.Nodes).ToList();
            return SiteFromMap.Create(map, centreNodes, approaches, enumSIIntersectionTypes.Roundabout, siteModel, siteIncrement, moveLeg);
        }
    }

    /// <summary>
    /// A site made from the nodes of a junction found on the map: one leg per road that leaves it.
    /// </summary>
    public static class AtGrade
    {
        public static Site CreateAtGrade(Map map, List<NetworkNode> selectedNodes, Model siteModel, int siteIncrement, int? forceSiteType, Dictionary<double, int> moveLeg)
        {
            var region = new HashSet<NetworkNode>(selectedNodes);
            var approaches = new List<(Node From, Node To, string Name, bool In, bool Out)>();
            foreach (NetworkNode node in selectedNodes)
            {
                foreach (NetworkLink link in node.Links.Where(l => l.Way.Tags != null && l.Way.Tags.ContainsKey("highway")))
                {
                    int i = link.Nodes.IndexOf(node);
                    foreach (int j in new[] { i - 1, i + 1 })
                    {
                        if (j >= 0 && j < link.Nodes.Count && !region.Contains(link.Nodes[j]))
                        {
                            var (enters, leaves) = SiteFromMap.Directions(link.Way, i, j);
                            approaches.Add((node.Node, link.Nodes[j].Node, link.Name, enters, leaves));
                        }
                    }
                }
            }

            enumSIIntersectionTypes siteType;
            if (forceSiteType.HasValue)
                siteType = (enumSIIntersectionTypes)forceSiteType.Value;
            else if (selectedNodes.Any(n => SiteFromMap.HasTag(n.Node, "highway", "traffic_signals")))
                siteType = enumSIIntersectionTypes.Signalised;
            else if (selectedNodes.Any(n => SiteFromMap.HasTag(n.Node, "highway", "stop")))
                siteType = selectedNodes.Any(n => SiteFromMap.HasTag(n.Node, "stop", "all")) ? enumSIIntersectionTypes.AllWayStop : enumSIIntersectionTypes.TwoWayStop;
            else
                siteType = enumSIIntersectionTypes.GivewayYield;

            return SiteFromMap.Create(map, selectedNodes.Select(n => n.Node).ToList(), approaches, siteType, siteModel, siteIncrement, moveLeg);
        }
    }

    internal static class SiteFromMap
    {
        /// <summary>
        /// Roads whose headings from the centre differ by less than this (degrees) are one leg.
        /// </summary>
        private const double SameLegAngle = 30;

        internal static string NameOf(CompleteWay way) => way.Tags != null && way.Tags.TryGetValue("name", out string name) ? name : null;

        internal static bool HasTag(Node node, string key, string value) => node.Tags != null && node.Tags.TryGetValue(key, out string v) && v == value;

        /// <summary>
        /// Whether traffic on the way may come into the junction from its node to (In) and leave it
        /// from its node from towards to (Out), by the way's one-way direction.
        /// </summary>
        internal static (bool In, bool Out) Directions(CompleteWay way, int from, int to)
        {
            int direction = way.OnewayDirection();
            bool along = to > from;
            return (direction == 0 || (direction > 0) != along, direction == 0 || (direction > 0) == along);
        }

        /// <summary>
        /// The site at the centre of the nodes with a leg for each road leaving it, each at the
        /// orientation (N = 0, then clockwise in eighths) nearest its heading, or the one moveLeg
        /// holds for that heading; new headings are added to moveLeg. A leg has approach lanes where
        /// its roads bring traffic in, exit lanes where they take it out.
        /// </summary>
        internal static Site Create(Map map, List<Node> centreNodes, List<(Node From, Node To, string Name, bool In, bool Out)> approaches, enumSIIntersectionTypes siteType, Model model, int siteIncrement, Dictionary<double, int> moveLeg)
        {
            List<Node> located = centreNodes.Where(n => n?.Latitude != null && n.Longitude != null).ToList();
            var centre = new Coordinate(located.Average(n => n.Longitude.Value), located.Average(n => n.Latitude.Value), map.DataProjection);

            // One heading per road leaving the junction, near ones merged into one leg.
            var legs = new List<(double Heading, string Name, bool In, bool Out)>();
            foreach (var approach in approaches.Where(a => a.To.Latitude != null && a.To.Longitude != null))
            {
                double heading = Math.Round(Heading(centre, new Coordinate(approach.To.Longitude.Value, approach.To.Latitude.Value, map.DataProjection)), 1);
                int same = legs.FindIndex(l => AngleBetween(l.Heading, heading) < SameLegAngle);
                if (same < 0)
                    legs.Add((heading, approach.Name, approach.In, approach.Out));
                else
                    legs[same] = (legs[same].Heading, string.IsNullOrEmpty(legs[same].Name) ? approach.Name : legs[same].Name, legs[same].In || approach.In, legs[same].Out || approach.Out);
            }
            legs = legs.OrderBy(l => l.Heading).Take(8).ToList();

            var orientations = new Dictionary<double, int>();
            foreach (var leg in legs)
            {
                if (moveLeg != null && moveLeg.TryGetValue(leg.Heading, out int moved) && !orientations.ContainsValue(moved))
                {
                    orientations[leg.Heading] = moved;
                    continue;
                }
                // The nearest orientation still free.
                int orientation = Enumerable.Range(0, 8)
                    .Where(o => !orientations.ContainsValue(o))
                    .OrderBy(o => AngleBetween(o * 45.0, leg.Heading))
                    .First();
                orientations[leg.Heading] = orientation;
                if (moveLeg != null)
                    moveLeg[leg.Heading] = orientation;
            }

            var site = new Site(siteType, model, legs.Select(l => ((enumSILegOrientations)orientations[l.Heading], (int)(l.In && l.Out ? enumEditLegGeometry.EditTwoWayLeg : l.In ? enumEditLegGeometry.EditOneWayApproachLeg : enumEditLegGeometry.EditOneWayExitLeg))).ToList());
            site.Name = string.Join(" / ", legs.Select(l => l.Name).Where(n => !string.IsNullOrEmpty(n)).Distinct());
            site.Intersectionid = (siteIncrement + 1) + " (From Map)";
            site.MapCoordinate = new MapCoordinate { Longitude = centre.X, Latitude = centre.Y, CoordinateInputData = FormattableString.Invariant($"{centre.Y}, {centre.X}") };
            foreach (var leg in legs)
            {
                Leg siteLeg = site.Legs.First(l => (int)l.Orientation == orientations[leg.Heading]);
                // The layout angle points from the centre to the leg as AngleVector takes it (0
                // south, 90 east), as the Intersection dialog lays a leg (its angle turned half way
                // round).
                siteLeg.LayoutAngle = 180.0 - leg.Heading;
                if (!string.IsNullOrEmpty(leg.Name))
                    siteLeg.Name = leg.Name;
            }
            return site;
        }

        /// <summary>
        /// Compass heading in degrees (north 0, east 90) from one point to another.
        /// </summary>
        private static double Heading(Coordinate from, Coordinate to)
        {
            double lat1 = from.Y * Math.PI / 180.0;
            double lat2 = to.Y * Math.PI / 180.0;
            double dLon = (to.X - from.X) * Math.PI / 180.0;
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            return (Math.Atan2(y, x) * 180.0 / Math.PI + 360.0) % 360.0;
        }

        private static double AngleBetween(double a, double b)
        {
            double d = Math.Abs(a - b) % 360.0;
            return d > 180.0 ? 360.0 - d : d;
        }
    }
}
