/*
 * Maps each tab item to the group header that a collection view files it under. The header is
 * usually a TabGroupItem built from the item's network, site, bin or tab header data. TabGroupItem
 * equality compares only Id and Name, so items that yield the same pair land in one group whatever
 * icon each carries. GroupingOption only changes the result for network-site standard reports,
 * where it picks a site or a network header. Cases the code does not handle return the string
 * "Unknown", which equals itself by value and so gathers every such item into a single group.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Represents an object that can be used to describe the groups of items in a collection view.
/// </summary>
public class TabItemsGroupDescription : GroupDescription
{
    /// <summary>
    /// The grouping option
    /// </summary>
    private ManageTabsGroupingOptions groupingOption;

    /// <summary>
    /// Gets or sets the grouping option.
    /// </summary>
    /// <value>The grouping option.</value>
    public ManageTabsGroupingOptions GroupingOption
    {
        get => groupingOption;
        // The setter only stores the value and raises no change notification, so existing groups
        // keep their headers until group names are requested again.
        set => groupingOption = value;
    }

    /// <summary>
    /// Constructor. Sets the default grouping option to group by sites first.
    /// </summary>
    public TabItemsGroupDescription()
    {
        // With this default, network-site standard reports are grouped under their site, or their
        // CCG, until the option is changed.
        groupingOption = ManageTabsGroupingOptions.SitesFirst;
    }

    /// <summary>
    /// When implemented in a derived class, returns the group name that is based on the specified item.
    /// </summary>
    /// <param name="item">An item that belongs to a collection being grouped.</param>
    /// <param name="level">The level of the group.</param>
    /// <param name="culture">The culture information to use while comparing.</param>
    /// <returns>
    /// A name that is based on the specified item.
    /// </returns>
    public override object GroupNameFromItem(object item, int level, CultureInfo culture)
    {
        // The type tests run in this order and the first match wins, so an item matching several
        // of these types takes the earliest branch; TabItemBase comes last as the most general
        // case.
        if (item is StandardReportTabItem standardReportTabItem)
        {
            var standardReportOption = standardReportTabItem.StandardReportOption;
            // The default label is listed first, but C# does not match cases by position, so only
            // options with no case of their own reach it.
            switch (standardReportOption)
            {
                default:
                    return "Unknown";
                case StandardReportType.Network:
                    var netWork = standardReportTabItem.Network;
                    return new TabGroupItem(netWork.NetworkID, netWork.Name, SvgHelper.GetNetworkTypeIcon(netWork.NetworkType));
                case StandardReportType.Site:
                    var intersetion = standardReportTabItem.Site;
                    return new TabGroupItem(intersetion.Intersectionid, intersetion.Name, SvgHelper.GetSiteTypeIcon(intersetion.Sitetype));
                case StandardReportType.NetworkSite:
                    var networkSite = standardReportTabItem.NetworkSite;
                    // SitesFirst groups CCG reports under their CCG with a fixed icon; all other
                    // network-site reports go under their site.
                    if (GroupingOption == ManageTabsGroupingOptions.SitesFirst)
                    {
                        if (standardReportTabItem.isCCGReport)
                        {
                            return new TabGroupItem(networkSite.NetworkCCG.NetworkCCGID, networkSite.NetworkCCG.Name, SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Project Pane/PANE_CCG 19.svg"));
                        }

                        // The Id comes from the site, but the Name comes from the network site, so
                        // two network sites on the same site with different names form separate
                        // groups.
                        return new TabGroupItem(networkSite.Site.Intersectionid, networkSite.Name, SvgHelper.GetSiteTypeIcon(networkSite.Site.Sitetype));
                    }

                    if (GroupingOption == ManageTabsGroupingOptions.NetworksFirst)
                    {
                        return new TabGroupItem(networkSite.Network.NetworkID, networkSite.Network.Name, SvgHelper.GetNetworkTypeIcon(networkSite.Network.NetworkType));
                    }

                    // Reached when GroupingOption is neither SitesFirst nor NetworksFirst.
                    return "Unknown";
                case StandardReportType.Route:
                    var route = standardReportTabItem.Route;
                    var routeNetwork = standardReportTabItem.Route.Network;
                    // Route reports are grouped under the route's network and carry no icon.
                    return new TabGroupItem(routeNetwork.NetworkID, routeNetwork.Name, null);
                case StandardReportType.VolumeBin:
                    var networkSiteA = standardReportTabItem.Network;
                    return new TabGroupItem(networkSiteA.NetworkID, networkSiteA.Name, null);
                // Both options produce the same network header, so reports of either kind for one
                // network share a group.
                case StandardReportType.NetworkSite_All: case StandardReportType.NetworkSite_Movements:
                    var siteNetwork = standardReportTabItem.Network;
                    return new TabGroupItem(siteNetwork.NetworkID, siteNetwork.Name, SvgHelper.GetNetworkTypeIcon(siteNetwork.NetworkType));
                case StandardReportType.SiteVolumeBin:
                    var siteVolumeBin = standardReportTabItem.SiteVolumeBin;
                    // Each bin gets its own group from its ID and Name, with a fixed bin icon.
                    return new TabGroupItem(siteVolumeBin.ID, siteVolumeBin.Name, SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Project Pane/VOLUMES_Site Bin 19.svg"));
                case StandardReportType.AssignVolumeBin:
                    var assignVolumeBin = standardReportTabItem.AssignVolumeBin;
                    return new TabGroupItem(assignVolumeBin.ID, assignVolumeBin.Name, SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Project Pane/VOLUMES_Assign Bin 19.svg"));
                }
        }
        else if (item is SiteBasedTabItem siteBasedTabItem)
        {
            var intersetion = siteBasedTabItem.Site;
            return new TabGroupItem(intersetion.Intersectionid, intersetion.Name, SvgHelper.GetSiteTypeIcon(intersetion.Sitetype));
        }
        else if (item is NetworkSite_SiteOutputBasedTabItem networkSiteOutputBasedTabItem)
        {
            var tabHeader = networkSiteOutputBasedTabItem.Header as TabHeaderViewModel;
            // The Id joins both data item IDs with " & "; for IDs "A" and "B" it is "A & B". The
            // name is always "Multi Site", so each pair of sites forms its own group.
            return new TabGroupItem(tabHeader.DataItem1ID + " & " + tabHeader.DataItem2ID, "Multi Site", tabHeader.Icon);
        }
        else if (item is NetworkBasedTabItem networkBasedTabItem)
        {
            var network = networkBasedTabItem.Network;
            return new TabGroupItem(network.NetworkID, network.Name, SvgHelper.GetNetworkTypeIcon(network.NetworkType));
        }
        else if (item is UserReportTabItem userReportTabItem)
        {
            var userReportOption = userReportTabItem.UserReportOption;
            switch (userReportOption)
            {
                case UserReportType.SiteReport:
                    // User report headers use an empty Id and a fixed name. SiteReport and
                    // NetworkSiteReport therefore both yield ("", "Site User Reports") and share
                    // one group, even though their icons differ.
                    return new TabGroupItem("", "Site User Reports", SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE REPORTS_Site User Report 16.svg"));
                    case UserReportType.NetworkSiteReport:
                    return new TabGroupItem("", "Site User Reports", SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Site Ribbon/NETWORK SITE REPORTS_User Report 16.svg"));
                    // Network and network-by-routes user reports share the "Network User Reports"
                    // group.
                    case UserReportType.NetworkReport: case UserReportType.NetworkByRoutesReport:
                    return new TabGroupItem("", "Network User Reports", SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Ribbon/NETWORK OUTPUT_User Report 16.svg"));
                case UserReportType.RouteReport:
                    return new TabGroupItem("", "Route User Reports", SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Route Ribbon/ROUTE OUTPUT_User Report 16.svg"));
                default:
                    return "Unknown";
            }
        }
        else if (item is TabItemBase tabItemBase)
        {
            var header = tabItemBase.Header as TabHeaderViewModel;
            // MultiDataItemTab decides the header shape. A normal tab is grouped by its first data
            // item's ID and name.
            if (header.MultiDataItemTab == MultiDataItemReportType.Normal)
            {
                return new TabGroupItem(header.DataItem1ID, header.DataItem1Name, header.Icon);
            }

            if (header.MultiDataItemTab == MultiDataItemReportType.MultiSite)
            {
                // The multi-item kinds combine both IDs as in the output-based branch above and
                // differ only in their fixed name.
                return new TabGroupItem(header.DataItem1ID + " & " + header.DataItem2ID, "Multi Site", header.Icon);
            }

            if (header.MultiDataItemTab == MultiDataItemReportType.MultiNetwork)
            {
                return new TabGroupItem(header.DataItem1ID + " & " + header.DataItem2ID, "Multi Network", header.Icon);
            }

            if (header.MultiDataItemTab == MultiDataItemReportType.MultiRoute)
            {
                return new TabGroupItem(header.DataItem1ID + " & " + header.DataItem2ID, "Multi Route", header.Icon);
            }

            // Reached when the header's MultiDataItemTab matches none of the four kinds above.
            return "Unknown";
        }

        // Items of any other type fall into the shared "Unknown" group.
        return "Unknown";
    }
}
