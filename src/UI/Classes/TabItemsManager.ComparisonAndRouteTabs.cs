/*
 * Finds or opens tabs in the shared tab manager, keyed by the data they display: one route, two
 * routes, two sites, two networks, two network sites, a network site with a site, or a CCG. Each
 * ShowOrCreate overload passes a match predicate to Tabmanager.TryGetTabs. If a tab is found, Show
 * brings it forward; otherwise a new tab is built, its keys are set, and it is added, into the
 * given TabGroup when one is passed. Create builds a route tab without looking for an existing
 * one. Two private helpers hold the order-free match rules used by the comparison overloads.
 */
using System;
using System.Linq;
using System.Windows;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;

namespace AlroVex.SI.UI.Classes
{
    public partial class TabItemsManager
    {
        #region Construction and Destruction

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds T by reflection with the constructor that fits ctorArgs, so tab types without a
        /// parameterless constructor can be used. Any exception from construction, setting the
        /// route or Add is caught and shown as a warning over the main window. The method then
        /// returns whatever result held: null if construction failed, or the already built tab if a
        /// later step failed.
        /// </summary>
        public T Create<T>(Route route, params object[] ctorArgs) where T : RouteBasedTabItem
        {
            var result = default(T);
            try
            {
                result = (T)Activator.CreateInstance(typeof(T), ctorArgs);
                result.Route = route;
                Add(result);
            }
            catch (Exception)
            {
                // The caption comes from the resource key; if no such resource exists, the as cast
                // yields a null caption.
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "The Route Displays picture could not be drawn.",
                 System.Windows.Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);                
            }
            return result; 
        }

        public T ShowOrCreate<T>(Site site1, Site site2, TabGroup tabGroup = null) where T : TwoSiteBasedTabItem, new()
        {
            // SingleOrDefault throws if more than one tab matches, so this relies on at most one
            // open tab per site pair.
            var tab = Tabmanager.TryGetTabs<T>(x => x.SitesMatch(site1, site2)).SingleOrDefault();

            if (tab != null)
                Show(tab);
            else
            {
                // The argument order decides the sides: site1 becomes Site and site2 becomes
                // Site2.
                tab = new T() { Site = site1, Site2 = site2 };
                if (tabGroup != null)
                    Add(tab, tabGroup);
                else
                    Add(tab);
            }

            return tab;
        }

        public T ShowOrCreate<T>(Site site1, Site site2, int compareOption, TabGroup tabGroup = null) where T : InputComparisonTabItem, new()
        {
            T tab;

            // Option 0 accepts only a tab whose report already uses option 0, and that tab must be
            // unique. Any other option reuses the first tab that matches the sites, whatever its
            // option. For example, if a tab for A and B exists with option 0, a call with option 2
            // returns that tab unchanged, and its option stays 0.
            if (compareOption == 0)
                tab =
                    Tabmanager.TryGetTabs<T>(
                        x =>
                            SameNumberOfLegsAndOtherSitesMatchAllowingReverseOrder<T>(x, site1, site2) &&
                            x.report.CompareOption == 0).SingleOrDefault();
            else
                tab =
                    Tabmanager.TryGetTabs<T>(
                        x => SameNumberOfLegsAndOtherSitesMatchAllowingReverseOrder<T>(x, site1, site2)).
                        FirstOrDefault();

            if (tab == null)
            {
                tab = new T { Site = site1, Site2 = site2 };
                // The option is set on the report after construction, so the new tab compares with
                // the requested option.
                tab.report.CompareOption = compareOption;
                if (tabGroup != null)
                    Add(tab, tabGroup);
                else
                    Add(tab);
            }
            else
                Show(tab);

            return tab;
        }

        public T ShowOrCreate<T>(Network network1, Network network2, TabGroup tabGroup = null) where T : TwoNetworkBasedTabItem, new()
        {
            // Uses the same rule as the site overload, but counts network sites instead of legs.
            var tab = Tabmanager.TryGetTabs<T>(x => SameNumberOfSitesAndOtherNetworksMatchAllowingReverseOrder(x, network1, network2)).SingleOrDefault();

            if (tab != null)
                Show(tab);
            else
            {
                tab = new T { Network = network1, Network2 = network2 };
                if (tabGroup != null)
                    Add(tab, tabGroup);
                else
                    Add(tab);
            }

            return tab;
        }

        public T ShowOrCreate<T>(Network network1, Network network2, int compareOption, TabGroup tabGroup = null) where T : NetworkInputComparisonTabItem, new()
        {
            T tab;

            // Follows the same split as the site comparison: option 0 needs an existing tab with
            // option 0, and other options take the first match.
            if (compareOption == 0)
                tab = Tabmanager.TryGetTabs<T>(x =>
                    SameNumberOfSitesAndOtherNetworksMatchAllowingReverseOrder(x, network1, network2) &&
                    x.CompareOption == 0).SingleOrDefault();
            else
                tab = Tabmanager.TryGetTabs<T>(x =>
                    SameNumberOfSitesAndOtherNetworksMatchAllowingReverseOrder(x, network1, network2)).FirstOrDefault();

            if (tab == null)
            {
                tab = new T { Network = network1, Network2 = network2, CompareOption = compareOption };
                if (tabGroup != null)
                    Add(tab, tabGroup);
                else
                    Add(tab);
            }
            else
                Show(tab);

            return tab;
        }

        public T ShowOrCreate<T>(NetworkSite networkSite1, NetworkSite networkSite2, TabGroup tabGroup = null) where T : TwoNetworkSiteOutputBasedTabItem, new()
        {
            var tab = Tabmanager.TryGetTabs<T>(x =>
                                    x.NetworkSitesMatch(networkSite1, networkSite2)).SingleOrDefault();

            if (tab != null)
                Show(tab);
            else
            {
                tab = new T() { NetworkSite = networkSite1, NetworkSite2 = networkSite2 };
                if (tabGroup != null)
                    Add(tab, tabGroup);
                else
                    Add(tab);
            }

            return tab;
        }

        /// <summary>
        /// isNetworkSiteFirst is part of the key, so the same pair in the other display order gets
        /// its own tab.
        /// </summary>
        public T ShowOrCreate<T>(NetworkSite networkSite, Site Site, bool isNetworkSiteFirst, TabGroup tabGroup = null)
        where T : NetworkSite_SiteOutputBasedTabItem, new()
        {
            var tab = Tabmanager.TryGetTabs<T>(x =>
                x.NetworkSitesMatch(networkSite, Site) && x.IsNetworkSiteFirst == isNetworkSiteFirst).SingleOrDefault();

            if (tab != null)
                Show(tab);
            else
            {
                tab = new T
                {
                    NetworkSite = networkSite,
                    Site = Site,
                    IsNetworkSiteFirst = isNetworkSiteFirst
                };
                if (tabGroup != null)
                    Add(tab, tabGroup);
                else
                    Add(tab);
            }

            return tab;
        }

        public T ShowOrCreate<T>(Route route) where T : RouteBasedTabItem, new()
        {
            // The predicate holds only when ContainsDifferentRoute returns false; a null from the
            // conditional access compares unequal to false. Because T derives from
            // RouteBasedTabItem, the cast succeeds for every non-null tab.
            var tab = Tabmanager.TryGetTabs<T>(x => (x as RouteBasedTabItem)?.ContainsDifferentRoute(route) == false)
                .SingleOrDefault();

            if (tab != null)
                Show(tab);
            else
            {
                // Unlike the two-item overloads, this overload takes no TabGroup and always uses
                // the plain Add.
                tab = new T { Route = route };
                Add(tab);
            }
            
            return tab;
        }

        public T ShowOrCreate<T>(Route route, params object[] ctorArgs) where T : RouteBasedTabItem
        {
            var tab = Tabmanager.TryGetTabs<T>(x => (x as RouteBasedTabItem)?.ContainsDifferentRoute(route) == false)
                .SingleOrDefault();

            if (tab != null)
                Show(tab);
            else
            {
                // There is no catch here, unlike Create, so a missing constructor or a failing one
                // throws to the caller.
                tab = (T)Activator.CreateInstance(typeof(T), ctorArgs);
                tab.Route = route;
                Add(tab);
            }
            
            return tab;
        }

        public T ShowOrCreate<T>(Route route1, Route route2, TabGroup tabGroup = null) where T : TwoRouteBasedTabItem, new()
        {
            var tab = Tabmanager.TryGetTabs<T>(x => x.RoutesMatch(route1, route2)).SingleOrDefault();

            if (tab != null)
                Show(tab);
            else
            {
                tab = new T { Route = route1, Route2 = route2 };
                if (tabGroup != null)
                    Add(tab, tabGroup);
                else
                    Add(tab);
            }

            return tab;
        }

        public T ShowOrCreate<T>(NetworkCCG ccg) where T : NetworkCCGBasedTabItem, new()
        {
            // Tabs are matched to the CCG with ==, and at most one match is expected.
            var tab = Tabmanager.TryGetTabs<T>(x => x.NetworkCCG == ccg).SingleOrDefault();

            if (tab != null)
                Show(tab);
            else
            {
                tab = new T { NetworkCCG = ccg };
                Add(tab);
            }
            
            return tab;
        }


        // this method gets TabItem or throws an Exception, if more than one item fitting "clause"
        public T TryFindTabItem<T>(Func<T, bool> clause) where T : TabItemBase
        {
            // The query result is enumerated up to three times (Any, Count, Single). When nothing
            // matches, the method returns null.
            var ls = Tabmanager.TryGetTabs(clause);
            if (ls.Any())
            {
                if (ls.Count() != 1)
                {
                    // The exception carries no message, so callers cannot tell it apart from other
                    // failures by its text.
                    throw new Exception();
                }
                return ls.Single();
            }
            return default(T);
        }

        public void RemoveTabItem(System.Windows.Controls.TabItem item)
        {
            // Hands the removal to the tab manager; no lookup or check is done here.
            Tabmanager.RemoveTab(item);
        }

        /// <summary>
        /// A comparison tab matches two sites with the same number of legs when it compares the
        /// same two sites, in either order.
        /// </summary>
        private static bool SameNumberOfLegsAndOtherSitesMatchAllowingReverseOrder<T>(T tab, Site site1, Site site2) where T : InputComparisonTabItem
        {
            // Leg counts are checked before identity. So if site A has 3 legs and site B has 4, no
            // tab ever matches, and each ShowOrCreate call for that pair creates a new tab.
            return site1.Legs.Count == site2.Legs.Count &&
                   ((tab.Site == site1 && tab.Site2 == site2) || (tab.Site == site2 && tab.Site2 == site1));
        }

        /// <summary>
        /// A comparison tab matches two networks with the same number of sites when it compares the
        /// same two networks, in either order.
        /// </summary>
        private static bool SameNumberOfSitesAndOtherNetworksMatchAllowingReverseOrder(TwoNetworkBasedTabItem tab, Network network1, Network network2)
        {
            // Network site counts are checked before identity. A pair of networks with different
            // site counts never matches an open tab, so each call opens another one.
            return network1.NetworkSites.Count == network2.NetworkSites.Count &&
                   ((tab.Network == network1 && tab.Network2 == network2) || (tab.Network == network2 && tab.Network2 == network1));
        }

        #endregion
    }
}
