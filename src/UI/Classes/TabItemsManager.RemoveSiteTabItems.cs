/*
 * Closes open tabs that refer to a given data object, across every tab manager held by the main
 * window's TabControlManager. Each method walks all tab managers and calls RemoveTabs with a tab
 * type and a predicate that matches the object. Tab types that hold two objects are closed when
 * either one matches. Removing a network also runs the route and network-site removal methods for
 * each of its routes and network sites.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.Windows;



namespace AlroVex.SI.UI.Classes
{
    public partial class TabItemsManager
    {
        /// <summary>
        /// Passes a predicate that is always true, then clears AllTabItems so that collection ends
        /// up empty whatever RemoveTabs left in it.
        /// </summary>
        public void RemoveAllTabItems()
        {
            // The "as" cast gives null when the main window is not a MainWindow, and reading
            // TabControlManager then throws NullReferenceException; the "!" only silences the
            // compiler warning.
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs((TabItemBase t) => true);
                tabManager.AllTabItems.Clear();
            }
        }



        public void RemoveSiteTabItems(Site site)
        {
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs<SiteBasedTabItem>(t => t.Site == site);
                tabManager.RemoveTabs<TwoSiteBasedTabItem>(t => t.Site == site || t.Site2 == site);
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.Site == site);
                // The null check skips summaries with no Sites list.
                tabManager.RemoveTabs<ProjectSummaryTabItem>(t => t.Sites != null && t.Sites.Contains(site));
            }
        }



        /// <summary>
        /// The bins are enumerated again for each tab manager, so 3 managers and 2 bins make 6
        /// RemoveTabs calls.
        /// </summary>
        public void RemoveSiteVolumeBinTabItems(IEnumerable<SiteVolumeBin> bins)
        {
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
                foreach (var bin in bins)
                    tabManager.RemoveTabs<StandardReportTabItem>(t => t.SiteVolumeBin == bin);
        }



        public void RemoveSiteInputTabItems(Site site)
        {
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            { 
                tabManager.RemoveTabs<InputReportTabItem>(t => t.Site == site);
                tabManager.RemoveTabs<InputComparisonTabItem>(t => t.Site == site || t.Site2 == site);
            }
        }



        public void RemoveSiteOutputTabItems(Site site)
        {
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            {
                // Output tabs are matched through their outputset's Site.
                tabManager.RemoveTabs<OutputsetBasedTabItem>(t => t.Outputset.Site == site);
                tabManager.RemoveTabs<TwoOutputsetBasedTabItem>(t => t.Outputset.Site == site || t.Outputset2.Site == site);
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.Site == site);
            }
        }



        public void RemoveNetworkTabItems(Network network)
        {
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs<NetworkBasedTabItem>(t => t.Network == network);
                tabManager.RemoveTabs<TwoNetworkBasedTabItem>(t => t.Network == network || t.Network2 == network);
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.Network == network);
                tabManager.RemoveTabs<ProjectSummaryTabItem>(t => t.Networks != null && t.Networks.Contains(network));
            }

            // Tabs of the child routes and network sites are closed after the network's own tabs.
            foreach (var route in network.Routes)
                RemoveRouteTabItems(route);
            foreach (var networkSite in network.NetworkSites) 
                RemoveNetworkSiteTabItems(networkSite);
        }
    }
}
