using System.Collections.Generic;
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
        public void RemoveAllTabItems()
        {
            // Each tab area is handled on its own, so a tab hosted in any area is found.
            // MainWindow must be the current main window; the null-forgiving cast throws
            // otherwise.
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs((TabItemBase t) => true);
                // Clearing AllTabItems after RemoveTabs leaves no entries behind, even for items
                // that are tracked but not shown.
                tabManager.AllTabItems.Clear();
            }
        }



        public void RemoveSiteTabItems(Site site)
        {
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs<SiteBasedTabItem>(t => t.Site == site);
                // A two-site tab closes if either of its sites is the one being removed.
                tabManager.RemoveTabs<TwoSiteBasedTabItem>(t => t.Site == site || t.SecondarySite == site);
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.Site == site);
                tabManager.RemoveTabs<ProjectSummaryTabItem>(t => t.Site == site);
            }
        }



        public void RemoveSiteVolumeBinTabItems(IEnumerable<SiteVolumeBin> bins)
        {
            // Each bin triggers its own pass over every tab area. An empty sequence closes
            // nothing.
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
                foreach (var bin in bins)
                    tabManager.RemoveTabs<StandardReportTabItem>(t => t.SiteVolumeBin == bin);
        }



        public void RemoveSiteInputTabItems(Site site)
        {
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            { 
                tabManager.RemoveTabs<InputReportTabItem>(t => t.InputDataset == site);
                // A comparison closes when either of its two input datasets matches the site.
                tabManager.RemoveTabs<InputComparisonTabItem>(t => t.InputDataset1 == site || t.InputDataset2 == site);
            }
        }



        public void RemoveSiteOutputTabItems(Site site)
        {
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs<OutputsetBasedTabItem>(t => t.Outputset.Parameters.Site == site);
                // A tab comparing two outputsets closes when either outputset's parameters point
                // at the site.
                tabManager.RemoveTabs<TwoOutputsetBasedTabItem>(t => t.PrimaryOutputset.Parameters.Site == site || t.SecondaryOutputset.Parameters.Site == site);
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.Outputset.Parameters.Site == site);
            }
        }



        public void RemoveNetworkTabItems(Network network)
        {
            foreach (var tabManager in (Application.Current.MainWindow as MainWindow)!.TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs<NetworkBasedTabItem>(t => t.Network == network);
                tabManager.RemoveTabs<TwoNetworkBasedTabItem>(t => t.Network == network || t.CompareNetwork == network);
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.Outputset.Parameters.Network == network);
                tabManager.RemoveTabs<ProjectSummaryTabItem>(t => t.Outputset.Parameters.Network == network);
            }

            // Route and site tabs are closed only after the network's own tabs, and each call
            // again walks every tab area.
            foreach (var route in network.Routes)
                RemoveRouteTabItems(route);
            foreach (var networkSite in network.NetworkSites) 
                RemoveNetworkSiteTabItems(networkSite);
        }
    }
}
