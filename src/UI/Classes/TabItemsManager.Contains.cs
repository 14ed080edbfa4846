/*
 * Checks whether the tab collection already holds a tab for a given subject. Every method only
 * reads _CollectionRO. OfType<T> narrows it to one tab kind (derived types included), and Any
 * returns true as soon as one tab matches every key passed in. An empty collection gives false.
 * The site, network, route and movement-class overloads for user reports add more keys to the same
 * pattern, and all of them ignore tabs flagged IsAllInOne.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;
using AlroVex.SI.UI.TreeItems;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace AlroVex.SI.UI.Classes
{
  public partial class TabItemsManager
  {
    /// <summary>
    /// Only the tree item is compared, so two T tabs for the same tree item in different contexts
    /// count as the same.
    /// </summary>
    public bool Contains<T>(TreeItemBase treeItem) where T : TabItemBase
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t => t.TreeItem == treeItem));
    }

    /// <summary>
    /// This is not generic, so it searches every SiteBasedTabItem. The site is compared first, and
    /// the tree item is only checked when the site matches.
    /// </summary>
    public bool Contains(Site site, TreeItemBase treeItem)
    {
      return _CollectionRO.OfType<SiteBasedTabItem>().Any<SiteBasedTabItem>((Func<SiteBasedTabItem, bool>) (t =>
      {
        if (t.Site != site)
          return false;
        return t.TreeItem == treeItem;
      }));
    }

    public bool Contains(Network network, TreeItemBase treeItem)
    {
      return _CollectionRO.OfType<NetworkBasedTabItem>().Any<NetworkBasedTabItem>((Func<NetworkBasedTabItem, bool>) (t =>
      {
        if (t.Network != network)
          return false;
        return t.TreeItem == treeItem;
      }));
    }

    /// <summary>
    /// A tab matches on its Leg alone. No site or network is taken into account.
    /// </summary>
    public bool Contains<T>(Leg leg) where T : LegBasedTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t => t.Leg == leg));
    }

    public bool Contains<T>(Site site) where T : SiteBasedTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t => t.Site == site));
    }

    public bool Contains<T>(Network network) where T : NetworkBasedTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t => t.Network == network));
    }

    public bool Contains<T>(NetworkSite networkSite) where T : NetworkSiteOutputBasedTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t => t.NetworkSite == networkSite));
    }

    /// <summary>
    /// Both keys must match. A tab for the same network site but a different route gives false.
    /// </summary>
    public bool Contains<T>(NetworkSite networkSite, Route route) where T : NetworkSiteOutputBasedTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (t.NetworkSite != networkSite)
          return false;
        return t.Route == route;
      }));
    }

    /// <summary>
    /// The pair is ordered: leg1 is compared with Leg1 and leg2 with Leg2. So a tab opened for (A,
    /// B) does not match a query for (B, A).
    /// </summary>
    public bool Contains<T>(NetworkLeg leg1, NetworkLeg leg2) where T : NetworkLegConnectionBasedTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (t.Leg1 != leg1)
          return false;
        return t.Leg2 == leg2;
      }));
    }

    /// <summary>
    /// This skips OfType and searches tabs of every CLR type by their TabItemType value, so any tab
    /// reporting that value counts.
    /// </summary>
    public bool Contains(TabItems.TabItems tabItemType)
    {
      return _CollectionRO.Any<TabItemBase>((Func<TabItemBase, bool>) (t => t.TabItemType == tabItemType));
    }

    /// <summary>
    /// A project can have one summary tab per option. The same project with option 1 and option 2
    /// are treated as distinct.
    /// </summary>
    public bool Contains<T>(Project project, int projectSummaryOption) where T : ProjectSummaryTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (t.Project != project)
          return false;
        return t.ProjectSummaryOption == projectSummaryOption;
      }));
    }

    /// <summary>
    /// The last step rejects IsAllInOne tabs. A combined report with the same project, option and
    /// template therefore does not count as this single report being open.
    /// </summary>
    public bool Contains<T>(
      Project project,
      int userReportOption,
      UserReportTemplate template)
      where T : UserReportTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (t.UserReportOption != userReportOption || t.Project != project || t.SelectedTemplate != template)
          return false;
        return !t.IsAllInOne;
      }));
    }

    /// <summary>
    /// This is the same as the overload above, except that MovementClass must also equal movClass.
    /// </summary>
    public bool Contains<T>(
      Project project,
      int userReportOption,
      UserReportTemplate template,
      int movClass)
      where T : UserReportTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (t.UserReportOption != userReportOption || t.Project != project || t.SelectedTemplate != template || t.MovementClass != movClass)
          return false;
        return !t.IsAllInOne;
      }));
    }

    /// <summary>
    /// The site only has to be one of the tab's Sites. A tab covering sites A and B matches a query
    /// for A or for B. Here IsAllInOne is tested inside the condition rather than negated in the
    /// return, but the outcome is the same.
    /// </summary>
    public bool Contains<T>(
      Project project,
      int userReportOption,
      UserReportTemplate template,
      Site site)
      where T : UserReportTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (!t.Sites.Any<Site>((Func<Site, bool>) (i => i == site)) || t.UserReportOption != userReportOption || t.Project != project || t.SelectedTemplate != template || t.IsAllInOne)
          return false;
        return true;
      }));
    }

    /// <summary>
    /// This combines site membership with an exact movement class. Both must hold, and IsAllInOne
    /// tabs are still excluded.
    /// </summary>
    public bool Contains<T>(
      Project project,
      int userReportOption,
      UserReportTemplate template,
      int movClass,
      Site site)
      where T : UserReportTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (!t.Sites.Any<Site>((Func<Site, bool>) (i => i == site)) || t.UserReportOption != userReportOption || t.Project != project || t.SelectedTemplate != template || t.MovementClass != movClass)
          return false;
        return !t.IsAllInOne;
      }));
    }

    /// <summary>
    /// This works like the site overload, but membership is tested against the tab's Networks list.
    /// </summary>
    public bool Contains<T>(
      Project project,
      int userReportOption,
      UserReportTemplate template,
      Network Network)
      where T : UserReportTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (!t.Networks.Any<Network>((Func<Network, bool>) (i => i == Network)) || t.UserReportOption != userReportOption || t.Project != project || t.SelectedTemplate != template || t.IsAllInOne)
          return false;
        return true;
      }));
    }

    /// <summary>
    /// This is network membership plus an exact movement class. IsAllInOne tabs never match.
    /// </summary>
    public bool Contains<T>(
      Project project,
      int userReportOption,
      UserReportTemplate template,
      int movClass,
      Network Network)
      where T : UserReportTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (!t.Networks.Any<Network>((Func<Network, bool>) (i => i == Network)) || t.UserReportOption != userReportOption || t.Project != project || t.SelectedTemplate != template || t.MovementClass != movClass)
          return false;
        return !t.IsAllInOne;
      }));
    }

    /// <summary>
    /// Route membership is tested against the tab's Routes list. A tab covering several routes
    /// matches any one of them.
    /// </summary>
    public bool Contains<T>(
      Project project,
      int userReportOption,
      UserReportTemplate template,
      Route Route)
      where T : UserReportTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (!t.Routes.Any<Route>((Func<Route, bool>) (i => i == Route)) || t.UserReportOption != userReportOption || t.Project != project || t.SelectedTemplate != template || t.IsAllInOne)
          return false;
        return true;
      }));
    }

    /// <summary>
    /// This is route membership plus an exact movement class. A matching IsAllInOne tab still gives
    /// false.
    /// </summary>
    public bool Contains<T>(
      Project project,
      int userReportOption,
      UserReportTemplate template,
      int movClass,
      Route Route)
      where T : UserReportTabItem
    {
      return _CollectionRO.OfType<T>().Any<T>((Func<T, bool>) (t =>
      {
        if (!t.Routes.Any<Route>((Func<Route, bool>) (i => i == Route)) || t.UserReportOption != userReportOption || t.Project != project || t.SelectedTemplate != template || t.MovementClass != movClass)
          return false;
        return !t.IsAllInOne;
      }));
    }
  }
}
