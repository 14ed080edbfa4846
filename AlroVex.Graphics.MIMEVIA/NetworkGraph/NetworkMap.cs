using System.Collections.Generic;
using System.Linq;
using OsmSharp;
using OsmSharp.Complete;

namespace AlroVex.SI.Mapping.NetworkGraph
{
    /// <summary>
    /// A node of the road graph: an OpenStreetMap node with the roads (links) that pass
    /// through it.
    /// </summary>
    public class NetworkNode
    {
        public NetworkNode(Node node)
        {
            Node = node;
        }

        public Node Node { get; }

        public List<NetworkLink> Links { get; } = new List<NetworkLink>();

        public override string ToString() => "Node " + Node.Id;
    }

    /// <summary>
    /// A road of the graph: one OpenStreetMap way with its nodes in order.
    /// </summary>
    public class NetworkLink
    {
        public NetworkLink(CompleteWay way, IEnumerable<NetworkNode> nodes)
        {
            Way = way;
            Nodes = nodes.ToList();
        }

        public CompleteWay Way { get; }

        public List<NetworkNode> Nodes { get; }

        /// <summary>
        /// The road's name tag, or an empty name for an unnamed road.
        /// </summary>
        public string Name => Way.Tags != null && Way.Tags.ContainsKey("name") ? Way.Tags["name"] : string.Empty;

        /// <summary>
        /// The other links that meet this one at one of its nodes.
        /// </summary>
        public IEnumerable<NetworkLink> ConnectedLinks()
        {
            return Nodes.SelectMany(n => n.Links).Where(l => l != this).Distinct();
        }

        public override string ToString() => "Way " + Way.Id + (Name.Length == 0 ? "" : " " + Name);
    }

    /// <summary>
    /// The road graph of (part of) a map: ways added to it share the nodes they have in common,
    /// so a node met by more than one link is a junction.
    /// </summary>
    public class NetworkMap
    {
        public NetworkMap(Map map)
        {
            Map = map;
        }

        public Map Map { get; }

        /// <summary>
        /// The graph's nodes by OpenStreetMap node id.
        /// </summary>
        public Dictionary<long, NetworkNode> Nodes { get; } = new Dictionary<long, NetworkNode>();

        /// <summary>
        /// The graph's links by OpenStreetMap way id.
        /// </summary>
        public Dictionary<long, NetworkLink> Links { get; } = new Dictionary<long, NetworkLink>();

        /// <summary>
        /// Adds a way as a link through its nodes; a way already in the graph, or one without
        /// nodes, is left out.
        /// </summary>
        public NetworkLink AddWay(CompleteWay way)
        {
            if (way?.Nodes == null || way.Nodes.Length == 0 || Links.ContainsKey(way.Id))
                return null;

            var nodes = new List<NetworkNode>();
            foreach (Node node in way.Nodes.Where(n => n?.Id != null))
            {
                if (!Nodes.TryGetValue(node.Id.Value, out NetworkNode networkNode))
                {
                    networkNode = new NetworkNode(node);
                    Nodes.Add(node.Id.Value, networkNode);
                }
                nodes.Add(networkNode);
            }

            var link = new NetworkLink(way, nodes);
            Links.Add(way.Id, link);
            // A closed way passes its first node twice but meets it once.
            foreach (NetworkNode networkNode in nodes.Distinct())
                networkNode.Links.Add(link);
            return link;
        }
    }
}
