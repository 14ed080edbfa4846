using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// An extension of the network display that also optionally includes pedestrian connections.
    /// </summary>
    public partial class NetworkDisplay : SimpleDisplay, IDisposable
    {
        /// <summary>
        /// Finds the connected routes.
        /// </summary>
        /// <returns></returns>
        private Tuple<List<int>, List<Tuple<int, int>>> FindConnectedRoutes()
        {
            var numRoutes = Routes.Count();
            var j = 1;
            List<int> connectedNodes;
            List<Tuple<int, int>> connectedNodesTotal;

            // This determines the route intersections (nodes) that are connected.
            connectedNodes = [];
            connectedNodesTotal = [];

            for (var i = 0; i < numRoutes; i++)
            {
                // Starting k at i+1 means each unordered pair of routes is tested once, so every
                // recorded pair has Item1 < Item2 and no pair appears twice.
                for (var k = j; k < numRoutes; k++)
                {
                    // ElementAt may re-enumerate Routes on each call.
                    var ri = Routes.ElementAt(i);
                    var rj = Routes.ElementAt(k);
                    // A shared intersection is enough to link the pair. The continue skips the
                    // costlier leg search for that pair.
                    if (Enumerable.Any(ri.SortedNwSites_Distinct.Intersect(rj.SortedNwSites_Distinct)))
                    {
                        var sharedLink = new Tuple<int, int>(i, k);
                        // The Contains checks keep each route index in connectedNodes only once.
                        if (!connectedNodes.Contains(i)) connectedNodes.Add(i);
                        if (!connectedNodes.Contains(k)) connectedNodes.Add(k);
                        connectedNodesTotal.Add(sharedLink);
                        continue;
                    }

                    // Create a non-directional link for route node pairs with a connection between them.
                    var isConnected = false;
                    foreach (var site in ri.SortedNwSites_Distinct)
                    {
                        foreach (var networkLeg in site.SortedNetworkLegs)
                        {
                            // Legs with no connections cannot link the pair.
                            if (Enumerable.Count(networkLeg.ConnectedLegs) == 0) continue;

                            foreach (var nl in networkLeg.ConnectedLegs)
                            {
                                if (!rj.SortedNwSites_Distinct.Contains(nl.NetworkSite)) continue;

                                var legLink = new Tuple<int, int>(i, k);
                                if (!connectedNodes.Contains(i)) connectedNodes.Add(i);
                                if (!connectedNodes.Contains(k)) connectedNodes.Add(k);
                                connectedNodesTotal.Add(legLink);
                                isConnected = true;
                                break;
                            }

                            if (isConnected) break;
                        }

                        if (isConnected) break;
                    }

                    if (isConnected) continue;

                    // The leg search is repeated from rj's side, so a connection found from either
                    // route's legs links the pair.
                    foreach (var site in rj.SortedNwSites_Distinct)
                    {
                        foreach (var networkLeg in site.SortedNetworkLegs)
                        {
                            if (Enumerable.Count(networkLeg.ConnectedLegs) == 0) continue;

                            foreach (var nl in networkLeg.ConnectedLegs)
                            {
                                if (!ri.SortedNwSites_Distinct.Contains(nl.NetworkSite)) continue;

                                var legLink = new Tuple<int, int>(i, k);
                                if (!connectedNodes.Contains(i)) connectedNodes.Add(i);
                                if (!connectedNodes.Contains(k)) connectedNodes.Add(k);
                                connectedNodesTotal.Add(legLink);
                                isConnected = true;
                                break;
                            }

                            if (isConnected) break;
                        }

                        if (isConnected) break;
                    }
                }
                // Keeps j one ahead of i for the next outer pass.
                j++;
            }

            // Item1 holds each linked route index once, in the order first found. Item2 holds one
            // pair per linked pair of routes.
            return new Tuple<List<int>, List<Tuple<int, int>>>(connectedNodes, connectedNodesTotal);
        }
        /// <summary>
        /// Are all routes connected.
        /// </summary>
        /// <returns></returns>
        private bool AreAllRoutesConnected()
        {
            var numRoutes = Routes.Count();
            if (numRoutes <= 1) return true;

            var connectedData = FindConnectedRoutes();
            var connectedNodes = connectedData.Item1;
            var connectedNodesTotal = connectedData.Item2;

            // Any route without a link to another route leaves the display split.
            if (Enumerable.Count(connectedNodes) != numRoutes) return false;

            // This covers all networks with 2 routes (and written at the start of the else-if to save compute time in
            // large networks).
            if (Enumerable.Count(connectedNodes) == 2 && Enumerable.Count(connectedNodesTotal) == 1) return true;

            // This version provides an exhaustive and reliable algorithm. It identifies the case where a number of
            // nodes are link in a loop (i.e. a large roundabout or an elliptical route) so cannot explore the entire
            // network obtained through path finding from the first node. The route numbers of the network that has
            // been so far revealed looping from route to route are recorded in nodeLinks. Then for the second node,
            // looping is continued and the route numbers revealed are checked against nodeLinks to identify
            // overlaps. When another intact link joining the two networks is identified, then nodeLinks counts the
            // same number of distinct route numbers as connectNodes, at which point the network is found to be
            // intact.
            var nodeLinks = new HashSet<int>();
            // The search starts from both ends of the first recorded link.
            nodeLinks.Add(connectedNodesTotal.First().Item1);
            nodeLinks.Add(connectedNodesTotal.First().Item2);

            // Each pass spreads membership across every link, and a pass that reaches nothing new
            // does no harm. Up to one pass per link after the first is enough. For links
            // (0,1),(2,3),(1,2), the first pass adds 2 and the second adds 3.
            for (var j = 1; j < Enumerable.Count(connectedNodesTotal); j++)
            {
                foreach (var nct in connectedNodesTotal)
                {
                    if (nodeLinks.Contains(nct.Item1)) nodeLinks.Add(nct.Item2);
                    else if (nodeLinks.Contains(nct.Item2)) nodeLinks.Add(nct.Item1);
                }

                // connectedNodes already equals numRoutes here, so reaching every listed route
                // means the whole display is one linked group.
                if (Enumerable.Count(nodeLinks) == Enumerable.Count(connectedNodes)) return true;
            }

            return false;
        }
    }
}
