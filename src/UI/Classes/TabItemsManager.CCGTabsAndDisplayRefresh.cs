/*
 * Finds open tabs across every tab manager of the main window and either closes them or rebuilds
 * their reports after network, CCG or site data changes. Each method walks all managers from the
 * main window's tab control, so the main window must be a MainWindow. Removal goes through each
 * manager's RemoveTabs with a predicate, and refresh calls CreateReport or RefreshReport on the
 * tabs that match.
 */
using System.Linq;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    public partial class TabItemsManager
    {
        /// <summary>
        /// Closes tabs bound to this CCG, then also closes CCG reports whose site now has no CCG at
        /// all, whichever CCG that was.
        /// </summary>
        public void RemoveNetworkCCGTabItems(NetworkCCG ccg)
        {
            foreach (TabManager tabManager in (System.Windows.Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
            {
                tabManager.RemoveTabs<NetworkCCGBasedTabItem>(t => t.NetworkCCG == ccg);
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.isCCGReport == true && t.NetworkSite != null && t.NetworkSite.NetworkCCG == null);
            }
        }

        /// <summary>
        /// Closes only CCG reports for this exact site and leaves its other tabs open.
        /// </summary>
        public void RemoveNetworkSiteInCCGTabItems(NetworkSite nwSite)
        {
            foreach (TabManager tabManager in (System.Windows.Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
                tabManager.RemoveTabs<StandardReportTabItem>(t => t.isCCGReport == true && t.NetworkSite == nwSite);
        }

        public void RefreshAllNetworkAndRouteDisplays(Network network)
        {
            foreach (TabManager tabManager in (System.Windows.Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
            {
                // Only one of the two casts succeeds for each tab, so the null-conditional chain
                // picks that tab's Network to compare with the given one.
                foreach (TabItemBase tabItem in tabManager.AllTabItems.Where(t => t is (StandardReportTabItem or NetworkInputTabItem) && ((t as StandardReportTabItem)?.Network ?? (t as NetworkInputTabItem)?.Network) == network))
                {
                    // This is null for a NetworkInputTabItem, which is why the type is checked
                    // before standardTab is used.
                    var standardTab = tabItem as StandardReportTabItem;

                    if (tabItem is NetworkInputTabItem)
                        (tabItem as NetworkInputTabItem).RefreshReport();

                    else if (standardTab.IsNetworkDisplayReport == true || standardTab.IsRouteDisplayReport == true || standardTab.ReportID == 201 || standardTab.ReportID == 301 || standardTab.ReportID == 402)
                        standardTab.CreateReport();
                }
            }
        }

        /// <summary>
        /// Ignores the network and rebuilds every site movement display in every manager; the two
        /// methods below do the same for route and signal timing bar displays.
        /// </summary>
        public void ReloadSiteMovementDisplays()
        {
            foreach (TabManager tabManager in (System.Windows.Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
                foreach (StandardReportTabItem tabItem in tabManager.AllTabItems.Where(t => t is StandardReportTabItem && (t as StandardReportTabItem).IsSiteMovementDisplayReport)) ((StandardReportTabItem)tabItem).CreateReport();
        }

        public void ReloadRouteDisplays()
        {
            foreach (TabManager tabManager in (System.Windows.Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
                foreach (StandardReportTabItem tabItem in tabManager.AllTabItems.Where(t => t is StandardReportTabItem && (t as StandardReportTabItem).IsRouteDisplayReport)) ((StandardReportTabItem)tabItem).CreateReport();
        }

        public void ReloadSignalTimingBarDisplays()
        {
            foreach (TabManager tabManager in (System.Windows.Application.Current.MainWindow as MainWindow).TabControlManager.AllTabManagers)
                foreach (StandardReportTabItem tabItem in tabManager.AllTabItems.Where(t => t is StandardReportTabItem && (t as StandardReportTabItem).IsSignalTimingBarReport)) ((StandardReportTabItem)tabItem).CreateReport();
        }
    }
}
