/*
 * Supplies sort keys and ordering for the project summary's entity tables. Each small selector
 * looks up the sorting field chosen for one table in sortingSettings and passes it, with the
 * entity, to the matching getSortFieldBy* method. AlphanumericComparer then orders the keys those
 * methods return. The static constructor registers the Sites, Networks, Routes and NetworkSites
 * dependency properties, whose change callbacks forward to per-instance handlers, and creates the
 * SortTable routed command.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.TabItems {
public partial class ProjectSummaryTabItem : ProjectBasedTabItem {

    /// <summary>
    /// The static constructor registers the entity dependency properties and the SortTable command once
    /// per type, before any instance reads them.
    /// </summary>
    static ProjectSummaryTabItem() {
        // Entity type dependency properties
        SitesProperty = DependencyProperty.Register("Sites", typeof(IEnumerable<Site>), typeof(ProjectSummaryTabItem), new UIPropertyMetadata(null, (s, e) => ((ProjectSummaryTabItem)s).SitesPropertyChanged(e)));
        // Like Sites, each callback casts the sender back to ProjectSummaryTabItem, so the
        // per-instance handler runs on the control whose property changed; the default value is
        // null until a collection is assigned.
        NetworksProperty = DependencyProperty.Register("Networks", typeof(IEnumerable<SI.Data.Network>), typeof(ProjectSummaryTabItem), new UIPropertyMetadata(null, (s, e) => ((ProjectSummaryTabItem)s).NetworksPropertyChanged(e)));
        RoutesProperty = DependencyProperty.Register("Routes", typeof(IEnumerable<SI.Data.Route>), typeof(ProjectSummaryTabItem), new UIPropertyMetadata(null, (s, e) => ((ProjectSummaryTabItem)s).RoutesPropertyChanged(e)));
        NetworkSitesProperty = DependencyProperty.Register("NetworkSites", typeof(IEnumerable<NetworkSite>), typeof(ProjectSummaryTabItem), new UIPropertyMetadata(null, (s, e) => ((ProjectSummaryTabItem)s).NetworkSitesPropertyChanged(e)));

        // Custom commands
        SortTableCommand = new RoutedCommand("SortTable", typeof(ProjectSummaryTabItem));
    }

    #region GetSortField
    /// <summary>
    /// Intersection and IntersectionAnnual selectors both read the "Site" entry, and the two
    /// SitesAnnual selectors both read "SiteAnnual", so each pair sorts on the same chosen field.
    /// </summary>
    private Object getSortFieldIntersection_Sites(Site i) { return getSortFieldBySite(i, sortingSettings["Site"].sortingField, false); }
    private Object getSortFieldIntersectionAnnual_Sites(Site i) { return getSortFieldBySite(i, sortingSettings["Site"].sortingField, false); }
    private Object getSortFieldIntersectionAnnual_SitesAnnual(Site i) { return getSortFieldBySite(i, sortingSettings["SiteAnnual"].sortingField, false); }
    private Object getSortFieldIntersectionHourly_SitesAnnual(Site i) { return getSortFieldBySite(i, sortingSettings["SiteAnnual"].sortingField, false); }

    /// <summary>
    /// Same pairing for networks: "Network" serves the first two selectors and "NetworkAnnual" the
    /// last two.
    /// </summary>
    private Object getSortFieldIntersection_Networks(SI.Data.Network i) { return getSortFieldByNetwork(i, sortingSettings["Network"].sortingField, false); }
    private Object getSortFieldIntersectionAnnual_Networks(SI.Data.Network i) { return getSortFieldByNetwork(i, sortingSettings["Network"].sortingField, false); }
    private Object getSortFieldIntersectionAnnual_NetworksAnnual(SI.Data.Network i) { return getSortFieldByNetwork(i, sortingSettings["NetworkAnnual"].sortingField, false); }
    private Object getSortFieldIntersectionHourly_NetworksAnnual(SI.Data.Network i) { return getSortFieldByNetwork(i, sortingSettings["NetworkAnnual"].sortingField, false); }

    /// <summary>
    /// Same pairing for routes, keyed by "Route" and "RouteAnnual".
    /// </summary>
    private Object getSortFieldIntersection_Routes(SI.Data.Route i) { return getSortFieldByRoute(i, sortingSettings["Route"].sortingField, false); }
    private Object getSortFieldIntersectionAnnual_Routes(SI.Data.Route i) { return getSortFieldByRoute(i, sortingSettings["Route"].sortingField, false); }
    private Object getSortFieldIntersectionAnnual_RoutesAnnual(SI.Data.Route i) { return getSortFieldByRoute(i, sortingSettings["RouteAnnual"].sortingField, false); }
    private Object getSortFieldIntersectionHourly_RoutesAnnual(SI.Data.Route i) { return getSortFieldByRoute(i, sortingSettings["RouteAnnual"].sortingField, false); }

    private Object getSortFieldIntersection_NetworkSites(NetworkSite i) { return getSortFieldByNetworkSite(i, sortingSettings["NetworkSite"].sortingField, false); }
    private Object getSortFieldIntersectionAnnual_NetworkSites(NetworkSite i) { return getSortFieldByNetworkSite(i, sortingSettings["NetworkSite"].sortingField, false); }
    /// <summary>
    /// Only the two NetworkSiteAnnual selectors pass true as the last argument; every other
    /// selector in this region passes false.
    /// </summary>
    private Object getSortFieldIntersectionAnnual_NetworkSitesAnnual(NetworkSite i) { return getSortFieldByNetworkSite(i, sortingSettings["NetworkSiteAnnual"].sortingField, true); }
    private Object getSortFieldIntersectionHourly_NetworkSitesAnnual(NetworkSite i) { return getSortFieldByNetworkSite(i, sortingSettings["NetworkSiteAnnual"].sortingField, true); }
    #endregion

    #region Classes
    private partial class CellSortInfo {
        /// <summary>
        /// Integer passed unchanged to the getSortFieldBy* methods to pick which value of the
        /// entity becomes the sort key.
        /// </summary>
        public Int32 sortingField { get; set; }
        private String sortingMode;
    }

    /// <summary>
    /// For sorting Site names
    /// </summary>
    public class AlphanumericComparer : System.Collections.Generic.IComparer<Object> {
        /// <summary>
        /// Two strings are compared with the Windows logical string comparison, so digit runs
        /// compare by numeric value, e.g. "Site2" sorts before "Site10", where plain ordinal
        /// comparison would put "Site10" first; other keys use their own IComparable ordering.
        /// </summary>
        public Int32 Compare(Object o1, Object o2) {
            // A null key is neither a String nor IComparable, so any pair containing null returns
            // 0 and is treated as equal.
            if ((o1 is String) && (o2 is String))
                return StrCmpLogicalW(o1 as String, o2 as String);
            else if ((o1 is IComparable) && (o2 is IComparable))
                return (o1 as IComparable).CompareTo(o2);
            else
                return 0;
        }
    }
    #endregion
}
}
