// Stand-in for Itinero (no package registry here serves it): the road graph that routing works
// on, one vertex per road node and one edge per road section between two nodes.
using System.Collections.Generic;

namespace Itinero
{
    /// <summary>
    /// A vertex of the road graph: a node of the map.
    /// </summary>
    internal sealed class RouterDbVertex
    {
        internal RouterDbVertex(long id, float latitude, float longitude)
        {
            Id = id;
            Latitude = latitude;
            Longitude = longitude;
        }

        public long Id { get; }

        public float Latitude { get; }

        public float Longitude { get; }
    }

    /// <summary>
    /// A road section a vehicle may drive from one vertex to another; a two-way road gives an
    /// edge each way.
    /// </summary>
    internal sealed class RouterDbEdge
    {
        internal RouterDbEdge(RouterDbVertex from, RouterDbVertex to, float distance, string profile)
        {
            From = from;
            To = to;
            Distance = distance;
            Profile = profile;
        }

        public RouterDbVertex From { get; }

        public RouterDbVertex To { get; }

        /// <summary>
        /// Length in metres.
        /// </summary>
        public float Distance { get; }

        /// <summary>
        /// The vehicle profile the edge was loaded for.
        /// </summary>
        public string Profile { get; }
    }

    public class RouterDb
    {
        /// <param name="maxEdgeDistance">Longest edge in metres: a longer road section is cut into
        /// shorter edges through intermediate vertices.</param>
        public RouterDb(float maxEdgeDistance)
        {
            MaxEdgeDistance = maxEdgeDistance;
        }

        public float MaxEdgeDistance { get; }

        internal Dictionary<long, RouterDbVertex> Vertices { get; } = new Dictionary<long, RouterDbVertex>();

        internal List<RouterDbEdge> Edges { get; } = new List<RouterDbEdge>();

        /// <summary>
        /// Ids for the vertices that cut long sections; negative so they meet no map node id.
        /// </summary>
        internal long NextSplitVertexId { get; set; } = -1;
    }

    public class Router
    {
        public Router(RouterDb db)
        {
        }
    }
}
