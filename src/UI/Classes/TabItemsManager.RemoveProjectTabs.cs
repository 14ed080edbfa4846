using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;

namespace AlroVex.SI.UI.Classes;

public partial class TabItemsManager
{
    //--------------------------------------------------------------
    // Site

    /// <summary>
    /// Remove all existing tabs (except Project Summary) associated with specified Site
    /// </summary>
    /// <param name="site"></param>
    public void RemoveSiteOutputTabs(Site site)
    {
        foreach (SiteBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<SiteBasedTabItem>().Where(t => t.Site == site))
        {
            t.Remove();
        }

        // Comparison tabs are closed when the site appears on either side, since the comparison
        // cannot be shown with one side gone.
        foreach (TwoSiteBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<TwoSiteBasedTabItem>().Where(t => t.Site == site || t.Site2 == site))
        {
            t.Remove();
        }

        foreach (StandardReportTabItem t in MainWindow.Mw.TabProject.Items.OfType<StandardReportTabItem>().Where(t => t.Site == site))
        {
            t.Remove();
        }

        // Only summaries whose Sites list holds this site are touched. The "== true" turns a null
        // Sites list into false, so those summaries are skipped rather than reloaded.
        foreach (ProjectSummaryTabItem t in MainWindow.Mw.TabProject.Items.OfType<ProjectSummaryTabItem>()
                     .Where(t => t.Sites?.Contains(site) == true))
        {
            // The summary is reloaded first, and Sites is checked only afterwards. This order
            // matters because the test below must read the list as it stands after the reload.
            t.LoadFile();

            // If project summary report has no sites, remove it!
            if (t.Sites == null)
            {
                t.Remove();
            }
        }
    }

    /// <summary>
    /// Remove tabs with a given volume bin.
    /// </summary>
    /// <param name="bin"></param>
    public void RemoveOutputTabsForVolumeBin(SiteVolumeBin bin)
    {
        // Only standard reports refer to a volume bin, so no other tab type is checked.
        foreach (StandardReportTabItem t in MainWindow.Mw.TabProject.Items.OfType<StandardReportTabItem>().Where(t => t.SiteVolumeBin == bin))
        {
            t.Remove();
        }
    }

    /// <summary>
    /// Remove specified Site from any existing Comparison tabs
    /// </summary>
    /// <param name="site"></param>
    public void RemoveSiteFromComparisonTabs(Site site)
    {
        foreach (InputReportTabItem t in MainWindow.Mw.TabProject.Items.OfType<InputReportTabItem>().Where(x => x.Site == site))
        {
            t.Remove();
        }

        // Input comparisons likewise close when the site is either of the two compared sites.
        foreach (InputComparisonTabItem t in MainWindow.Mw.TabProject.Items.OfType<InputComparisonTabItem>().Where(x => x.Site == site || x.Site2 == site))
        {
            t.Remove();
        }
    }

    /// <summary>
    /// Remove tabs for a given site and/or networks
    /// </summary>
    /// <param name="site"></param>
    /// <param name="networks"></param>
    public void RemoveOutputTabs(Site site, List<Network> networks)
    {
        foreach (OutputsetBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<OutputsetBasedTabItem>().Where(t => t.Site == site))
        {
            t.Remove();
        }

        foreach (TwoOutputsetBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<TwoOutputsetBasedTabItem>()
                     .Where(t => t.Site == site || t.Site2 == site))
        {
            t.Remove();
        }

        // Unlike RemoveSiteOutputTabs, which closes every standard report for the site, this
        // closes only the reports flagged as output reports.
        foreach (StandardReportTabItem t in MainWindow.Mw.TabProject.Items.OfType<StandardReportTabItem>().Where(t => t.IsOutputReport)
                     .Where(t => t.Site == site))
        {
            t.Remove();
        }

        // A null networks list is allowed and means only the site's tabs are closed. Each network
        // also goes through the full network cleanup, project summaries included.
        if (networks != null)
        {
            foreach (Network network in networks)
            {
                RemoveOutputTabs(network);
            }
        }
    }

    /// <summary>
    /// Remove tabs for a given network
    /// </summary>
    /// <param name="network"></param>
    public void RemoveOutputTabs(Network network)
    {
        foreach (NetworkBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<NetworkBasedTabItem>().Where(t => t.Network == network))
        {
            t.Remove();
        }

        // A two-network tab is closed when the network is on either side.
        foreach (TwoNetworkBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<TwoNetworkBasedTabItem>()
                     .Where(t => t.Network == network || t.Network2 == network))
        {
            t.Remove();
        }

        foreach (StandardReportTabItem t in MainWindow.Mw.TabProject.Items.OfType<StandardReportTabItem>().Where(t => t.Network == network))
        {
            t.Remove();
        }

        // Remove this network from project summaries
        // If this network is no longer referenced, remove it
        foreach (ProjectSummaryTabItem t in MainWindow.Mw.TabProject.Items.OfType<ProjectSummaryTabItem>()
                     .Where(t => t.Networks?.Contains(network) == true))
        {
            t.LoadFile();

            // If project summary report has no networks, remove it!
            if (t.Networks == null)
            {
                t.Remove();
            }
        }
    }

    //--------------------------------------------------------------
    // Network

    /// <summary>
    /// Remove tabs for a given network
    /// </summary>
    /// <param name="network"></param>
    public void RemoveInputTabs(Network network)
    {
        foreach (NetworkInputTabItem t in MainWindow.Mw.TabProject.Items.OfType<NetworkInputTabItem>().Where(t => t.Network == network))
        {
            t.Remove();
        }

        // A network input comparison is closed when the network is on either side.
        foreach (NetworkInputComparisonTabItem t in MainWindow.Mw.TabProject.Items.OfType<NetworkInputComparisonTabItem>()
                     .Where(t => t.Network == network || t.Network2 == network))
        {
            t.Remove();
        }
    }

    /// <summary>
    /// Remove tabs for the network and site
    /// </summary>
    /// <param name="networkSite"></param>
    public void RemoveOutputTabs(NetworkSite networkSite)
    {
        foreach (NetworkSite_SiteOutputBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<NetworkSite_SiteOutputBasedTabItem>().Where(t => t.NetworkSite == networkSite))
        {
            t.Remove();
        }

        // A two-NetworkSite tab is closed when the network site is on either side.
        foreach (TwoNetworkSiteOutputBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<TwoNetworkSiteOutputBasedTabItem>()
                     .Where(t => t.NetworkSite == networkSite || t.NetworkSite2 == networkSite))
        {
            t.Remove();
        }
    }

    /// <summary>
    /// Remove tabs for site and networks
    /// </summary>
    /// <param name="isNetworkSiteFirst"></param>
    public void RemoveOutputTabs(Site site, NetworkSite networkSite, bool isNetworkSiteFirst)
    {
        // Removes only NetworkSite tabs built on this networkSite, based on orientation. If a
        // tab's order flag matches isNetworkSiteFirst, it goes when its Site differs from site. If
        // the flag is the opposite, it goes when its Site equals site.
        foreach (NetworkSite_SiteOutputBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<NetworkSite_SiteOutputBasedTabItem>()
                     .Where(t => t.NetworkSite == networkSite && ((t.IsNetworkSiteFirst == isNetworkSiteFirst && t.Site != site)
                                                                  || (t.IsNetworkSiteFirst != isNetworkSiteFirst && t.Site == site))))
        {
            t.Remove();
        }
    }

    /// <summary>
    /// Remove tabs for a given route
    /// </summary>
    /// <param name="route"></param>
    public void RemoveInputTabs(Route route)
    {
        foreach (RouteBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<RouteBasedTabItem>().Where(t => t.Route == route))
        {
            t.Remove();
        }

        // A two-route tab is closed when the route is on either side.
        foreach (TwoRouteBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<TwoRouteBasedTabItem>()
                     .Where(t => t.Route == route || t.Route2 == route))
        {
            t.Remove();
        }
    }

    /// <summary>
    /// Remove tabs for a given route
    /// </summary>
    /// <param name="route"></param>
    public void RemoveOutputTabs(Route route)
    {
        // Unlike RemoveInputTabs(Route), only single-route tabs are closed here. Two-route tabs
        // stay open.
        foreach (RouteBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<RouteBasedTabItem>().Where(t => t.Route == route))
        {
            t.Remove();
        }
    }

    /// <summary>
    /// Remove tabs for a given CCG
    /// </summary>
    /// <param name="ccg"></param>
    public void RemoveOutputTabs(NetworkCCG ccg)
    {
        foreach (NetworkCCGBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<NetworkCCGBasedTabItem>().Where(t => t.NetworkCCG == ccg))
        {
            t.Remove();
        }
    }

    /// <summary>
    /// Remove tabs for a given network and CCG
    /// </summary>
    /// <param name="network"></param>
    /// <param name="ccg"></param>
    public void RemoveOutputTabs(Network network, NetworkCCG ccg)
    {
        // Every route output tab of this network is closed, not just those for the given CCG.
        foreach (NetworkRouteOutputBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<NetworkRouteOutputBasedTabItem>()
                     .Where(t => t.Network == network))
        {
            t.Remove();
        }

        foreach (TwoNetworkRouteOutputBasedTabItem t in MainWindow.Mw.TabProject.Items.OfType<TwoNetworkRouteOutputBasedTabItem>()
                     .Where(t => t.Network == network))
        {
            t.Remove();
        }

        // A standard report must match both the network and the CCG to be closed. The route output
        // tabs above are matched on the network alone, whatever the CCG.
        foreach (StandardReportTabItem t in MainWindow.Mw.TabProject.Items.OfType<StandardReportTabItem>().Where(t => t.Network == network)
                     .Where(t => t.NetworkRoute == ccg))
        {
            t.Remove();
        }
    }
}
