using System.Collections.Generic;
using System.Linq;
using System.Windows;
using OsmSharp;
using OsmSharp.Complete;

namespace AlroVex.SI.Mapping.TrieSearch
{
    /// <summary>
    /// A named thing of the map found by the search: a place node or a way.
    /// </summary>
    public class TrieResult
    {
        public TrieResult(string label, Node node, CompleteWay way)
        {
            Label = label;
            Node = node;
            Way = way;
        }

        public string Label { get; }

        public Node Node { get; }

        public CompleteWay Way { get; }

        /// <summary>
        /// Distance in the drawing from the centre of the view when the search ran.
        /// </summary>
        public double DistanceFromView { get; internal set; }

        public override string ToString() => Label;
    }

    /// <summary>
    /// A node of the search tree: one letter further down a name. The results whose lower-case
    /// name ends here are kept on it.
    /// </summary>
    public class TrieNode
    {
        internal Dictionary<char, TrieNode> Children { get; } = new Dictionary<char, TrieNode>();

        internal List<TrieResult> Results { get; } = new List<TrieResult>();
    }

    /// <summary>
    /// The search tree of the names of a map's ways and places, by lower-case letters.
    /// </summary>
    public class Trie
    {
        private readonly Map _map;

        public Trie(Map map)
        {
            _map = map;
        }

        public TrieNode Root { get; } = new TrieNode();

        public void Insert(TrieResult result)
        {
            TrieNode node = Root;
            foreach (char c in result.Label.ToLower())
            {
                if (!node.Children.TryGetValue(c, out TrieNode child))
                {
                    child = new TrieNode();
                    node.Children.Add(c, child);
                }
                node = child;
            }
            node.Results.Add(result);
        }

        /// <summary>
        /// The node the (lower-case) text leads to from start, or null where no name begins so.
        /// </summary>
        public TrieNode GetMatchedNode(string text, TrieNode start)
        {
            TrieNode node = start;
            foreach (char c in text)
            {
                if (node == null || !node.Children.TryGetValue(c, out node))
                    return null;
            }
            return node;
        }

        /// <summary>
        /// Adds the results named exactly as the text, with their distance from the view centre.
        /// </summary>
        public void GetMatchedList(TrieNode matchedNode, string text, List<TrieResult> results, Point viewCentre)
        {
            foreach (TrieResult result in matchedNode.Results)
                results.Add(Measured(result, viewCentre));
        }

        /// <summary>
        /// Adds the results whose names go on beyond the text, with their distance from the view
        /// centre.
        /// </summary>
        public void GetAutoCompleteList(TrieNode matchedNode, string text, List<TrieResult> results, Point viewCentre)
        {
            var pending = new Stack<TrieNode>(matchedNode.Children.Values);
            while (pending.Count > 0)
            {
                TrieNode node = pending.Pop();
                foreach (TrieResult result in node.Results)
                    results.Add(Measured(result, viewCentre));
                foreach (TrieNode child in node.Children.Values)
                    pending.Push(child);
            }
        }

        private TrieResult Measured(TrieResult result, Point viewCentre)
        {
            Node node = result.Node ?? result.Way?.Nodes.FirstOrDefault(n => n?.Latitude != null && n.Longitude != null);
            result.DistanceFromView = node == null ? double.MaxValue : (_map.ViewPointFromNode(node) - viewCentre).Length;
            return result;
        }
    }
}
