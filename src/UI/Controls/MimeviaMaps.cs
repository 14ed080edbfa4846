/*
 * Decides whether an OSM node sits at a road junction and, if it does, gathers the nearby network
 * nodes and named roads that make up that junction into a VirtualIntersectionRegion. It looks the
 * node up in wholeNetwork and requires at least two road names that are not purely digits. It then
 * collects nodes within 30 along the node's own links and within 50 along connected links, as long
 * as their roads carry names already seen. One-way roads that branch off the region are set aside
 * in slipNodes. Both slipNodes and traversedNodes persist between calls, so a node marked as a
 * slip node in one call makes later calls that reach it return null.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using OsmSharp.Complete;

using AlroVex.SI.Resources;
using AlroVex.SI.Mapping;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping.NetworkGraph;
using System.Runtime;
using Serilog;
using AlroVex.SI.Data;
using System.Runtime.InteropServices.ComTypes;
using OsmSharp;
using System.Data;
using System.Linq;

namespace AlroVex.SI.UI.Controls
{
    public partial class MimeviaMaps : UserControl
    {
            /// <summary>
            /// Returns null when the node is a known slip node, has too few named roads, has no
            /// qualifying neighbours, or touches an earlier slip node; otherwise it also adds the
            /// region's nodes to traversedNodes.
            /// </summary>
            private VirtualIntersectionRegion Traverse(OsmSharp.Node closestNode)
            {
                // Id is nullable, so a node without an id throws on .Value before any check runs.
                var networkNode = wholeNetwork.Nodes[closestNode.Id.Value];

                // a node already identified as a slip node is not an intersection
                if (slipNodes.Contains(networkNode))
                {
                    return null;
                }

                // Starts as the names at the picked node and grows as nearby nodes are accepted,
                // which widens the name test applied to later candidates.
                var linkNames = new HashSet<string>();
                foreach (var link in networkNode.Links)
                {
                    if (!linkNames.Contains(link.Name))
                    {
                        linkNames.Add(link.Name);
                    }
                }

                // an intersection needs at least two roads whose names are not just numbers
                if (linkNames.Count(n => !n.All(c => c >= '0' && c <= '9')) < 2)
                {
                    // The test relies on All being true for an empty string, so an empty name
                    // counts as numeric; for example, links named "7" and "Main Street" give one
                    // qualifying name and end here.
                    return null;
                }

                // avoid double counting roads
                var roads = new HashSet<(string, string)>();
                // Pairs of name and highway value, so one name used with two highway classes gives
                // two entries, and links without a highway tag give none.
                foreach (var name in linkNames)
                {
                    foreach (var link in networkNode.Links.Where(l => l.Name == name))
                    {
                        if (link.Way.Tags.ContainsKey("highway"))
                        {
                            roads.Add((name, link.Way.Tags["highway"]));
                        }
                    }
                }

                // Holds only neighbours at first; the picked node is added just before the region
                // is built.
                var regionNodes = new List<NetworkNode>();
                var slipCandidates = new List<NetworkNode>();

                foreach (var link in networkNode.Links)
                {
                    // nodes close to the selected node along its own links
                    foreach (var node in link.Nodes.Where(n => n != networkNode))
                    {
                        if (regionNodes.Contains(node))
                        {
                            continue;
                        }

                        if (!(Map.DistanceBetween(networkNode.Node, node.Node) <= 30))
                        {
                            continue;
                        }

                        // Non-highway links are ignored, and a node is accepted only when every
                        // highway link it has is named in linkNames, so roads leading elsewhere
                        // keep it out.
                        if (!node.Links.Where(l => l.Way.Tags.ContainsKey("highway")).All(l => linkNames.Contains(l.Name)))
                        {
                            continue;
                        }

                        regionNodes.Add(node);

                        foreach (var nodeLink in node.Links)
                        {
                            // Names added here let later nodes on these roads pass the name test.
                            if (!linkNames.Contains(nodeLink.Name))
                            {
                                linkNames.Add(nodeLink.Name);
                            }

                            if (!nodeLink.Way.Tags.ContainsKey("highway"))
                            {
                                continue;
                            }

                            var highway = nodeLink.Way.Tags["highway"];
                            if (!roads.Contains((nodeLink.Name, highway)))
                            {
                                roads.Add((nodeLink.Name, highway));
                            }

                            // one-way roads ending at a node with few links may be slip roads
                            if (node.Links.Count >= 4 || !nodeLink.Way.Tags.ContainsKey("oneway") || nodeLink.Way.Tags["oneway"] != "yes")
                            {
                                continue;
                            }

                            // Under OSM's oneway=yes, traffic follows the way's node order, so a
                            // one-way way ending at a node with fewer than four links is a
                            // possible slip road into it.
                            if (nodeLink.Way.Nodes.Last() == node.Node && !slipCandidates.Contains(node))
                            {
                                slipCandidates.Add(node);
                            }
                        }
                    }

                    // nodes a little further away along the connected links
                    foreach (var connectedLink in link.ConnectedLinks().Where(l => l.Way.Tags.ContainsKey("highway")))
                    {
                        // The second ring allows up to 50 but, unlike the first, does not add
                        // names or roads.
                        foreach (var node in connectedLink.Nodes.Where(n => n != networkNode))
                        {
                            if (regionNodes.Contains(node))
                            {
                                continue;
                            }

                            if (!(Map.DistanceBetween(networkNode.Node, node.Node) <= 50))
                            {
                                continue;
                            }

                            if (!node.Links.Where(l => l.Way.Tags.ContainsKey("highway")).All(l => linkNames.Contains(l.Name)))
                            {
                                continue;
                            }

                            regionNodes.Add(node);

                            foreach (var nodeLink in node.Links)
                            {
                                if (node.Links.Count >= 4 || !nodeLink.Way.Tags.ContainsKey("oneway") || nodeLink.Way.Tags["oneway"] != "yes")
                                {
                                    continue;
                                }

                                if (nodeLink.Way.Nodes.Last() == node.Node && !slipCandidates.Contains(node))
                                {
                                    slipCandidates.Add(node);
                                }
                            }
                        }
                    }
                }

                if (!regionNodes.Any())
                {
                    return null;
                }

                // the region has come back around to a slip node found earlier
                if (regionNodes.Any(n => slipNodes.Contains(n)))
                {
                    return null;
                }

                // Slip roads are only looked for when the region has at least two neighbours.
                if (slipCandidates.Any() && regionNodes.Count > 1)
                {
                    foreach (var slipNode in slipCandidates)
                    {
                        var startsInRegion = false;
                        // The candidate's incoming one-way link, the one whose way ends at it.
                        var slipLink = slipNode.Links.FirstOrDefault(l => l.Way.Nodes.Last() == slipNode.Node);

                        // a slip road starts from another road of the region
                        foreach (var links in regionNodes.Select(n => n.Links.Where(l => l != slipLink)))
                        {
                            foreach (var link in links)
                            {
                                // True when some other region link's way passes through the slip
                                // road's first node without ending there, i.e. the slip road
                                // branches off a road of the region.
                                if (link.Way.Nodes.Contains(slipLink.Way.Nodes.First()) && link.Way.Nodes.Last() != slipLink.Way.Nodes.First())
                                {
                                    startsInRegion = true;
                                }
                            }
                        }

                        if (!startsInRegion)
                        {
                            continue;
                        }

                        // Recording it in slipNodes makes later calls starting at this node return
                        // null at the first check, and regions that include it return null.
                        regionNodes.Remove(regionNodes.SingleOrDefault(n => n == slipNode));
                        slipNodes.Add(slipNode);

                        // the selected node was itself a slip node, so start again from the region
                        if (slipNode.Node.Id == networkNode.Node.Id)
                        {
                            // The recursive call's region is not returned here; only its additions
                            // to traversedNodes and slipNodes remain.
                            Traverse(regionNodes.First().Node);
                            return null;
                        }
                    }
                }

                // The picked node is the junction the region is round, so it is one of its nodes.
                regionNodes.Add(networkNode);

                // Recording these nodes in traversedNodes, along with the original OSM node, keeps
                // the whole junction together as one region.
                regionNodes.ForEach(n => traversedNodes.Add(n.Node));
                traversedNodes.Add(closestNode);

                return new VirtualIntersectionRegion(Map, regionNodes, roads, this.MimeviaMapView);
            }
    }
}
