/*
 * Shows a list of tab items through the "TabItemsCVS" collection view source, filtered by four
 * report-category flags and a free-text search, and grouped by a shared TabItemsGroupDescription.
 * Any change to a category flag, the search string or the grouping option goes through
 * RefreshCollection. That call re-runs CollectionViewSource_Filter on every item, and the filter
 * joins the category check in CheckAgainstFilters with the case-insensitive search in
 * SearchTermMatch. The constructor adds the group description only after InitializeComponent has
 * loaded the XAML resources. Closing the window is cancelled and the window is hidden instead, so
 * the same instance and its settings are reused.
 */
using CommunityToolkit.Mvvm.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    public partial class ManageTabsDialog : Window
    {
        #region Private values

        /// <summary>
        /// Created in the constructor and added to the view source; GroupingOptionChanged changes
        /// this same object in place rather than replacing it, so the view keeps using it.
        /// </summary>
        private TabItemsGroupDescription groupDescription;

        #endregion

        #region Public values



        /// <summary>
        /// Running this command sets GroupingOption, and the property-changed callback then
        /// regroups the list.
        /// </summary>
        private readonly ICommand setSitesFirstCommand;
        public ICommand SetSitesFirstCommand => setSitesFirstCommand;

        private readonly ICommand setNetworksFirstCommand;
        public ICommand SetNetworksFirstCommand => setNetworksFirstCommand;

        #endregion

        #region Constructors

        public ManageTabsDialog()
        {
            // The lambdas run only when a command executes, so creating them before
            // InitializeComponent reads no property too early.
            setSitesFirstCommand = new RelayCommand(() => GroupingOption = ManageTabsGroupingOptions.SitesFirst);
            setNetworksFirstCommand = new RelayCommand(() => GroupingOption = ManageTabsGroupingOptions.NetworksFirst);

            InitializeComponent();

            // Add the group description to the group descriptions of the collection view source

            groupDescription = new TabItemsGroupDescription() { GroupingOption = GroupingOption };

            // TryFindResource returns null when the key is absent, and the group description is
            // then not added. RefreshCollection instead uses FindResource, which throws when the
            // key is missing.
            if (TryFindResource("TabItemsCVS") is CollectionViewSource source)
                source.GroupDescriptions.Add(groupDescription);
        }

        #endregion

        #region IsPreferencesOpen

        // Determines whether the preferences panel is open.

        public bool IsPreferencesOpen
        {
            get { return (bool)GetValue(IsPreferencesOpenProperty); }
            set { SetValue(IsPreferencesOpenProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so the preferences panel starts closed.
        /// </summary>
        public static readonly DependencyProperty IsPreferencesOpenProperty =
            DependencyProperty.Register("IsPreferencesOpen", typeof(bool), typeof(ManageTabsDialog),
                                        new PropertyMetadata(false));

        #endregion

        #region TabList

        // The collection of all tab items. This is required for the search / filter option to work.

        public IEnumerable TabList
        {
            get { return (IEnumerable)GetValue(TabListProperty); }
            set { SetValue(TabListProperty, value); }
        }
        /// <summary>
        /// Defaults to null until a list is assigned.
        /// </summary>
        public static readonly DependencyProperty TabListProperty =
            DependencyProperty.Register("TabList", typeof(IEnumerable),
                                        typeof(ManageTabsDialog), new PropertyMetadata(null));

        #endregion

        #region Selected Tab

        // Keeps track of which tab is currently selected in the control

        public TabItemBase SelectedTab
        {
            get { return (TabItemBase)GetValue(SelectedTabProperty); }
            set { SetValue(SelectedTabProperty, value); }
        }

        public static readonly DependencyProperty SelectedTabProperty =
            DependencyProperty.Register("SelectedTab", typeof(TabItemBase), typeof(ManageTabsDialog),
                                        new PropertyMetadata(null));

        #endregion

        #region Search string property

        public string SearchString
        {
            get { return (string)GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }

        /// <summary>
        /// Defaults to string.Empty, which SearchTermMatch treats as matching everything. WPF runs
        /// the callback only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty SearchStringProperty =
            DependencyProperty.Register("SearchString", typeof(string), typeof(ManageTabsDialog),
            new PropertyMetadata(string.Empty, SearchStringChanged));

        /// <summary>
        /// Static callbacks get the DependencyObject, so the dialog is cast and the work is passed
        /// to the instance method. The filter and grouping callbacks use the same pattern.
        /// </summary>
        private static void SearchStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ManageTabsDialog dialog)
                dialog.SearchStringChanged();
        }

        private void SearchStringChanged()
        {
            // When the search string changes, refresh the control to reflect new filtering results

            RefreshCollection();
        }

        #endregion

        #region Filter properties

        public bool ShowSiteReports
        {
            get { return (bool)GetValue(ShowSiteReportsProperty); }
            set { SetValue(ShowSiteReportsProperty, value); }
        }

        /// <summary>
        /// All four category flags default to true, so every report is visible at first.
        /// </summary>
        public static readonly DependencyProperty ShowSiteReportsProperty =
            DependencyProperty.Register("ShowSiteReports", typeof(bool), typeof(ManageTabsDialog),
                new PropertyMetadata(true, FilterChanged));

        public bool ShowNetworkReports
        {
            get { return (bool)GetValue(ShowNetworkReportsProperty); }
            set { SetValue(ShowNetworkReportsProperty, value); }
        }

        public static readonly DependencyProperty ShowNetworkReportsProperty =
            DependencyProperty.Register("ShowNetworkReports", typeof(bool), typeof(ManageTabsDialog),
                new PropertyMetadata(true, FilterChanged));

        public bool ShowRouteReports
        {
            get { return (bool)GetValue(ShowRouteReportsProperty); }
            set { SetValue(ShowRouteReportsProperty, value); }
        }

        public static readonly DependencyProperty ShowRouteReportsProperty =
            DependencyProperty.Register("ShowRouteReports", typeof(bool), typeof(ManageTabsDialog),
                new PropertyMetadata(true, FilterChanged));

        public bool ShowAssignReports
        {
            get { return (bool)GetValue(ShowAssignReportsProperty); }
            set { SetValue(ShowAssignReportsProperty, value); }
        }

        public static readonly DependencyProperty ShowAssignReportsProperty =
            DependencyProperty.Register("ShowAssignReports", typeof(bool), typeof(ManageTabsDialog),
                new PropertyMetadata(true, FilterChanged));

        /// <summary>
        /// Builds a new two-element array on each read; these are the only two options the dialog
        /// offers.
        /// </summary>
        public ManageTabsGroupingOptions[] PossibleGroupingOptions
            => new[] { ManageTabsGroupingOptions.SitesFirst, ManageTabsGroupingOptions.NetworksFirst };

        public ManageTabsGroupingOptions GroupingOption
        {
            get { return (ManageTabsGroupingOptions)GetValue(GroupingOptionProperty); }
            set { SetValue(GroupingOptionProperty, value); }
        }

        public static readonly DependencyProperty GroupingOptionProperty =
            DependencyProperty.Register("GroupingOption", typeof(ManageTabsGroupingOptions),
                typeof(ManageTabsDialog), new PropertyMetadata(ManageTabsGroupingOptions.SitesFirst, GroupingOptionChanged));

        private static void GroupingOptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ManageTabsDialog dialog)
                dialog.GroupingOptionChanged();
        }

        private void GroupingOptionChanged()
        {
            // Changing the description alone does not regroup items already in the view; the
            // refresh on the next line applies it.
            groupDescription.GroupingOption = GroupingOption;
            RefreshCollection();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// View.Refresh makes the view re-evaluate the Filter event for every item and rebuild its
        /// groups. Public, so code outside the dialog can force a re-filter.
        /// </summary>
        public void RefreshCollection()
        {
            // Trigger the filter by refreshing the collection view source

            if (FindResource("TabItemsCVS") is CollectionViewSource source)
                source.View.Refresh();
        }

        #endregion

        #region Static methods

        // For all filter property changes, just refresh the collection view source

        private static void FilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ManageTabsDialog dialog)
                dialog.FilterChanged();
        }

        private void FilterChanged() => RefreshCollection();

        #endregion

        #region Private methods

        /// <summary>
        /// The &amp;&amp; short-circuits, so the search is skipped for items already hidden by
        /// their category flag.
        /// </summary>
        private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
        {
            e.Accepted = CheckAgainstFilters(e.Item) && SearchTermMatch(SearchString, e.Item);
        }

        // Determines whether or not a tab item matches with the current filter settings

        private bool CheckAgainstFilters(object item)
        {
            // Each report type maps to exactly one flag. For example, a RouteSiteReport shows only
            // while ShowSiteReports is true, whatever ShowRouteReports is. A report type not
            // listed here falls through to the checks below.
            if (item is UserReportTabItem userReport)
            {
                switch (userReport.UserReportOption)
                {
                    // Network-by-routes reports are treated as network reports, so unchecking
                    // network reports also hides them.
                    case UserReportType.NetworkReport:
                    case UserReportType.NetworkByRoutesReport:

                        return ShowNetworkReports;

                    case UserReportType.RouteReport:

                        return ShowRouteReports;

                    case UserReportType.SiteReport:
                    case UserReportType.NetworkSiteReport:
                    case UserReportType.RouteSiteReport:

                        return ShowSiteReports;

                    case UserReportType.AssignSchemeReport:
                    case UserReportType.AssignNetworkReport:
                    case UserReportType.AssignNetworkByRoutesReport:
                    case UserReportType.AssignNetworkSiteReport:
                    case UserReportType.AssignRouteReport:

                        return ShowAssignReports;
                }
            }

            // VolumeBin counts as an assign report while SiteVolumeBin counts as a site report, so
            // each follows a different flag.
            if (item is StandardReportTabItem standardReport)
            {
                switch (standardReport.StandardReportOption)
                {
                    case StandardReportType.Network:
                    case StandardReportType.NetworkByRoutes:

                        return ShowNetworkReports;

                    case StandardReportType.Route:

                        return ShowRouteReports;

                    case StandardReportType.Site:
                    case StandardReportType.NetworkSite:
                    case StandardReportType.SiteVolumeBin:
                    case StandardReportType.NetworkSite_All:
                    case StandardReportType.NetworkSite_Movements:

                        return ShowSiteReports;

                    case StandardReportType.AssignScheme:
                    case StandardReportType.AssignNetwork:
                    case StandardReportType.VolumeBin:
                    case StandardReportType.AssignNetworkByRoutes:
                    case StandardReportType.AssignNetworkSites:
                    case StandardReportType.AssignVolumeBin:

                        return ShowAssignReports;
                }
            }

            // Items that are neither report type, and report types absent from both switches, are
            // always kept by the category check.
            return true;
        }

        private bool SearchTermMatch(string searchTerm, object item)
        {
            // A null or empty search accepts every item.
            if (string.IsNullOrEmpty(searchTerm))
                return true;

            // The term is lowered once here, and every compared text is lowered the same way. For
            // example, "Main" matches "MAIN ST".
            searchTerm = searchTerm.ToLower();

            if (item is TabItemBase tab)
            {
                // The full tab name is checked first, and a null name is skipped rather than
                // compared.
                if (tab.FullTabName != null)
                {
                    bool result = tab.FullTabName.ToLower().Contains(searchTerm);

                    if (result)
                        return true;
                }

                // Only headers of type TabHeaderViewModel take part; the header decides the match
                // itself given the lowered term.
                if (tab.Header is TabHeaderViewModel header)
                {
                    if (header.ContainsSearchTerm(searchTerm))
                        return true;
                }

                // The cases are tested in order, and the first type pattern that fits decides the
                // result. Every case returns, so no later case is tried.
                switch (tab)
                {
                    // A site tab matches on its intersection ID or its site name.
                    case SiteBasedTabItem siteTab:

                        {
                            Site site = siteTab.Site;

                            if (CheckStringContains(site.Intersectionid, searchTerm))
                                return true;

                            if (CheckStringContains(site.Name, searchTerm))
                                return true;

                            return false;
                        }

                    // The site is reached through the NetworkSite. The tab matches on the site's
                    // intersection ID, the network-site name, or the parent network's ID or name.
                    case NetworkSiteOutputBasedTabItem networkSiteTab:

                        {
                            NetworkSite networkSite = networkSiteTab.NetworkSite;
                            Site site = networkSiteTab.NetworkSite.Site;
                            Network network = networkSite.Network;

                            if (CheckStringContains(site.Intersectionid, searchTerm))
                                return true;

                            if (CheckStringContains(networkSite.Name, searchTerm))
                                return true;

                            if (CheckStringContains(network.NetworkID, searchTerm))
                                return true;

                            if (CheckStringContains(network.Name, searchTerm))
                                return true;

                            return false;
                        }

                    case NetworkBasedTabItem networkTab:

                        {
                            Network network = networkTab.Network;

                            if (CheckStringContains(network.NetworkID, searchTerm))
                                return true;

                            if (CheckStringContains(network.Name, searchTerm))
                                return true;

                            return false;
                        }

                    // A route tab also matches on its parent network's ID or name, so searching a
                    // network finds its routes.
                    case RouteBasedTabItem routeTab:

                        {
                            Route route = routeTab.Route;
                            Network network = routeTab.Route.Network;

                            if (CheckStringContains(route.RouteID, searchTerm))
                                return true;

                            if (CheckStringContains(route.Name, searchTerm))
                                return true;

                            if (CheckStringContains(network.NetworkID, searchTerm))
                                return true;

                            if (CheckStringContains(network.Name, searchTerm))
                                return true;

                            return false;
                        }

                    // Reached only when the tab matched none of the earlier types; it matches on
                    // its network's ID or name.
                    case StandardReportTabItem standardReportTab:

                        {
                            Network network = standardReportTab.Network;

                            if (CheckStringContains(network.NetworkID, searchTerm))
                                return true;

                            if (CheckStringContains(network.Name, searchTerm))
                                return true;

                            return false;
                        }

                    // Tab types not listed above can match only through their full name or header.
                    default:

                        return false;
                }
            }

            // Items that are not TabItemBase never match a non-empty search.
            return false;
        }

        /// <summary>
        /// Lowers only the text; the search term must already be lowercase, as SearchTermMatch
        /// makes it.
        /// </summary>
        private bool CheckStringContains(string text, string search)
        {
            return text.ToLower().Contains(search);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the search fires SearchStringChanged and refreshes the list, so the next
            // time the dialog is shown no text filter is applied. The category flags and grouping
            // option are kept.
            SearchString = string.Empty;

            // Cancel the closing event and just hide the dialog

            e.Cancel = true;
            // Hide keeps the window instance alive, so it can be shown again with its state
            // intact.
            Hide();
        }

        /// <summary>
        /// Places the popup so its right edge lines up with the target's right edge, just below the
        /// target. For example, a 200×30 target and a 150×100 popup give the point (50, 30).
        /// </summary>
        private CustomPopupPlacement[] PopupPlacementCallback(Size popupSize, Size targetSize, Point offset)
        {
            var x = targetSize.Width - popupSize.Width;
            var y = targetSize.Height;

            return new CustomPopupPlacement[]
            {
                new CustomPopupPlacement(new Point(x, y), PopupPrimaryAxis.Vertical)
            };
        }

        #endregion
    }
}
