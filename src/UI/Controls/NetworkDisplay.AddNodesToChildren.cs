/*
 * Fills the display's children with one node control per network site, placed at the site's layout
 * point minus a minimum corner, and, on an assignment display, one zone control per visible zone.
 * Which sites are drawn depends on the route state. With no route list, in route-as-network mode
 * or in assignment mode, each visible site is drawn and flagged when no route lists it. When all
 * routes are connected, the visible sites are drawn plainly. Otherwise, route pairs are searched
 * for linking sites, and either those are drawn as extra off-route nodes or the whole network is
 * drawn with recomputed bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    public partial class NetworkDisplay : SimpleDisplay, IDisposable
    {
        /// <summary>
        /// minX and minY are subtracted from every site and zone layout coordinate, except in the
        /// whole-network fallback: a site at LayoutX 250 with minX 200 is placed at canvas left 50.
        /// </summary>
        protected override void AddNodesToChildren(double minX, double minY)
        {
            IEnumerable<NetworkSite> visibleNetworkSites = FindVisibleNetworkSites();

            // Starts empty, so the zone loop at the end adds nothing unless the assignment
            // condition below holds.
            IEnumerable<AssignSchemeZone> visibleZoneSites = new List<AssignSchemeZone>();

            if (IsAssignDisplay && AssignScheme is not null)
            {
                visibleZoneSites = FindVisibleZones();
            }

            // Route-aware flagging applies here: the route list is missing, routes are shown as
            // part of the network, or this is an assignment display.
            if (Routes is null || ShowRouteAsPartOfNetwork || IsAssignDisplay)
            {
                foreach (var networkSite in visibleNetworkSites)
                {
                    NetworkSite networkSite2 = networkSite;
                    NetworkDisplayNode networkDisplayNode = new NetworkDisplayNode(networkSite2, this, AssignScheme);
                    networkDisplayNode.Location = new Point(networkSite2.LayoutX - minX, networkSite2.LayoutY - minY);

                    // The single Route check and the Routes check below can each set NotInRoute;
                    // neither one clears it, so either check failing marks the node.
                    if (Route is not null && !Route.RouteNwSites.Any<RouteNwSite>(rns => rns.NetworkSite == networkSite2))
                    {
                        networkDisplayNode.NotInRoute = true;
                    }

                    if (Routes is not null && !Routes.Any<Route>(r => r.RouteNwSites.Any<RouteNwSite>(rns => rns.NetworkSite == networkSite2)))
                    {
                        networkDisplayNode.NotInRoute = true;
                    }

                    Canvas.SetLeft(networkDisplayNode, networkDisplayNode.Location.X);
                    Canvas.SetTop(networkDisplayNode, networkDisplayNode.Location.Y);
                    Children.Add(networkDisplayNode);
                }
            }
            else if (AreAllRoutesConnected())
            {
                foreach (var networkSite in visibleNetworkSites)
                {
                    NetworkDisplayNode networkDisplayNode = new NetworkDisplayNode(networkSite, this, AssignScheme);
                    networkDisplayNode.Location = new Point(networkSite.LayoutX - minX, networkSite.LayoutY - minY);
                    Canvas.SetLeft(networkDisplayNode, networkDisplayNode.Location.X);
                    Canvas.SetTop(networkDisplayNode, networkDisplayNode.Location.Y);
                    Children.Add(networkDisplayNode);
                }
            }
            else
            {
                // Index pairs in Item2 of FindConnectedRoutes are counted as connected at once and
                // skip the search below.
                List<Tuple<int, int>> routeIndexes = FindConnectedRoutes().Item2;
                int numberOfRoutes = Routes.Count();
                int toIndexStart = 1;
                int routeConnectionsCount = 0;
                IEnumerable<NetworkSite> networkSites = new List<NetworkSite>();
                List<int> routeIndexAlreadyConnect = new List<int>();
                int fromIndex = 0;

                // Visits each pair with fromIndex < toIndex, because toIndexStart moves forward
                // together with fromIndex; with three routes the pairs are (0,1), (0,2) and (1,2).
                while (fromIndex < numberOfRoutes)
                {
                    int toIndex = toIndexStart;

                    while (toIndex < numberOfRoutes)
                    {
                        List<NetworkSite> networkSites2 = new List<NetworkSite>();
                        Tuple<int, int> tuple = new Tuple<int, int>(fromIndex, toIndex);

                        // A pair already known as connected marks both its route indexes and skips
                        // the site search.
                        if (routeIndexes.Contains(tuple))
                        {
                            if (!routeIndexAlreadyConnect.Contains(fromIndex))
                            {
                                routeIndexAlreadyConnect.Add(fromIndex);
                            }

                            if (!routeIndexAlreadyConnect.Contains(toIndex))
                            {
                                routeIndexAlreadyConnect.Add(toIndex);
                            }

                            toIndex++;
                            continue;
                        }

                        // Searches for sites linking the two routes, starting from the first
                        // distinct sorted site of the from route; only Item2 is read, and -1 stops
                        // the whole pair scan.
                        routeConnectionsCount = FindNetworkSitesConnectRoutes(ref networkSites2, Routes.ElementAt(fromIndex), Routes.ElementAt(toIndex), Routes.ElementAt(fromIndex).SortedNwSites_Distinct.FirstOrDefault(), new List<NetworkSite>(), 1).Item2;

                        if (routeConnectionsCount == -1)
                        {
                            break;
                        }

                        // Keeps only sites that lie on no route and were not collected for an
                        // earlier pair, so networkSites holds only new linking sites.
                        networkSites2 = networkSites2.Where((NetworkSite t) => !Routes.SelectMany((Route r) => r.SortedNwSites_Distinct).Distinct().Contains(t)).ToList();
                        networkSites2 = networkSites2.Where((NetworkSite t) => !networkSites.Contains(t)).ToList();

                        // A searched pair counts as connected only if it yielded at least one new
                        // linking site; a pair whose sites were all found earlier marks nothing.
                        if (networkSites2.Count() != 0)
                        {
                            if (!routeIndexAlreadyConnect.Contains(fromIndex))
                            {
                                routeIndexAlreadyConnect.Add(fromIndex);
                            }

                            if (!routeIndexAlreadyConnect.Contains(toIndex))
                            {
                                routeIndexAlreadyConnect.Add(toIndex);
                            }
                        }

                        networkSites = networkSites.Union(networkSites2);
                        toIndex++;
                    }

                    // Passes the -1 abort from the inner loop on to the outer loop.
                    if (routeConnectionsCount == -1)
                    {
                        break;
                    }

                    toIndexStart++;
                    fromIndex++;
                }

                // The linking subnetwork is drawn only if some linking sites were found, every
                // route index was marked connected and no search aborted; with three routes, the
                // marked list must hold 0, 1 and 2.
                if (networkSites.Count() != 0 && routeIndexAlreadyConnect.Count == numberOfRoutes && routeConnectionsCount != -1)
                {
                    foreach (var networkSite in networkSites)
                    {
                        NetworkDisplayNode networkDisplayNode = new NetworkDisplayNode(networkSite, this, AssignScheme);
                        networkDisplayNode.Location = new Point(networkSite.LayoutX - minX, networkSite.LayoutY - minY);
                        // Linking sites are off every route by construction, so they are always
                        // flagged.
                        networkDisplayNode.NotInRoute = true;
                        Canvas.SetLeft(networkDisplayNode, networkDisplayNode.Location.X);
                        Canvas.SetTop(networkDisplayNode, networkDisplayNode.Location.Y);
                        Children.Add(networkDisplayNode);
                    }

                    // Stores the drawn linking sites in NetworkSitesSubNetwork.
                    NetworkSitesSubNetwork = networkSites;

                    // The visible sites are drawn as well, without route flags.
                    foreach (var networkSite in visibleNetworkSites)
                    {
                        NetworkDisplayNode networkDisplayNode = new NetworkDisplayNode(networkSite, this, AssignScheme);
                        networkDisplayNode.Location = new Point(networkSite.LayoutX - minX, networkSite.LayoutY - minY);
                        Canvas.SetLeft(networkDisplayNode, networkDisplayNode.Location.X);
                        Canvas.SetTop(networkDisplayNode, networkDisplayNode.Location.Y);
                        Children.Add(networkDisplayNode);
                    }
                }
                else
                {
                    // Fallback: every site of the network is drawn and
                    // ForceShowRouteAsPartOfNetwork is set.
                    networkSites = Network.NetworkSites;
                    ForceShowRouteAsPartOfNetwork = true;

                    // The tuple is read as Item1 = xMin, Item2 = xMax, Item3 = yMin, Item4 = yMax.
                    Tuple<double, double, double, double> values = GetEdges();
                    double xMin = values.Item1;
                    double yMin = values.Item3;
                    double xMax = values.Item2;
                    double yMax = values.Item4;

                    // Resizes the control to the edge span, e.g. edges 100 to 700 give a width of
                    // 600.
                    Width = xMax - xMin;
                    Height = yMax - yMin;

                    foreach (var networkSite in networkSites)
                    {
                        NetworkSite networkSite2 = networkSite;
                        NetworkDisplayNode networkDisplayNode = new NetworkDisplayNode(networkSite2, this, AssignScheme);
                        // Offsets by the recomputed edge minimums instead of the minX and minY
                        // arguments.
                        networkDisplayNode.Location = new Point(networkSite2.LayoutX - xMin, networkSite2.LayoutY - yMin);

                        if (Route is not null && !Route.RouteNwSites.Any<RouteNwSite>(rns => rns.NetworkSite == networkSite2))
                        {
                            networkDisplayNode.NotInRoute = true;
                        }

                        if (Routes is not null && !Routes.Any<Route>(r => r.RouteNwSites.Any<RouteNwSite>(rns => rns.NetworkSite == networkSite2)))
                        {
                            networkDisplayNode.NotInRoute = true;
                        }

                        Canvas.SetLeft(networkDisplayNode, networkDisplayNode.Location.X);
                        Canvas.SetTop(networkDisplayNode, networkDisplayNode.Location.Y);
                        Children.Add(networkDisplayNode);
                    }
                }
            }

            // Zones are added after all site nodes, so they come later in Children than every site
            // node.
            if (IsAssignDisplay && AssignScheme is not null)
            {
                foreach (var zone in visibleZoneSites)
                {
                    var zone2 = zone;
                    var zoneDisplay = new NetworkDisplayZoneNode(zone2, this, AssignScheme);
                    // Zones sit a further 30 units left and up: LayoutX 100 with minX 0 gives
                    // canvas left 70.
                    zoneDisplay.Location = new Point(zone2.LayoutX - minX - 30, zone2.LayoutY - minY - 30);

                    // A zone's flag follows the same two route checks, applied to the zone's
                    // NetworkSite.
                    if (Route is not null && !Route.RouteNwSites.Any<RouteNwSite>(rns => rns.NetworkSite == zone2.NetworkSite))
                    {
                        zoneDisplay.NotInRoute = true;
                    }

                    if (Routes is not null && !Routes.Any<Route>(r => r.RouteNwSites.Any<RouteNwSite>(rns => rns.NetworkSite == zone2.NetworkSite)))
                    {
                        zoneDisplay.NotInRoute = true;
                    }

                    Canvas.SetLeft(zoneDisplay, zoneDisplay.Location.X);
                    Canvas.SetTop(zoneDisplay, zoneDisplay.Location.Y);
                    Children.Add(zoneDisplay);
                }
            }
            return;
        }
    }
}
