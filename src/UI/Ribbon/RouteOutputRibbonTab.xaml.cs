/*
 * Ties the route output buttons of a ribbon tab to routed commands, and opens report tabs for the
 * routes chosen in the network project pane. The constructor registers each command's Executed and
 * CanExecute handlers on the MainWindow type, so the commands route through any MainWindow. The
 * CanExecute handlers decide whether a command is available and also enable or grey out their own
 * ribbon button. The Executed handlers gather the selected routes and check that report options
 * are chosen. They may ask about selected folders, then pass a delegate to
 * TabItemsManager.OpenReports that opens one tab per route and option.
 */
namespace AlroVex.SI.UI.Ribbon
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Input;
    using System.Windows.Controls;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Windows;
    using System.Collections.Generic;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.TabItems;
    using AlroVex.SI.UI.UserSettings;

    public partial class RouteOutputRibbonTab : Controls.BaseSIRibbonTab
    {

        #region Outputs Commands

        /// <summary>
        /// The bindings below find their handlers by the identity of these shared static instances,
        /// so each must stay the single object that is bound.
        /// </summary>
        public static readonly RoutedUICommand RouteSummaryCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RoutePerformanceCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RouteApproachDisplayCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RouteLaneDisplayCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RouteMovementDisplayCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RouteMidblockFlowsDisplayCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RouteFlowsDisplayCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RouteLaneFlowsDisplayCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RouteLaneChangesDisplayCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RouteLaneUtilisationDisplayCommand = new RoutedUICommand();
        public static readonly RoutedUICommand RouteTimeDistanceCommand = new RoutedUICommand();
        public static RoutedCommand ApplicationOpenRouteUserReportCommand = new RoutedCommand();

        #endregion

        public RouteOutputRibbonTab()
        {
            // Builds the XAML tree first, so the named ribbon button fields that the CanExecute
            // handlers set exist before any binding can fire.
            InitializeComponent();
            CreateCommandBindings();
        }

        /// <summary>
        /// Registers on the MainWindow type rather than on this control, so a command raised
        /// anywhere in a MainWindow reaches these handlers. Registration is per type, so every
        /// construction of this tab adds another set of bindings for the same commands.
        /// </summary>
        private void CreateCommandBindings()
        {
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteSummaryCommand, commandRouteSummary_Executed, commandRouteSummary_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RoutePerformanceCommand, commandRoutePerformance_Executed, commandRoutePerformance_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteApproachDisplayCommand, commandRouteApproachDisplay_Executed, commandRouteApproachDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteLaneDisplayCommand, commandRouteLaneDisplay_Executed, commandRouteLaneDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteMovementDisplayCommand, commandRouteMovementDisplay_Executed, commandRouteMovementDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteMidblockFlowsDisplayCommand, commandRouteMidblockFlowsDisplay_Executed, commandRouteMidblockFlowsDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteFlowsDisplayCommand, commandRouteFlowsDisplay_Executed, commandRouteFlowsDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteLaneFlowsDisplayCommand, commandRouteLaneFlowsDisplay_Executed, commandRouteLaneFlowsDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteLaneChangesDisplayCommand, commandRouteLaneChangesDisplay_Executed, commandRouteLaneChangesDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteTimeDistanceCommand, commandTimeDistance_Executed, commandTimeDistance_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(ApplicationOpenRouteUserReportCommand, commandApplicationOpenRouteUserReport_Executed, commandApplicationOpenRouteUserReport_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(RouteLaneUtilisationDisplayCommand, commandRouteLaneUtilisationDisplay_Executed, commandRouteLaneUtilisationDisplay_CanExecute));
        }

        /// <summary>
        /// Returns true without asking unless the user option to show the opening message is on and
        /// at least one network folder is selected. Because &amp;&amp; binds tighter than ?:, only
        /// that pair decides whether PromptFolderSelectedConfirmationMessage runs and its answer is
        /// returned. A false result cancels opening the reports.
        /// </summary>
        bool CheckAndConfirmFolderSelection()
        {
            return UserSettingsManager.UserOptions.Show_all_output_reports_opening_message && MainWindow.NetworkProjectPane.SelectedNetworkFolders.Any() ? PromptFolderSelectedConfirmationMessage() : true;
        }

        #region Outputs Command Handlers

        private void commandRouteSummary_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The routes are read before the folder prompt, so they are the selection at the
            // moment the command fired.
            var SelectedRoutes = GetSelectedRoutesForOutput();

            if (!CheckAndConfirmFolderSelection()) return;

            // Opening is deferred to a delegate, and RouteSummaryReportTab reads the active tab
            // group itself when that delegate runs.
            TabItemsManager.OpenReports(() => RouteSummaryReportTab(SelectedRoutes));
        }

        private void commandRouteSummary_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckRouteOutputCanExecute();
            // Besides answering WPF, the handler sets the button's enabled state and colour
            // directly, so the button follows each CanExecute requery: black when enabled, gray
            // when not.
            ribbonButtonRouteSummary.IsEnabled = e.CanExecute;
            ribbonButtonRouteSummary.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
        }

        private void commandRoutePerformance_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedRoutes = GetSelectedRoutesForOutput();

            if (!CheckAndConfirmFolderSelection()) return;

            TabItemsManager.OpenReports(() => RoutePerformanceReportTab(SelectedRoutes));
        }

        private void commandRoutePerformance_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckRouteOutputCanExecute();
            ribbonButtonRoutePerformance.IsEnabled = e.CanExecute;
            ribbonButtonRoutePerformance.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
        }

        private void commandTimeDistance_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedRoutes = GetSelectedRoutesForOutput();

            // Takes the movement classes ticked for report 306, the same id that
            // RouteTimeDistanceResponseReportTab opens. The query is lazy, and ToList enumerates
            // it again when the delegate runs.
            IEnumerable<int> selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 306 && mc.IsSelected).Select(mc => mc.MC_class);

            // Collects the classes present along the whole path of any selected route; Distinct
            // drops classes repeated across routes.
            IEnumerable<int> routeMovementClasses = SelectedRoutes.SelectMany(n => n.MCClasses_ExistInAllPath).Distinct();

            // Example: ticked {1, 2} and route classes {2, 3} intersect to {2}, so reports open.
            // Ticked {1} against {3} gives an empty result, so the drop-down is opened instead and
            // the command ends.
            if (!selectedMovementClasses.Intersect(routeMovementClasses).Any())
            {
                On_TimeDistanceDropDownOpen(timeDistanceButton, null);
                return;
            }

            if (CheckAndConfirmFolderSelection())
            {
                // The tab group is read now, before OpenReports runs the delegate, and is handed
                // to it.
                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() => RouteTimeDistanceResponseReportTab(SelectedRoutes, selectedMovementClasses.ToList(), activeTabGroup));
            }
 
        }

        private void commandTimeDistance_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var SelectedRoutes = MainWindow.NetworkProjectPane.SelectedRoutesForOutputReports;

            e.CanExecute = CheckRouteOutputCanExecute();

            // Allowed only when every selected route has an offset calculation code of 0 or
            // TfirstQfirst. All is true for an empty selection, so in that case
            // CheckRouteOutputCanExecute alone decides.
            e.CanExecute = e.CanExecute && SelectedRoutes.All(r => r.SignalOffsetCalcCode == 0 || r.SignalOffsetCalcCode == enumSIRouteSignalOffsetCalcCode.TfirstQfirst);

            timeDistanceButton.IsEnabled = e.CanExecute;
            timeDistanceButton.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
        }

        private void commandRouteApproachDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Takes the display options marked for routes. The query is deferred, so ToList inside
            // the delegate re-reads IsSelected_Route when the reports are opened.
            var selectedDisplays = UserSettingsManager.SortedOptions_ApproachDisplays_visible.Where(s => s.IsSelected_Route);

            if (!selectedDisplays.Any())
            {
                On_RouteApproachDisplayDropDownOpen(ribbonButtonRouteApproachDisplays, null);
                return;
            }

            // In this handler the folder check comes before the routes are read, unlike the other
            // handlers.
            if (!CheckAndConfirmFolderSelection()) return;

            var SelectedRoutes = GetSelectedRoutesForOutput();

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() => RouteApproachReportTab(SelectedRoutes, selectedDisplays.ToList(), activeTabGroup));
        }

        private void commandRouteApproachDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckRouteOutputCanExecute();
            ribbonButtonRouteApproachDisplays.IsEnabled = e.CanExecute;
            ribbonButtonRouteApproachDisplays.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
        }

        private void commandRouteLaneDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedRoutes = GetSelectedRoutesForOutput();

            var selectedDisplays = UserSettingsManager.SortedOptions_LaneDisplays_visible.Where(s => s.IsSelected_Route);

            if (!selectedDisplays.Any())
            {
                // With no lane display chosen, the drop-down is opened instead and the command
                // ends without a folder prompt.
                On_RouteLaneDisplayDropDownOpen(ribbonButtonRouteLaneDisplays, null);
                return;
            }

            if (!CheckAndConfirmFolderSelection()) return;

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() => RouteLaneReportTab(SelectedRoutes, selectedDisplays.ToList(), activeTabGroup));
        }

        private void commandRouteLaneDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckRouteOutputCanExecute();
            ribbonButtonRouteLaneDisplays.IsEnabled = e.CanExecute;
            ribbonButtonRouteLaneDisplays.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
        }

        #region Report tabs

        /// <summary>
        /// Opens the route summary report (302) of each route for each movement class chosen for it
        /// that the route includes.
        /// </summary>
        private void RouteSummaryReportTab(IEnumerable<Route> routes)
        {
            // Read when OpenReports calls this method, not when the command fired.
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            // Opens one tab per route for each class found both in SelectedMovementClassIndices
            // and in the route's IncludedMCClassesWithAllMC; a route with no common class opens
            // nothing.
            foreach (var route in routes)
                foreach (var mc in SelectedMovementClassIndices().Intersect(route.IncludedMCClassesWithAllMC))
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 302, route, Project, 0, mc, activeTabGroup);
        }

        /// <summary>
        /// Opens the route travel performance report (303) of each route.
        /// </summary>
        private void RoutePerformanceReportTab(IEnumerable<Route> routes)
        {
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            // Opens exactly one tab per route, with fixed option and class arguments.
            foreach (var route in routes)
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 303, route, Project, 30300, -3, activeTabGroup);
        }

        /// <summary>
        /// Opens the time-distance diagram (306) of each route for each chosen movement class that
        /// exists in all of the route's path.
        /// </summary>
        private void RouteTimeDistanceResponseReportTab(IEnumerable<Route> routes, List<int> movementClasses, TabGroup activeTabGroup)
        {
            // The intersection is taken per route, so a class ticked for the report but missing
            // from one route's full path is skipped only for that route.
            foreach (var route in routes)
                foreach (var mc in movementClasses.Intersect(route.MCClasses_ExistInAllPath))
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 306, route, Project, 30600, mc, activeTabGroup);
        }

        /// <summary>
        /// Opens the route approach display report (304) of each route for each chosen display
        /// (report option 30400 plus the display id).
        /// </summary>
        private void RouteApproachReportTab(IEnumerable<Route> routes, List<Options_ApproachDisplay> displays, TabGroup activeTabGroup)
        {
            // Makes one call per route and display, so two routes and three displays give six
            // ShowOrCreate calls; display id 2 gives option 30402.
            foreach (var route in routes)
                foreach (var display in displays)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 304, route, Project, 30400 + display.ApproachDisplay_id, 0, activeTabGroup);
        }

        /// <summary>
        /// Opens the route lane display report (305) of each route for each chosen display (report
        /// option 30500 plus the display id).
        /// </summary>
        private void RouteLaneReportTab(IEnumerable<Route> routes, List<Options_LaneDisplay> displays, TabGroup activeTabGroup)
        {
            // Follows the approach report pattern with the lane offset, so display id 5 gives
            // option 30505; the class argument is fixed at -3, as in the performance report.
            foreach (var route in routes)
                foreach (var display in displays)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 305, route, Project, 30500 + display.LaneDisplay_id, -3, activeTabGroup);
        }

        #endregion

        #endregion

    }
}
