/*
 * Predicates that filter road-network links and nodes by name, highway tag and slip-node position,
 * plus a handler that removes a site from the shared open-dialog registry when its dialog closes.
 * Each class holds its comparison target in public fields (r, slipNode, slipLink, slipNodeMatcher,
 * site) that must be set before its methods run, because the methods dereference them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using NetworkGraph = AlroVex.SI.Mapping.NetworkGraph;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for MimeviaMaps.xaml
    /// </summary>
    public partial class MimeviaMaps : UserControl
    {
        private sealed partial class RoadOrMajorRoadMatcher
        {
            internal bool MatchesRoadOrMajorRoad(ValueTuple<string, string> n)
            {
                if (n.Item1 != r.Name || !r.Way.Tags.ContainsKey("highway"))
                {
                    return false;
                }

                if (n.Item2 == r.Way.Tags["highway"])
                {
                    return true;
                }

                // A differing tag still matches when it sits at or before "tertiary" in
                // HighwayTypes, so an entry naming a higher-ranked type than the way's own counts
                // as a match.
                return aouu.aouc.Map.HighwayTypes.IndexOf(n.Item2) <= aouu.aouc.Map.HighwayTypes.IndexOf("tertiary");
            }
        }

        private sealed class ExactRoadMatcher
        {
            public NetworkGraph.NetworkLink r;

            internal bool Matches(ValueTuple<string, string> n)
            {
                if (n.Item1 != r.Name || !r.Way.Tags.ContainsKey("highway"))
                {
                    return false;
                }

                return n.Item2 == r.Way.Tags["highway"];
            }
        }

        private sealed class SlipNodeMatcher
        {
            public NetworkGraph.NetworkNode slipNode;

            internal bool EndsAtSlipNode(NetworkGraph.NetworkLink i)
            {
                if (i.Way.Tags.ContainsKey("oneway"))
                {
                    // A oneway link ends at the slip node only when its last node is the same
                    // object as slipNode.Node, compared by reference rather than by Id as
                    // IsSlipNode does; links without a oneway tag never match.
                    return ReferenceEquals(i.Way.Nodes.Last(), slipNode.Node);
                }
                return false;
            }

            internal bool IsSlipNode(NetworkGraph.NetworkNode n)
            {
                return n.Node.Id == slipNode.Node.Id;
            }
        }

        private sealed class SlipLinkNeighbours
        {
            public NetworkGraph.NetworkLink slipLink;
            public SlipNodeMatcher slipNodeMatcher;

            public Func<NetworkGraph.NetworkNode, IEnumerable<NetworkGraph.NetworkLink>> linksSelector;

            internal IEnumerable<NetworkGraph.NetworkLink> GetContinuingLinks(
              NetworkGraph.NetworkNode n)
            {
                return n.Links.Where(IsContinuingLink);
            }

            internal bool IsContinuingLink(NetworkGraph.NetworkLink l)
            {
                if (l.Name != slipLink.Name)
                {
                    return false;
                }

                if (l.Way.Id == slipLink.Way.Id)
                {
                    return false;
                }

                // Same name, a different way and not touching the slip node: for slip link A on
                // way 7, a link also named A on way 9 away from the slip node continues it.
                return !l.Nodes.Contains(slipNodeMatcher.slipNode);
            }
        }

        private sealed class DialogCloseHandler
        {
            public Site site;

            internal void OnDialogClosed(object s, EventArgs e)
            {
                // Drops this site's entry from the static _openDialogs collection once its dialog
                // closes.
                MimeviaMaps._openDialogs.Remove(site);
            }
        }
    }
}
