/*
 * Closes the tabs that depend on a network, network site or route being removed, in every tab
 * manager of the main window. Each method walks TabControlManager.AllTabManagers and, for each
 * manager, calls RemoveTabs once per dependent tab type, passing a predicate that compares the
 * tab's referenced object with ==. Application.Current.MainWindow must be a MainWindow, or the
 * cast throws InvalidCastException. The orphan sweep takes no argument and instead selects sites
 * whose Network has become null.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;
using AlroVex.SI.UI.Windows;
using System;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Classes
{
    public partial class TabItemsManager
    {
        /// <summary>Remove TabItems associated with a network Input</summary>
        public void RemoveNetworkInputTabItems(Network network)
        {
            foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs<NetworkInputTabItem>(t => t.Network == network);
                // Comparison tabs are selected on their own Network as well as the single input
                // tabs, so both kinds go in one pass.
                tabManager.RemoveTabs<NetworkInputComparisonTabItem>(t => t.Network == network);
            }
        }

        /// <summary>Remove TabItems associated with a network Output</summary>
        public void RemoveNetworkOutputTabItems(Network network)
        {
            foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs<NetworkOutputBasedTabItem>(t => t.Network == network);
                // A two-network tab is removed when either of its networks matches, since it
                // cannot be shown with one side gone.
                tabManager.RemoveTabs<TwoNetworkOutputBasedTabItem>(t => t.Network == network || t.Network2 == network);

                tabManager.RemoveTabs<StandardReportTabItem>(t => t.Network == network);

            }
        }

        /// <summary>Remove TabItems associated with a network Output of type Route</summary>
        public void RemoveNetworkOutputByRoutesTabItems(Network network)
            {
                foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
                {
                    tabManager.RemoveTabs<NetworkRouteOutputBasedTabItem>(t => t.Network == network);
                    tabManager.RemoveTabs<StandardReportTabItem>(t => t.Network == network);
                }

        }

        /// <summary>Remove TabItems associated with a NetworkSite Output</summary>
        public void RemoveNetworkSiteTabItems(NetworkSite nsite)
        {
            foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs<NetworkSiteOutputBasedTabItem>(t => t.NetworkSite == nsite);
                // A leg connection joins two sites, so a match on either end selects it.
                tabManager.RemoveTabs<NetworkLegConnectionBasedTabItem>(t => t.NetworkSite1 == nsite || t.NetworkSite2 == nsite);
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.NetworkSite == nsite);
                // Summaries with a null NetworkSites list fail the check and are kept, and Any is
                // never called on null.
                tabManager.RemoveTabs<ProjectSummaryTabItem>(t => t.NetworkSites != null && t.NetworkSites.Any(ns => ns == nsite));
               }
        }

        /// <summary>Remove orphaned sets of TabItems</summary>
        public void RemoveOrphanedNetworkSiteOutputTabItems()
        {
                    foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
                {
                    // A site counts as orphaned when its Network is null, meaning it no longer
                    // belongs to any network.
                    tabManager.RemoveTabs<NetworkSiteOutputBasedTabItem>(t => t.NetworkSite.Network == null);
                    tabManager.RemoveTabs<NetworkLegConnectionBasedTabItem>
                                         (t => t.NetworkSite1.Network == null || t.NetworkSite2.Network == null);

                    // Only comparison output reports on an orphaned site are selected; any other
                    // standard report for that site stays open.
                    tabManager.RemoveTabs<StandardReportTabItem>(t => 
                                                          (t.NetworkSite != null && t.NetworkSite.Network == null) 
                                                                && t.StandardReportOption == StandardReportType.Comparison
                                                                && t.IsOutputReport == true);

                    tabManager.RemoveTabs<ProjectSummaryTabItem>(t => t.NetworkSites != null && t.NetworkSites.Any(ns => ns.Network == null));

                }
        }

        /// <summary>Remove TabItems associated with a Route</summary>
        public void RemoveRouteTabItems(Route route)
        {
            foreach (var tabManager in ((MainWindow)Application.Current.MainWindow).TabControlManager.AllTabManagers)
            {
                // The ?. and ?? false turn a missing network or route list into no match, e.g. a
                // tab with Network null evaluates null ?? false and is kept.
                tabManager.RemoveTabs<NetworkBasedTabItem>(t => t.Network?.Routes?.Contains(route) ?? false);

                tabManager.RemoveTabs<RouteBasedTabItem>(t => t.Route == route);
                tabManager.RemoveTabs<TwoRouteOutputBasedTabItem>(t => t.Route == route || t.Route2 == route);

                // Standard reports are matched through their network's route list, not through a
                // direct route reference.
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.Network?.Routes?.Contains(route) ?? false);
                tabManager.RemoveTabs<ProjectSummaryTabItem>(t => t.Routes.Contains(route));
            }
        }

    }

}
