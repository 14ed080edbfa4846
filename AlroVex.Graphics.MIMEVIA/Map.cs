using System.Collections.Generic;
using AlroVex.SI.Mapping.Geo;
using OsmSharp;
using OsmSharp.Complete;

namespace AlroVex.SI.Mapping
{
    /// <summary>
    /// A loaded OpenStreetMap map: its nodes and road ways, kept in geographic coordinates and
    /// drawn in Mercator metres.
    /// </summary>
    public partial class Map
    {
        /// <summary>
        /// Road types from the most important down.
        /// </summary>
        public List<string> HighwayTypes { get; } = new List<string>
        {
            "motorway", "trunk", "primary", "secondary", "tertiary", "unclassified", "residential",
            "motorway_link", "trunk_link", "primary_link", "secondary_link", "tertiary_link",
            "living_street", "service",
        };

        /// <summary>
        /// The projection the map's data is in.
        /// </summary>
        public Projection DataProjection => Projection.Geographic;

        /// <summary>
        /// The projection the map is drawn in.
        /// </summary>
        public Projection ViewProjection => Projection.Mercator;

        public Dictionary<long, Node> Nodes { get; } = new Dictionary<long, Node>();

        public List<CompleteWay> Ways { get; } = new List<CompleteWay>();

        /// <summary>
        /// A coordinate in the drawing's projection.
        /// </summary>
        public Coordinate ViewTransform(Coordinate coordinate)
        {
            return coordinate.To(ViewProjection);
        }

        /// <summary>
        /// The data coordinate of a point of the drawing.
        /// </summary>
        public Coordinate DataTransform(double x, double y)
        {
            return new Coordinate(x, y, ViewProjection).To(DataProjection);
        }

        public Coordinate ViewCoordinateFromNode(Node node)
        {
            return ViewTransform(new Coordinate(node.Longitude.Value, node.Latitude.Value, DataProjection));
        }

        /// <summary>
        /// Distance in metres.
        /// </summary>
        public double DistanceBetween(Coordinate a, Coordinate b)
        {
            return Coordinate.DistanceBetween(a, b);
        }

        public double DistanceBetween(Node a, Node b)
        {
            return Coordinate.DistanceBetween(new Coordinate(a.Longitude.Value, a.Latitude.Value, DataProjection), new Coordinate(b.Longitude.Value, b.Latitude.Value, DataProjection));
        }
    }
}
