/*
 * WPF one-way converter that gives the display name of whatever a tab reports on. Standard report
 * tabs pick one site, network, route or network site by their option number. User report tabs
 * reduce their collections to one name or a "Multiple ..." label. Other tabs are matched by type,
 * and tabs holding two items join both names with " & ". Unknown options and unmatched values give
 * "-".
 */
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{

  public class TabItemBaseToSiteNetworkNameConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      StandardReportTabItem standardReportTabItem = value as StandardReportTabItem;

      UserReportTabItem userReportTabItem = value as UserReportTabItem;

      // Return the appropriate site/network/route name based on the standard report option
      if (standardReportTabItem != null)
      {
        // The object read depends on this option, so the matching property (Site, Network, Route
        // or NetworkSite) must be set, as no null check is made before reading Name.
        int option = standardReportTabItem.StandardReportOption;

        switch (option)
        {
          case 1:
            return standardReportTabItem.Site.Name;

          case 2:
            return standardReportTabItem.Network.Name;

          case 3:
            return standardReportTabItem.Route.Name;

          case 4:
            return standardReportTabItem.Network.Name;

          case 5:
            return standardReportTabItem.NetworkSite.Name;

          case 6:
          case 8:
            return "-";

          // Options 4, 7 and 9 all show the network name, like option 2; options 6 and 8 show only
          // a dash.
          case 7:
          case 9:
            return standardReportTabItem.Network.Name;

          default:
            return "-";
        }
      }

      // Return the appropriate site/network/route name based on the user report option
      if (userReportTabItem != null)
      {
        int option = userReportTabItem.UserReportOption;

        switch (option)
        {
          case 1:
            // A single item shows its own name; any other count, including zero, shows the plural
            // label. For example, one site named "North" gives "North", while three sites give
            // "Multiple Sites".
            return userReportTabItem.Sites.Count() == 1 ? userReportTabItem.Sites.FirstOrDefault().Name : "Multiple Sites";

          case 2:
            return userReportTabItem.Networks.Count() == 1 ? userReportTabItem.Networks.FirstOrDefault().Name : "Multiple Networks";

          case 3:
            return userReportTabItem.Routes.Count() == 1 ? userReportTabItem.Routes.FirstOrDefault().Name : "Multiple Routes";

          case 4:
            return userReportTabItem.Networks.Count() == 1 ? userReportTabItem.Networks.FirstOrDefault().Name : "Multiple Networks";

          case 5:
            return userReportTabItem.NetworkSites.Count() == 1 ? userReportTabItem.NetworkSites.FirstOrDefault().Name : "Multiple Network Sites";

          case 6:
            // Option 6 reads NetworkSites, the same collection and label as option 5.
            return userReportTabItem.NetworkSites.Count() == 1 ? userReportTabItem.NetworkSites.FirstOrDefault().Name : "Multiple Network Sites";

          default:
            return "-";
        }
      }

      // Return the appropriate site/network/route name based on the tab item type
      switch (value)
      {
        // Cases are tried top to bottom and the first match wins, so if one tab type derives from
        // another, the earlier case decides the name.
        case SiteBasedTabItem singleSiteBasedTabItem:
          return singleSiteBasedTabItem.Site.Name;

        case NetworkSiteOutputBasedTabItem singleNetworkSiteOutputBasedTabItem:
          // This shows the name of the site inside the network site, whereas the next case shows
          // the network site's own name.
          return singleNetworkSiteOutputBasedTabItem.NetworkSite.Site.Name;

        case NetworkSite_SiteOutputBasedTabItem singleSiteNetworkSiteOutputBasedTabItem:
          // Joins two names, for example a network site "Hub" and a site "East" give "Hub & East".
          return singleSiteNetworkSiteOutputBasedTabItem.NetworkSite.Name + " & " + singleSiteNetworkSiteOutputBasedTabItem.Site.Name;

        case TwoNetworkSiteOutputBasedTabItem twoNetworkSiteOutputBasedTabItem:
          return twoNetworkSiteOutputBasedTabItem.NetworkSite.Name + " & " + twoNetworkSiteOutputBasedTabItem.NetworkSite2.Name;

        case NetworkBasedTabItem singleNetworkBasedTabItem:
          return singleNetworkBasedTabItem.Network.Name;

        case RouteBasedTabItem singleRouteBasedTabItem:
          return singleRouteBasedTabItem.Route.Name;

        case ProjectBasedTabItem projectBasedTabItem:
          return projectBasedTabItem.Project.Name;

        case TwoSiteBasedTabItem twoSiteBasedTabItem:
          return twoSiteBasedTabItem.Site.Name + " & " + twoSiteBasedTabItem.Site2.Name;

        case TwoNetworkBasedTabItem twoNetworkBasedTabItem:
          return twoNetworkBasedTabItem.Network.Name + " & " + twoNetworkBasedTabItem.Network2.Name;

        case TwoRouteBasedTabItem twoRouteBasedTabItem:
          return twoRouteBasedTabItem.Route.Name + " & " + twoRouteBasedTabItem.Route2.Name;
      }

      // Fallback - Return "-" if no other case matches
      return "-";
    }


    /// <summary>
    /// Converting a name back to a tab is not possible, so any two-way binding that tries it
    /// throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
