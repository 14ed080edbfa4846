/*
 * Backs the ribbon tab that opens assignment output reports. Static routed commands with
 * Ctrl+Shift+Alt shortcuts are declared, and the constructor binds them at class level to
 * MainWindow. Availability checks read the licence state, the current Project and the networks
 * selected in MainWindow's network project pane. Shared helpers show an error box with a resource
 * caption and decide whether a report may open when network folders are selected.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Controls;
using AlroVex.SI.Licensing;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Utilities;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using AlroVex.SI.UI.Windows;
using System.Diagnostics.CodeAnalysis;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class AssignOutputRibbonTab : BaseSIRibbonTab
    {
        #region Local Command Declarations

        /// <summary>
        /// Each command carries display text, a command name and one Ctrl+Shift+Alt gesture; the
        /// gestures take effect through the MainWindow class bindings made in
        /// CreateCommandBindings.
        /// </summary>
        public static readonly RoutedUICommand AssignSummaryCommand = new RoutedUICommand("Assign Network Summary Report", "AssignSummaryReportCommand", typeof(AssignOutputRibbonTab), new InputGestureCollection { new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });
        public static readonly RoutedUICommand AssignTripSummaryCommand = new RoutedUICommand("Trip Summary", "AssignOutputTripSummaryCommand", typeof(AssignOutputRibbonTab), new InputGestureCollection { new KeyGesture(Key.OemSemicolon, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });
        public static readonly RoutedUICommand AssignTripPerformanceCommand = new RoutedUICommand("Trip Travel Performance", "AssignOutputTripPerformanceCommand", typeof(AssignOutputRibbonTab), new InputGestureCollection { new KeyGesture(Key.J, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });
        public static readonly RoutedUICommand AssignApproachDisplaysCommand = new RoutedUICommand("Assign Approach Display Reports", "AssignApproachDisplaysCommand", typeof(AssignOutputRibbonTab), new InputGestureCollection { new KeyGesture(Key.A, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });
        public static readonly RoutedUICommand AssignLaneDisplaysCommand = new RoutedUICommand("Assign Lane Display Reports", "AssignLaneDisplaysCommand", typeof(AssignOutputRibbonTab), new InputGestureCollection { new KeyGesture(Key.L, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });
        public static readonly RoutedUICommand AssignMovementDisplaysCommand = new RoutedUICommand("Assign Movement Display Reports", "AssignMovementDisplaysCommand", typeof(AssignOutputRibbonTab), new InputGestureCollection { new KeyGesture(Key.M, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });
        public static readonly RoutedUICommand AssignODPathsCommand = new RoutedUICommand("Trip Flows", "AssignODPathsReportCommand", typeof(AssignOutputRibbonTab), new InputGestureCollection { new KeyGesture(Key.F, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });
        public static readonly RoutedUICommand AssignFixedRouteFlowsCommand = new RoutedUICommand("Fixed Route Flows", "AssignFixedRouteFlowsReportCommand", typeof(AssignOutputRibbonTab), new InputGestureCollection { new KeyGesture(Key.F2, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });
        public static readonly RoutedUICommand AssignOpenUserReportCommand = new RoutedUICommand("Open Assign User Report", "AssignOpenUserReportCommand", typeof(AssignOutputRibbonTab), new InputGestureCollection { new KeyGesture(Key.U, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt) });

        #endregion

        #region Constructor

        public AssignOutputRibbonTab()
        {
            EVMEVIK.App.ReloadCommandBindingsIfLanguageChanges();
            // Runs after the App call above, so the tab's XAML, including
            // ribbonButtonOpenAssignUserReport, loads after that call returns.
            InitializeComponent();

            // Bindings are created after InitializeComponent, so the handlers can rely on named
            // ribbon elements already existing.
            CreateCommandBindings();
        }

        #endregion // Constructor

        #region Assign Report Context

        #region Command Bindings

        /// <summary>
        /// RegisterClassCommandBinding attaches each binding to the MainWindow type, so a command
        /// is handled when it routes through any MainWindow instance, while the handlers themselves
        /// are instance methods of this tab.
        /// </summary>
        private void CreateCommandBindings()
        {

            // Assign Output Trip Summary Report 
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignTripSummaryCommand, commandAssignTripSummary_Executed, commandAssignTripSummary_CanExecute));
            // Assign Output Trip Travel Performance Report
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignTripPerformanceCommand, commandAssignTripPerformance_Executed, commandAssignTripPerformance_CanExecute));
            // Assign Output Approach Displays Report
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignApproachDisplaysCommand, commandAssignApproachDisplays_Executed, commandAssignApproachDisplays_CanExecute));
            // Assign Output Lane Displays Report
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignLaneDisplaysCommand, commandAssignLaneDisplays_Executed, commandAssignLaneDisplays_CanExecute));
            // Assign Output Movement Displays Report
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignMovementDisplaysCommand, commandAssignMovementDisplays_Executed, commandAssignMovementDisplays_CanExecute));
            // Assign Output OD Paths Report            
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignODPathsCommand, commandAssignODPaths_Executed, commandAssignODPaths_CanExecute));
            // Assign Output Fixed Route Flow Reports            
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignFixedRouteFlowsCommand, commandAssignFixedRouteFlows_Executed, commandAssignFixedRouteFlows_CanExecute));
            // Assign Output Summary Report 
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignSummaryCommand, commandAssignSummary_Executed, commandAssignSummary_CanExecute));
            // Open Assign User Report
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignOpenUserReportCommand, commandAssignOpenUserReport_Executed, commandAssignOpenUserReport_CanExecute));
        }

        #endregion

        #region Check CanExecute helper functions
        /// <summary>
        /// True only if all the conditions below hold, evaluated left to right with
        /// short-circuiting.
        /// </summary>
        private bool CheckSchemeOutputCanExecute(bool allowEmpty = false)
        {
            // The selection may be empty; then the Any test below is false and the method returns
            // false.
            var networks = MainWindow.NetworkProjectPane.SelectedNetworks;
            // Because All requires every selected network to be an Assignment network, the Where
            // filter keeps the whole selection; the final Any then needs at least one network with
            // an AssignScheme that has output. Example: two valid Assignment networks where only
            // one has HasOutputAssignScheme still gives true.
            return (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) && Project != null && Project.HasNetworks && networks.Any(n => n.NetworkType == enumSINetworkTypes.Assignment) && networks.All(n => ValidNetworkSelected(n)) && networks.All(n => n.NetworkType == enumSINetworkTypes.Assignment) && networks.Where(n => n.NetworkType == enumSINetworkTypes.Assignment).Any(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme);
        }

        /// <summary>
        /// A network counts as valid when its output data is compatible and its site count passes
        /// the Within check over the range 2 to int.MaxValue.
        /// </summary>
        private bool ValidNetworkSelected(Network network)
        {
            // The third Within argument belongs to the Within extension, which decides how the
            // bounds are treated.
            return network.IsOutputDataCompatible && network.NetworkSites.Count.Within(2, int.MaxValue, false);
        }

        /// <summary>
        /// Same test as CheckSchemeOutputCanExecute, restricted to exactly one selected network,
        /// which must also have at least one valid assign route.
        /// </summary>
        private bool CheckSelectedNetworkHasFixedRouteOutput(bool allowEmpty = false)
        {
            // Checking Project first lets the expression below use Project without a null test;
            // zero or two or more selected networks return false immediately.
            if (Project == null || MainWindow.NetworkProjectPane.SelectedNetworks.Count() != 1)
                return false;

            var networks = MainWindow.NetworkProjectPane.SelectedNetworks;
            // The extra Routes condition needs every selected network to contain at least one
            // route with IsValidAssignRoute; a network with no routes fails it.
            return (bool)LicenseManagerSingleton.Instance.GetValue(LicenseManagerSingleton.IsLicensedProperty) && Project.HasNetworks && networks.Any(n => n.NetworkType == enumSINetworkTypes.Assignment) && networks.All(n => ValidNetworkSelected(n)) && networks.All(n => n.NetworkType == enumSINetworkTypes.Assignment) && networks.Where(n => n.NetworkType == enumSINetworkTypes.Assignment).Any(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme) && networks.All(n => n.Routes.Any(r => r.IsValidAssignRoute));
        }
        
        /// <summary>
        /// Shows msg in a modal error box with OK only; the call blocks until the user closes it.
        /// </summary>
        private void showErrorMessage(string msg)
        {
            // The caption comes from resources by key; TryFindResource returns null when the key
            // is not found, so the caption is then null.
            string caption = TryFindResource("msgboxtextOutputDataInconsistentCaption") as string;
            MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        
        /// <summary>
        /// Returns whether opening may go ahead when folders are part of the selection.
        /// </summary>
        private bool CheckAndConfirmFolderSelection()
        {
            // With no folders selected there is nothing to confirm.
            if (!MainWindow.NetworkProjectPane.SelectedNetworkFolders.Any())
                return true;
            // When the user option is on, the prompt's result decides; when it is off, opening
            // goes ahead without asking.
            if(UserSettingsManager.UserOptions.Show_all_output_reports_opening_message)
                return PromptFolderSelectedConfirmationMessage();
            return true;
        }
        #endregion

        /// <summary>
        /// Enables the Open Assign User Report command.
        /// </summary>
        private void commandAssignOpenUserReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute is false on an empty selection, because All passes but Any fails. Every
            // selected network needs at least one site and the Assignment type, and at least one
            // must be input-compatible and have network output.
            e.CanExecute = CheckLicence() && Project != null && Project.HasNetworks && MainWindow.NetworkProjectPane.SelectedNetworks.All(n => n.NetworkSites.Count > 0 && n.NetworkType == enumSINetworkTypes.Assignment) && MainWindow.NetworkProjectPane.SelectedNetworks.Any(n => n.IsInputDataCompatible && n.HasNetworkOutput);
            // The ribbon button's IsEnabled is also set directly from the same result, so the
            // button matches the command state on each re-query.
            ribbonButtonOpenAssignUserReport.IsEnabled = e.CanExecute;
        }

        #endregion // Assign Report Context

    }
}
