/*
 * Picks which network sites and assign zones the network display shows, and searches the leg graph
 * for sites that link two routes. The public site query chooses by display state: a single route,
 * a set of routes, the selected site's CCG group, or the whole network. The private search walks
 * connected legs depth first from every site of the first route and keeps the current path in a
 * shared list. When it reaches a site of the second route, it appends that path's new sites to the
 * caller's list. Its integer result reports how the walk ended, and -1 aborts every level at once.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Implements the display of network schemes and routes.
    /// </summary>
    public partial class NetworkDisplay : SimpleDisplay, IDisposable
    {

        /// <summary>
        /// Gets the network sites with network CCG to display.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NetworkSite> FindVisibleNetworkSites()
        {
            IEnumerable<NetworkSite> networkSites;

            // Favourites display
            if (Route != null && !ShowRouteAsPartOfNetwork && ForceShowRouteAsPartOfNetwork == false)
            {
                // A single Route takes priority over Routes, and its sites come back ordered by
                // the position of their Site.
                return Route.SortedNwSites_Distinct.OrderBy(s => s.Site.Position);
            }
            else if (Routes != null && !ShowRouteAsPartOfNetwork && ForceShowRouteAsPartOfNetwork == false && !IsAssignDisplay)
            {
                // Distinct drops sites shared by several routes, so a junction site appears only
                // once.
                networkSites = Routes.SelectMany(r => r.SortedNwSites_Distinct).Distinct();
                if (NetworkSitesSubNetwork != null && NetworkSitesSubNetwork.Count() != 0) // split network through network ccgs
                {
                    // Union also removes duplicates between the route sites and the sub-network
                    // sites.
                    networkSites = networkSites.Union(NetworkSitesSubNetwork);
                }
                return networkSites.OrderBy(s => s.Site.Position);
            }

            // Display selected NetworkCCG
            else if (SelectedNetworkSite != null)
            {
                // This query is deferred. If the selected site's CCG id is null it matches
                // nothing, so the fallback below shows the selected site alone.
                networkSites = Network.NetworkSites.Where(ns => ns.NetworkCCG_id != null && ns.NetworkCCG_id == SelectedNetworkSite.NetworkCCG_id);
                if (!networkSites.Any())
                {
                    networkSites = new[] { SelectedNetworkSite };
                }
            }

            else
            {
                networkSites = Network.NetworkSites;
            }

            // The last two branches are not ordered by position, and the CCG filter is evaluated
            // against Network when the caller enumerates it.
            return networkSites;
        }


        /// <summary>
        /// Temp is the current path: each caller adds a site before recursing and removes it
        /// afterwards. Counter is the recursion depth, and the counter == 1 branch is the entry
        /// sweep.
        /// </summary>
        private Tuple<IEnumerable<NetworkSite>, int> FindNetworkSitesConnectRoutes(ref List<NetworkSite> networkSites, Route route1, Route route2, NetworkSite networkSite, List<NetworkSite> temp, int counter)
        {
            // Past depth 100 the walk gives up. Every caller passes -1 straight up with an empty
            // list, but sites already added to networkSites stay there.
            if (counter > 100) return new Tuple<IEnumerable<NetworkSite>, int>(new List<NetworkSite>(), -1);
            List<NetworkSite> networkSitesContainedInBothRoutes = new List<NetworkSite>();

            if (route2.SortedNwSites_Distinct.Contains(networkSite))
            {
                // Example: temp [A, B, C] reaching C on route2 drops C. With networkSites [X, A],
                // only B is added, so the route2 site itself is never appended.
                temp.Remove(networkSite);
                int networkSitesArraySize = networkSites.Count();
                NetworkSite[] networkSitesArray = new NetworkSite[networkSitesArraySize]; 
                // The snapshot is taken before adding, so the filter compares against the list as
                // it stood before this step.
                networkSites.CopyTo(networkSitesArray);

                networkSitesContainedInBothRoutes = temp.Where((ns =>
                {
                    return networkSitesArray.Contains(ns) == false;
                
                }
                )).ToList();

                int networkSitesContainedInBothRoutesCount = networkSitesContainedInBothRoutes.Count();
                int i = 0;

                for (i = 0; i < networkSitesContainedInBothRoutesCount; i++)
                {
                    networkSites.Add(networkSitesContainedInBothRoutes.ElementAt(i));
                }
                return new Tuple<IEnumerable<NetworkSite>, int>(networkSites,1);

            }
            // if its the first time in recursion lets make it look from every site of the first route
            else if (counter == 1)
            {
                // At depth 1, every connected leg of every route1 site is explored without the
                // visited check used deeper, and the sweep returns 2.
                foreach (NetworkSite ns in route1.SortedNwSites_Distinct)
                {
                    foreach (NetworkLeg nl in ns.SortedNetworkLegs)
                    {
                        if (nl.ConnectedLegs.Count() == 0)
                        {
                            continue;
                        }
                        foreach (NetworkLeg networkLeg in nl.ConnectedLegs)
                        {
                            temp.Add(networkLeg.NetworkSite);
                            var dummy = FindNetworkSitesConnectRoutes(ref networkSites, route1, route2, networkLeg.NetworkSite, temp, counter + 1);
                            if (dummy.Item2 == -1)
                            {
                                return dummy;
                            }
                            temp.Remove(networkLeg.NetworkSite);
                        }
                    }
                }
                return new Tuple<IEnumerable<NetworkSite>, int>(networkSites, 2);
            }
            else if (route1.SortedNwSites_Distinct.Contains(networkSite))
            {
                // Returning onto route1 ends this branch without adding anything.
                return new Tuple<IEnumerable<NetworkSite>, int>(networkSites, 1);
            }

            foreach (NetworkLeg networkLeg in networkSite.SortedNetworkLegs)
            {
                if (networkLeg.ConnectedLegs.Count() == 0)
                {
                    continue;
                }
                foreach (NetworkLeg networkLeg1 in networkLeg.ConnectedLegs)
                {
                    // Only sites on the current path are skipped, so a site can be reached again
                    // along another path, and the depth limit bounds that.
                    if (temp.Contains(networkLeg1.NetworkSite))
                    {
                        continue;// Prevent infinite loop
                    }
                    else
                    {
                        temp.Add(networkLeg1.NetworkSite);
                    }
                    Tuple<IEnumerable<NetworkSite>, int> dummy = FindNetworkSitesConnectRoutes(ref networkSites, route1, route2, networkLeg1.NetworkSite, temp, counter + 1);
                    if (dummy.Item2 == -1)
                    {
                        return dummy;
                    }
                    // Removing the site after the call backtracks, so sibling legs see the path
                    // without it.
                    temp.Remove(networkLeg1.NetworkSite);
                }
            }
            return new Tuple<IEnumerable<NetworkSite>, int>(networkSites, 1);
        }

        /// <summary>
        /// Gets the assign zones to display.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<SI.Data.AssignSchemeZone> FindVisibleZones()
        {
            // ToList returns a snapshot of the scheme's zones as they are at call time.
            return AssignScheme.SchemeZones.ToList();
        }
    }
}
