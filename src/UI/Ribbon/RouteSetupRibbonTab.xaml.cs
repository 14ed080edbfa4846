/*
 * Drives the ribbon commands that create, configure, clone, reverse, convert, delete and show the
 * layout report for routes in the network selected in the main window's project pane. Each command
 * pairs an Executed handler with a CanExecute handler, and both are registered as class bindings
 * on MainWindow when the tab is constructed. Most handlers read the current route selection from
 * MainWindow, apply the same network checks (input-data compatibility, site count range,
 * route-analysis support), and then call into the Network or Project model. New-route flows add a
 * route first, open the configuration dialog, and remove the route again if the dialog is not
 * accepted and the route still has no sites.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Controls;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using UserSettingsManager = AlroVex.SI.UI.Classes.UserSettingsManager;
using FixedAssignPathsAndRoutesHelper = AlroVex.SI.UI.Classes.FixedAssignPathsAndRoutesHelper;
using AlroVex.SI.Resources;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class RouteSetupRibbonTab : BaseSIRibbonTab
    {
        #region Commands

        /// <summary>
        /// Routed commands the ribbon buttons invoke; their handlers are attached to MainWindow in
        /// CreateCommandBindings, not to this tab.
        /// </summary>
        public static readonly RoutedUICommand RouteNewCommand = new RoutedUICommand("New Route", "RouteNew", typeof(NetworkSetupRibbonTab));
        public static readonly RoutedUICommand AssignRouteNewCommand = new RoutedUICommand("New Assign Route", "AssignRouteNew", typeof(NetworkSetupRibbonTab));

        public static readonly RoutedUICommand RouteConfigureCommand = new RoutedUICommand("Configure Route", "RouteConfigure", typeof(NetworkSetupRibbonTab));
        public static readonly RoutedUICommand RouteCloneCommand = new RoutedUICommand("Clone Route", "RouteClone", typeof(NetworkSetupRibbonTab));
        public static readonly RoutedUICommand RouteReverseCommand = new RoutedUICommand("Reverse Route", "RouteReverse", typeof(NetworkSetupRibbonTab));
        public static readonly RoutedUICommand RouteLayoutCommand = new RoutedUICommand("Route Layout", "RouteLayout", typeof(NetworkSetupRibbonTab));
        public static readonly RoutedUICommand RouteConvertCommand = new RoutedUICommand("Route Convert", "RouteConvert", typeof(NetworkSetupRibbonTab));
        public static readonly RoutedUICommand RouteDeleteCommand = new RoutedUICommand("Delete Route", "RouteDelete", typeof(RouteSetupRibbonTab));

        #endregion Commands

        /// <summary>
        /// The constructor loads the XAML and then registers the command bindings, so every command
        /// is wired as soon as a tab instance exists.
        /// </summary>
        public RouteSetupRibbonTab()
            : base()
        {
            InitializeComponent();
            CreateCommandBindings();
        }

        #region Command methods

        private void CreateCommandBindings()
        {
            // Class-level bindings on MainWindow make each command reach these handlers whenever
            // it is routed through any MainWindow instance, regardless of where focus sits inside
            // it.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteNewCommand, commandRouteNew_Executed, commandRouteNew_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignRouteNewCommand, commandAssignRouteNew_Executed, commandAssignRouteNew_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteConfigureCommand, commandRouteConfigure_Executed, commandRouteConfigure_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteCloneCommand, commandRouteClone_Executed, commandRouteClone_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteReverseCommand, commandRouteReverse_Executed, commandRouteReverse_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteLayoutCommand, commandRouteLayout_Executed, commandRouteLayout_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteConvertCommand, commandRouteConvert_Executed, commandRouteConvert_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteDeleteCommand, commandRouteDelete_Executed, commandRouteDelete_CanExecute));
        }

        #region New

        /// <summary>
        /// Returns whether a report flow may go on: it asks the user only when the opening-message
        /// option is on and at least one network folder is selected, and it returns true in every
        /// other case.
        /// </summary>
        private bool CheckAndConfirmFolderSelection()
        {
            if (UserSettingsManager.UserOptions.Show_all_output_reports_opening_message
                && MainWindow.NetworkProjectPane.SelectedNetworkFolders.Any())
            {
                return PromptFolderSelectedConfirmationMessage();
            }
            return true;
        }

        /// <summary>
        /// Adds a route of type G to the network chosen for route analysis; the caller has already
        /// checked the route cap.
        /// </summary>
        private void AddNewRoute()
        {
            MainWindow.NetworkProjectPane.SelectedNetworkForRouteAnalysis.AddNewRoute(enumSIRouteTypes.G);
        }

        private void AddNewAssignRoute()
        {
            MainWindow.NetworkProjectPane.SelectedNetworkForRouteAnalysis.AddNewRoute(enumSIRouteTypes.AssignG);
        }

        /// <summary>
        /// Opens the modal configuration window for the given route, or for the single selected
        /// route when none is passed. Routes of type G get the network route window, and every
        /// other route type gets the assign window, which also receives the network's assign
        /// scheme. Nothing happens when no route can be found.
        /// </summary>
        private void ShowRouteConfigurationDialog(Route routeToConfigure = null)
        {
            if (routeToConfigure == null)
                routeToConfigure = GetSelectedSingleRouteForInput();

            if (routeToConfigure != null && routeToConfigure.RouteType == enumSIRouteTypes.G)
            {
                var routeConfig = new Windows.NetworkWindows.RouteConfigurationWindow()
                {
                    Route = routeToConfigure
                };
                routeConfig.Owner = MainWindow;
                routeConfig.ShowDialog();
                // Once the modal dialog has closed, its command bindings and data bindings are
                // cleared and the route reference is dropped; any exception during this teardown
                // is ignored.
                try
                {
                    routeConfig.CommandBindings.Clear();
                    System.Windows.Data.BindingOperations.ClearAllBindings(routeConfig);
                    routeConfig.Route = null;
                }
                catch { }
            }
            else if (routeToConfigure != null)
            {
                var routeConfig = new Windows.AssignWindows.AssignRouteConfigurationWindow()
                {
                    AssignScheme = routeToConfigure.Network.AssignScheme,
                    Route = routeToConfigure
                };
                routeConfig.Owner = MainWindow;
                routeConfig.ShowDialog();
                try
                {
                    routeConfig.CommandBindings.Clear();
                    System.Windows.Data.BindingOperations.ClearAllBindings(routeConfig);
                    routeConfig.Route = null;
                }
                catch { }
            }

        }

        /// <summary>
        /// Same dialog choice as ShowRouteConfigurationDialog, but it always uses the first
        /// selected route and returns the dialog's result. It returns null when there is no
        /// selected route, no project, or no network chosen for route analysis, so callers can tell
        /// that no dialog was shown.
        /// </summary>
        private bool? OpenRouteConfigurationDialog()
        {
            var route = MainWindow.NetworkProjectPane.SelectedRoutes.FirstOrDefault();

            if (route != null && Project != null && MainWindow.NetworkProjectPane.SelectedNetworkForRouteAnalysis != null)
            {

                if (route.RouteType == enumSIRouteTypes.G)
                {
                    var routeConfig = new Windows.NetworkWindows.RouteConfigurationWindow()
                    {
                        Route = route
                    };
                    routeConfig.Owner = MainWindow;
                    routeConfig.ShowDialog();
                    try
                    {
                        routeConfig.CommandBindings.Clear();
                        System.Windows.Data.BindingOperations.ClearAllBindings(routeConfig);
                        routeConfig.Route = null;
                    }
                    catch { }
                    // DialogResult is read after the teardown; clearing bindings and the route
                    // does not reset it, so it still reports whether the user accepted.
                    return routeConfig.DialogResult;
                }
                else
                {
                    var routeConfig = new Windows.AssignWindows.AssignRouteConfigurationWindow()
                    {
                        Route = route,
                        AssignScheme = route.Network.AssignScheme
                    };
                    routeConfig.Owner = MainWindow;
                    routeConfig.ShowDialog();
                    try
                    {
                        routeConfig.CommandBindings.Clear();
                        System.Windows.Data.BindingOperations.ClearAllBindings(routeConfig);
                        routeConfig.Route = null;
                    }
                    catch { }
                    return routeConfig.DialogResult;
                }
            }
            return null;
        }

        #endregion New

        #region Delete

        /// <summary>
        /// Deletes the selected routes whose network is input-data compatible, keeping back any
        /// route the signal offset calculation depends on. The user confirms once for the whole
        /// batch. After deletion, each affected network has its tabs updated and is reprocessed
        /// where needed, and is then checked for signal offset consistency.
        /// </summary>
        private void DeleteRoutes()
        {
            // Routes with a null network are filtered out by the null-conditional fallback to
            // false, so every later r.Network access works on a real network.
            var routes = MainWindow.TreeViewNetworks.SelectedItems.OfType<Route>().Where((r) => r.Network?.IsInputDataCompatible ?? false).ToList();

            var canBeDeleted = new List<Route>();
            var cantBeDeleted = new List<Route>();
            var networksToUpdate = new List<Network>();

            foreach (var r in routes)
            {
                // A route is held back only when all three hold: the network has output, the route
                // takes part in the signal offset calculation, and the offset option uses
                // reference and routes.
                if (r.Network.HasNetworkOutput && r.IsIncludedInSignalOffsetCal && r.Network.SignalOffsetOption == (int)enumSignalOffsetCalculationOption.SignalOffsetReferenceAndRoutes)
                    cantBeDeleted.Add(r);
                else
                    canBeDeleted.Add(r);
            }

            // More than one blocked route uses the plural message and one uses the singular
            // message; each message lists the route names, one per indented line.
            if (cantBeDeleted.Count > 1)
            {
                ShowWarningMessage(string.Format(this.TryFindResource("dialogtextRouteConfiguration_CantDeleteMessage") as string, string.Join("\n       ", cantBeDeleted.Select(r => r.Name).ToArray())));
            }
            else if (cantBeDeleted.Count == 1)
            {
                ShowWarningMessage(string.Format(this.TryFindResource("dialogtextRouteConfiguration_CantDeleteMessage_Single") as string, string.Join("\n       ", cantBeDeleted.Select(r => r.Name).ToArray())));
            }

            // If every selected route was blocked there is nothing left to confirm, so the method
            // ends after the warning.
            if (canBeDeleted.Count == 0)
            {
                return;
            }

            string warningMessage;
            // With one route the prompt names it, for example "Route A"; with several it uses a
            // generic text without names.
            if (canBeDeleted.Count == 1)
                warningMessage = string.Format(TryFindResource("msgboxtextDeleteRouteWarningStrFormat") as string, canBeDeleted[0].Name);
            else
                warningMessage = this.TryFindResource("msgboxtextDeleteRoutesWarningStrFormat") as string;

            if (MessageBox.Show(warningMessage, this.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Warning,
                MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                // The tree selection is cleared before any route is removed.
                MainWindow.NetworkProjectPane.TreeviewNetworkList.DeselectAll();

                // Routes are handled one network at a time, so each network is deleted from,
                // reprocessed and checked only once even when the selection spans several
                // networks.
                foreach (var routeGroup in canBeDeleted.GroupBy(r => r.Network))
                {
                    var network = routeGroup.Key;
                    var networkRoutesToBeDeleted = routeGroup.Where(r => r.Network == network);

                    // This flag is computed before the deletion, while the routes still carry
                    // their multi-route summary setting.
                    var isRouteMultiRouteFlagApplicable = networkRoutesToBeDeleted.Any((r) => r.IsIncludedInMultiRoutesSummary);

                    foreach (var route in networkRoutesToBeDeleted)
                    {
                        // Tabs showing a route are closed before the route itself is deleted.
                        TabItemsManager.RemoveRouteTabItems(route);
                    }

                    network.DeleteRoutes(networkRoutesToBeDeleted, true, true);

                    // Reprocessing by routes runs only when the network already has output and at
                    // least one deleted route was part of the multi-route summary.
                    if (network.HasNetworkOutput && isRouteMultiRouteFlagApplicable)
                    {
                        MainWindow.ProcessingEngine.ProcessNetworkByRoutes(MainWindow, network, null, network.AssignScheme);
                    }

                    // Tabs for output by routes are closed when the network has no output or no
                    // routes remain after the deletion.
                    if (!network.HasNetworkOutput || !network.Routes.Any())
                    {
                        TabItemsManager.RemoveNetworkOutputByRoutesTabItems(network);
                    }

                    if (!networksToUpdate.Contains(network))
                        networksToUpdate.Add(network);
                }
            }

            // A warning is raised if any updated network lacks a valid primary reference site.
            // When the user answered No, networksToUpdate is empty and no warning is shown.
            if (networksToUpdate.Any(nw => !nw.ValidateSignalOffsetPrimaryRouteRefSite()))
            {
                System.Windows.MessageBox.Show(this.TryFindResource("msgboxtextDeleteRoutesNoReferenceSite") as string, this.TryFindResource("msgboxtextNetworkTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Because the reference-site warning returns early, the priority-order check runs only
            // when every updated network passed the reference-site check, so the user sees at most
            // one of the two warnings.
            if (networksToUpdate.Any(nw => !nw.ValidateSignalOffsetRoutePriorityOrder()))
            {
                System.Windows.MessageBox.Show(this.TryFindResource("msgboxtextDeleteRoutesRoutePriorityOrder") as string, this.TryFindResource("msgboxtextNetworkTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        #endregion Delete

        /// <summary>
        /// Delete runs the whole flow in DeleteRoutes, including the user's confirmation.
        /// </summary>
        void commandRouteDelete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DeleteRoutes();
        }
        void commandRouteDelete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled when at least one selected route has an input-data compatible network, which
            // is the same filter DeleteRoutes applies first.
            e.CanExecute = CheckLicence()
                && Project != null
                && MainWindow.TreeViewNetworks.SelectedItems.OfType<Route>().Any((r) => r.Network?.IsInputDataCompatible ?? false);
        }

        /// <summary>
        /// Refuses to add a route once the network holds 20 or more, since one more would pass the
        /// cap; for example 19 routes become 20 and are allowed, while 20 are refused.
        /// </summary>
        void commandRouteNew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MainWindow.NetworkProjectPane.SelectedNetworkForRouteAnalysis.Routes.Count >= 20)
            {
                ShowErrorMessage(TryFindResource("dialogtextRouteConfiguration_RouteCountOverlimitErrorMessage") as string);
                return;
            }


            AddNewRoute();

            // The dialog is opened for the first selected route, which this flow takes to be the
            // route just added.
            System.Nullable<bool> result = OpenRouteConfigurationDialog();

            var route = MainWindow.NetworkProjectPane.SelectedRoutes.FirstOrDefault();
            // A null result (no dialog shown) counts as false through GetValueOrDefault. A
            // cancelled route is removed only while it still has no sites, so a route that already
            // has sites is kept even when the dialog was not accepted.
            if (result.GetValueOrDefault() == false && route != null && route.RouteNwSites.Count == 0)
            {
                MainWindow.NetworkProjectPane.SelectedNetworkForRouteAnalysis.DeleteRoutes(new Route[] { route }, true, true);
                return;
            }

        }

        /// <summary>
        /// The pattern match both checks that a network is chosen and binds it as nw for the rest
        /// of the conditions; the &amp;&amp; order means nw is only used after the match succeeds.
        /// </summary>
        void commandRouteNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckLicence()
                && Project != null
                && Project.HasNetworks
                && (MainWindow.NetworkProjectPane.SelectedNetworkForRouteAnalysis is Network nw)
                && nw.IsInputDataCompatible
                && nw.NetworkSites.Count.IsInRange(false)
                && nw.NetworkType.IsRouteAnalysisSupported();
        }

        /// <summary>
        /// Assign routes need at least one network site with a leg connection; without one the user
        /// gets an error and no route is added.
        /// </summary>
        void commandAssignRouteNew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!MainWindow.NetworkProjectPane.SelectedNetworkForRouteAnalysis.NetworkSites.Any((ns) => ns.HasNwLegConnection))
            {
                ShowErrorMessage(TryFindResource("dialogtextNetworkConnectionSelectorNoConnectionsError") as string);
                return;
            }

            // The same add, configure and remove-if-cancelled-and-empty sequence as a new G route,
            // but with an assign route.
            AddNewAssignRoute();

            System.Nullable<bool> result = OpenRouteConfigurationDialog();

            var route = MainWindow.NetworkProjectPane.SelectedRoutes.FirstOrDefault();
            if (result.GetValueOrDefault() == false && route != null && route.RouteNwSites.Count == 0)
            {
                MainWindow.NetworkProjectPane.SelectedNetworkForRouteAnalysis.DeleteRoutes(new Route[] { route }, true, true);
                return;
            }

        }
        /// <summary>
        /// Differs from the G-route condition only in also requiring an Assign network.
        /// </summary>
        void commandAssignRouteNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckLicence()
                && Project != null
                && Project.HasNetworks
                && (MainWindow.NetworkProjectPane.SelectedNetworkForRouteAnalysis is Network nw)
                && nw.IsInputDataCompatible
                && nw.NetworkType == enumSINetworkTypes.Assign
                && nw.NetworkSites.Count.IsInRange(false)
                && nw.NetworkType.IsRouteAnalysisSupported();
        }

        /// <summary>
        /// A null parameter configures the selected route, a Route parameter configures that route,
        /// and a parameter of any other type does nothing.
        /// </summary>
        void commandRouteConfigure_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter == null)
                ShowRouteConfigurationDialog();
            else
                if (e.Parameter is Route route)
            {
                ShowRouteConfigurationDialog(route);
            }
        }

        /// <summary>
        /// With a Route parameter the checks apply to that route's network; without one the
        /// decision goes to CheckRouteInputCanExecute.
        /// </summary>
        void commandRouteConfigure_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is Route route)
            {
                e.CanExecute = CheckLicence()
                    && Project != null
                    && route.Network != null
                    && route.Network.IsInputDataCompatible
                    && route.Network.NetworkSites.Count.IsInRange(false)
                    && route.Network.NetworkType.IsRouteAnalysisSupported();
            }
            else
            {
                e.CanExecute = CheckRouteInputCanExecute(true);
            }
        }

        /// <summary>
        /// Clones the selected routes only when they all belong to one network that passes the
        /// usual checks; a selection spread over several networks leaves network null and nothing
        /// happens.
        /// </summary>
        void commandRouteClone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Network network = null;

            var selectedRoutes = MainWindow.TreeViewNetworks.SelectedItems.OfType<Route>();

            if (selectedRoutes.Any() && selectedRoutes.Select((r) => r.Network).Distinct().Count() == 1)
            {
                network = selectedRoutes.FirstOrDefault()?.Network;
            }

            if (network != null
                && network.IsInputDataCompatible
                && network.NetworkSites.Count.IsInRange(false)
                && network.NetworkType.IsRouteAnalysisSupported())
            {
                var sourceRoutes = selectedRoutes.ToList();

                // The whole batch must fit under the cap of 20: with 18 routes, cloning 2 gives 20
                // and is allowed, while cloning 3 gives 21 and is refused.
                if (network.Routes.Count + sourceRoutes.Count > 20)
                {
                    ShowErrorMessage(TryFindResource("dialogtextRouteConfiguration_RouteCountOverlimitErrorMessage") as string);
                    return;
                }

                var result = network.CloneRoutes(sourceRoutes, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option);

                // After cloning, the fixed assign paths of the network are checked against its
                // routes, and a warning is shown when the helper returns true.
                if (FixedAssignPathsAndRoutesHelper.ValidateAndProcessAssignPathsAgainstRoutes(result.FirstOrDefault().Network, null))
                {
                    ShowWarningMessage(this.TryFindResource("msgboxtextAssignFixedPathsWarning") as string);
                }

                var clonedRoute = result.FirstOrDefault();
                // The clones are processed only when the network already has output; otherwise
                // they are just added to the model.
                if (clonedRoute != null && clonedRoute.Network.HasNetworkOutput)
                {
                    ((MainWindow)System.Windows.Application.Current.MainWindow).ProcessingEngine.ProcessAllRoutes((MainWindow)System.Windows.Application.Current.MainWindow, result, network.AssignScheme);
                }
            }
        }
        /// <summary>
        /// Uses the same selection rule as the clone handler: at least one route, all in one
        /// network, and that network must pass the compatibility, site count and route-analysis
        /// checks.
        /// </summary>
        void commandRouteClone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var canExecute = false;
            if (CheckLicence()
                && Project != null
                && Project.HasNetworks)
            {
                var selectedRoutes = MainWindow.TreeViewNetworks.SelectedItems.OfType<Route>();
                if (selectedRoutes.Any()
                    && selectedRoutes.Select((r) => r.Network).Distinct().Count() == 1
                    && selectedRoutes.FirstOrDefault()?.Network is Network nw)
                {
                    canExecute = nw.IsInputDataCompatible
                                    && nw.NetworkSites.Count.IsInRange(false)
                                    && nw.NetworkType.IsRouteAnalysisSupported();
                }
            }

            e.CanExecute = canExecute;
        }

        /// <summary>
        /// Reversing adds one new route for the single selected route, so the cap check uses &gt;=
        /// 20 as the new-route check does.
        /// </summary>
        void commandRouteReverse_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var route = GetSelectedSingleRouteForInput();
            if (route != null)
            {
                if (route.Network.Routes.Count >= 20)
                {
                    ShowErrorMessage(TryFindResource("dialogtextRouteConfiguration_RouteCountOverlimitErrorMessage") as string);
                    return;
                }
                List<Route> reversedRoutes = new List<Route>(1) { route };
                var newlyAddedRoutes = route.Network.ReverseRoutes(reversedRoutes, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option);

                // As with cloning, the network's fixed assign paths are checked again after the
                // reversed route is added.
                if (FixedAssignPathsAndRoutesHelper.ValidateAndProcessAssignPathsAgainstRoutes(newlyAddedRoutes.FirstOrDefault().Network, null))
                {
                    ShowWarningMessage(this.TryFindResource("msgboxtextAssignFixedPathsWarning") as string);
                }

                var reversedRoute = newlyAddedRoutes.FirstOrDefault();
                // The reversed route is processed only when its network has output.
                if (reversedRoute != null && reversedRoute.Network.HasNetworkOutput)
                {
                    ((MainWindow)System.Windows.Application.Current.MainWindow).ProcessingEngine.ProcessAllRoutes((MainWindow)System.Windows.Application.Current.MainWindow, newlyAddedRoutes, reversedRoute.Network.AssignScheme);
                }
            }
        }
        void commandRouteReverse_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckRouteInputCanExecute(true);
        }

        /// <summary>
        /// The active tab group is captured once, so every report opened by this command lands in
        /// the same group even if opening tabs changes which group is active.
        /// </summary>
        void commandRouteLayout_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            // Opens or shows a layout report tab for each route that GetSelectedRoutesForInput
            // returns.
            void openReport()
            {
                foreach (var route in GetSelectedRoutesForInput())
                {
                    TabItemsManager.ShowOrCreate<TabItems.StandardReportTabItem>((int)MainWindow.enumNetworkProjParts.RouteReport, (int)MainWindow.enumNetworkProjChildren.RouteLayout, route, Project
                        , tabGroup: activeTabGroup);
                }
            }

            // With a parameter, only a Route whose network passes the usual checks opens a report;
            // any other parameter does nothing and skips the folder confirmation.
            if (e.Parameter != null)
            {
                var paramRoute = e.Parameter as Route;
                if (paramRoute != null
                    && paramRoute.Network != null
                    && paramRoute.Network.IsInputDataCompatible
                    && paramRoute.Network.NetworkSites.Count.IsInRange(false)
                    && paramRoute.Network.NetworkType.IsRouteAnalysisSupported())
                {
                    TabItemsManager.OpenReports(new Action(() =>
                        TabItemsManager.ShowOrCreate<TabItems.StandardReportTabItem>((int)MainWindow.enumNetworkProjParts.RouteReport, (int)MainWindow.enumNetworkProjChildren.RouteLayout, paramRoute, Project
                            , tabGroup: activeTabGroup)));
                }
            }
            else if (CheckAndConfirmFolderSelection())
                TabItemsManager.OpenReports(new Action(openReport));
        }
        /// <summary>
        /// Unlike most other commands, the Route-parameter branch does not check that a project
        /// exists.
        /// </summary>
        void commandRouteLayout_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

            if (e.Parameter is Route paramRoute)
            {
                e.CanExecute = CheckLicence()
                    && paramRoute.Network != null
                    && paramRoute.Network.IsInputDataCompatible
                    && paramRoute.Network.NetworkSites.Count.IsInRange(false)
                    && paramRoute.Network.NetworkType.IsRouteAnalysisSupported();
            }
            else
            {
                e.CanExecute = CheckRouteInputCanExecute(false);
            }
        }

        /// <summary>
        /// The unboxing cast assumes the parameter is a route type; the CanExecute handler only
        /// enables the command for such a parameter.
        /// </summary>
        void commandRouteConvert_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var targetType = (enumSIRouteTypes)e.Parameter;
            var selectedRoutes = MainWindow.NetworkProjectPane.SelectedRoutes;

            Network network = null;
            if (selectedRoutes.Any() && selectedRoutes.Select((r) => r.Network).Distinct().Count() == 1)
            {
                network = selectedRoutes.FirstOrDefault()?.Network;
            }

            if (network != null
                && network.IsInputDataCompatible
                && network.NetworkSites.Count.IsInRange(false)
                && network.NetworkType.IsRouteAnalysisSupported())
            {
                // Routes that already have the target type are dropped, so only routes that
                // actually change type are passed to the conversion.
                var sourceRoutes = selectedRoutes.Where((r) => r.RouteType != targetType).ToList();

                // A conversion failure is shown as an error message, and the flag check below
                // still runs.
                try
                {
                    Project.ConvertRoutes(sourceRoutes, targetType, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option);
                }
                catch (Exception ex)
                {

                    ((MainWindow)System.Windows.Application.Current.MainWindow).showErrorMessage(ex.Message);
                }
                // Invoke at ContextIdle waits until the dispatcher has handled higher-priority
                // work and then runs the check. The warning is shown if the conversion set
                // RouteConversionFlag, and the flag is then reset so the next conversion starts
                // clear.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
                {
                    if (Project.RouteConversionFlag)
                    {
                        MessageBox.Show(Application.Current.MainWindow, "1 or more Assign Routes do not have an Origin Zone or Destination Zone. Please review the Converted Assign Route(s) Configuration in the Modify Route dialog", "Assign Route Configuration Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    Project.RouteConversionFlag = false;
                }));
            }
        }

        /// <summary>
        /// Converting to G needs at least one selected assign route. Converting to any other type
        /// needs an Assign network and at least one selected G route; for example, selecting only G
        /// routes in a non-Assign network disables both directions.
        /// </summary>
        void commandRouteConvert_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is enumSIRouteTypes targetType)
            {
                var selectedRoutes = MainWindow.NetworkProjectPane.SelectedRoutes;

                e.CanExecute = CheckLicence()
                    && Project != null
                    && Project.HasNetworks
                    && selectedRoutes.Any()
                    && selectedRoutes.Select((r) => r.Network).Distinct().Count() == 1
                    && selectedRoutes.FirstOrDefault()?.Network is Network nw
                    && nw.IsInputDataCompatible
                    && nw.NetworkSites.Count.IsInRange(false)
                    && nw.NetworkType.IsRouteAnalysisSupported()
                    && (targetType == enumSIRouteTypes.G
                        ? selectedRoutes.Any(r => r.RouteType == enumSIRouteTypes.AssignG)
                        : nw.NetworkType == enumSINetworkTypes.Assign
                            && selectedRoutes.Any(r => r.RouteType == enumSIRouteTypes.G));
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion Command methods
    }
}
