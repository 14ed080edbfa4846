// Stand-in for Itinero (no package registry here serves it): loading the road graph from
// OpenStreetMap data.
using System;
using System.Collections.Generic;
using System.Linq;
using Itinero.Osm.Vehicles;
using OsmSharp;
using OsmSharp.Streams;

namespace Itinero.IO.Osm
{
    public static class RouterDbExtensions
    {
        /// <summary>
        /// Adds to the graph every way of the source that one of the vehicles may drive: a vertex
        /// for each of its nodes and an edge for each section, cut where longer than the graph's
        /// MaxEdgeDistance.
        /// </summary>
        public static void LoadOsmData(this RouterDb db, OsmStreamSource source, params Vehicle[] vehicles)
        {
            var nodes = new Dictionary<long, Node>();
            var ways = new List<Way>();
            foreach (OsmGeo geo in source)
            {
                if (geo is Node node && node.Id.HasValue && node.Latitude.HasValue && node.Longitude.HasValue)
                    nodes[node.Id.Value] = node;
                else if (geo is Way way && way.Nodes != null && way.Nodes.Length > 1)
                    ways.Add(way);
            }

            foreach (Way way in ways)
            {
                foreach (Vehicle vehicle in vehicles.Where(v => v.CanTraverse(way.Tags)))
                {
                    int direction = vehicle.Direction(way.Tags);
                    for (int i = 1; i < way.Nodes.Length; i++)
                    {
                        if (!nodes.TryGetValue(way.Nodes[i - 1], out Node a) || !nodes.TryGetValue(way.Nodes[i], out Node b))
                            continue;
                        AddSection(db, Vertex(db, a), Vertex(db, b), direction, vehicle.Name);
                    }
                }
            }
        }

        private static RouterDbVertex Vertex(RouterDb db, Node node)
        {
            if (!db.Vertices.TryGetValue(node.Id.Value, out RouterDbVertex vertex))
            {
                vertex = new RouterDbVertex(node.Id.Value, (float)node.Latitude.Value, (float)node.Longitude.Value);
                db.Vertices.Add(vertex.Id, vertex);
            }
            return vertex;
        }

        private static void AddSection(RouterDb db, RouterDbVertex from, RouterDbVertex to, int direction, string profile)
        {
            double distance = Distance(from, to);
            int pieces = db.MaxEdgeDistance > 0 ? Math.Max(1, (int)Math.Ceiling(distance / db.MaxEdgeDistance)) : 1;
            RouterDbVertex previous = from;
            for (int i = 1; i <= pieces; i++)
            {
                RouterDbVertex next = to;
                if (i < pieces)
                {
                    double f = (double)i / pieces;
                    next = new RouterDbVertex(db.NextSplitVertexId--, (float)(from.Latitude + (to.Latitude - from.Latitude) * f), (float)(from.Longitude + (to.Longitude - from.Longitude) * f));
                    db.Vertices.Add(next.Id, next);
                }
                float length = (float)(distance / pieces);
                if (direction >= 0)
                    db.Edges.Add(new RouterDbEdge(previous, next, length, profile));
                if (direction <= 0)
                    db.Edges.Add(new RouterDbEdge(next, previous, length, profile));
                previous = next;
            }
        }

        /// <summary>
        /// Great circle distance in metres.
        /// </summary>
        private static double Distance(RouterDbVertex a, RouterDbVertex b)
        {
            const double radius = 6371000.0;
            double lat1 = a.Latitude * Math.PI / 180.0;
            double lat2 = b.Latitude * Math.PI / 180.0;
            double dLat = lat2 - lat1;
            double dLon = (b.Longitude - a.Longitude) * Math.PI / 180.0;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2.0 * radius * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
        }
    }
}
