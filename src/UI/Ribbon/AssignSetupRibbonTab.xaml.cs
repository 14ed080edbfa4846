/*
 * Wires the Assign ribbon commands to handlers and decides when their buttons are enabled. Each
 * binding is registered on the MainWindow class rather than on this tab, so a command raised
 * anywhere inside a MainWindow is routed to these handlers. The CanExecute handlers share two
 * checks. Both require a project with networks, a valid license, and a selection containing at
 * least one Assign network. The desire-lines split button opens a settings dialog and, once it is
 * accepted, reuses the command's Executed handler to open report 403 for the selected networks.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.AssignWindows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

#pragma warning disable CS0168 // Variable is declared but never used

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for AssignSetupRibbonTab.xaml
    /// </summary>
    public partial class AssignSetupRibbonTab : BaseSIRibbonTab
    {
        #region Commands for Unique Buttons

        //ASSIGN RIBBON COMMANDS -----------------------------------------

        // GLOBAL
        #endregion

        #region Fields

        #endregion

        #region Prperties
        #endregion

        #region Constructor
        /// <summary>
        /// Instantiates a new AssignSetupRibbonTab.
        /// </summary>
        public AssignSetupRibbonTab()
        {
            InitializeComponent();

            // Runs once per tab instance, after the XAML has been loaded.
            CreateCommandBindings();
        }

        #endregion

        #region Public and private methods

        /// <summary>
        /// Create specific command bindings.
        /// </summary>
        private void CreateCommandBindings()
        {
            //ASSIGN TAB BINDINGS ----------
            // GLOBAL

            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(TripMatrixForecastCommand, commandTripMatrixForecast_Executed, commandTripMatrixForecast_CanExecute));

            // Each binding pairs a command with its own Executed/CanExecute handlers, and WPF
            // re-queries CanExecute to enable or disable the matching ribbon button.
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(ModifyAssignSchemeCommand, commandModifyAssignScheme_Executed, commandModifyAssignScheme_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(AssignSchemeNewCommand, commandAssignSchemeNew_Executed, commandAssignSchemeNew_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(AssignNetworkLayoutCommand, commandAssignNetworkLayout_Executed, commandAssignNetworkLayout_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(AssignNetworkOutputsCommand, commandAssignNetworkOutputs_Executed, commandAssignNetworkOutputs_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(DesireLinesCommand, commandDesireLines_Executed, commandDesireLines_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(GATripDisplayCommand, commandGATripDisplay_Executed, commandGATripDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(FixedPathsDisplayCommand, commandFixedPathsDisplay_Executed, commandFixedPathsDisplay_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(AssignNetworkInputSummaryCommand, commandAssignNetworkInputSummary_Executed, commandAssignNetworkInputSummary_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(TripMatrixCommand, commandTripMatrix_Executed, commandTripMatrix_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(CloneWithoutAssignDataCommand, commandCloneWithoutAssignData_Executed, commandCloneWithoutAssignData_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof (MainWindow), new CommandBinding(AssignExportNetworkFlowsCommand, commandAssignExportNetworkFlows_Executed, commandAssignExportNetworkFlows_CanExecute));
        }

        /// <summary>
        /// Determines whether "Assign Networks" buttons are enabled.
        /// </summary>
        /// <param name="allowSingleOnly">if set to <c>true</c>, enabled only when exactly one network is selected.</param>
        /// <param name="network">if not null, checks only the given network.</param>
        /// <returns>
        /// 	<c>true</c> if [is assign network selected] [the specified single network]; otherwise, <c>false</c>.
        /// </returns>
        private bool CheckAssignNetworkCanExecute(bool allowSingleOnly = false, bool allowEmpty = false, Network network = null)
        {
            // An explicit network replaces the pane selection, so the checks below then look at
            // that one network alone.
            var selectedNetworks = network == null ? MainWindow.NetworkProjectPane.SelectedNetworks : new[] { network };

            // With allowSingleOnly the selection must hold exactly one network; otherwise any
            // non-empty selection passes. Take the selection [Assign, other]: with allowEmpty
            // false the final All fails, so the result is false. With allowEmpty true it is true,
            // because the Any still finds the Assign network.
            return Project != null && Project.HasNetworks &&
                LicenseManagerSingleton.Instance.IsLicensed &&
                (allowSingleOnly ? selectedNetworks.Count() == 1 : selectedNetworks.Any()) &&
                selectedNetworks.Any(n => n.NetworkType == enumSINetworkTypes.Assign) &&
                selectedNetworks.All(n => allowEmpty || n.NetworkType == enumSINetworkTypes.Assign);
        }

        /// <summary>
        /// Determines whether "Assign Networks With Output" buttons are enabled.
        /// </summary>
        private bool CheckAssignNetworkHasOutputAndCanExecute(bool allowSingleOnly = false, bool allowEmpty = false)
        {
            var selectedNetworks = MainWindow.NetworkProjectPane.SelectedNetworks;
            // Repeats the basic check and adds two conditions for every selected network: the
            // availability test must pass, and an assign scheme with output must exist.
            return Project != null && Project.HasNetworks &&
                   LicenseManagerSingleton.Instance.IsLicensed &&
                   (allowSingleOnly ? selectedNetworks.Count() == 1 : selectedNetworks.Any()) &&
                   selectedNetworks.Any(n => n.NetworkType == enumSINetworkTypes.Assign) &&
                   selectedNetworks.All(n => allowEmpty || n.NetworkType == enumSINetworkTypes.Assign) &&
                   selectedNetworks.All(n => ai.IsAssignFeatureAvailable(n.NetworkType)) &&
                   selectedNetworks.All(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme);
        }

        #endregion

        #region Command Execute/CanExecute delegates

        private void commandDesireLines_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Desire lines are enabled under the default rules: one or more networks selected, and
            // all of them of Assign type.
            e.CanExecute = CheckAssignNetworkCanExecute();
        }

        /// <summary>
        /// Handles opening the split button's drop-down. The drop-down is closed at once and a
        /// dialog is shown in its place.
        /// </summary>
        private void On_DesireLinesDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButtonEx).IsDropDownOpen = false;
            // Only the first selected Assign network is used, even when several are selected.
            var network = MainWindow.NetworkProjectPane.SelectedAssignNetworks.FirstOrDefault();

            if (network == null)
                return;

            var assignScheme = network.AssignScheme;
            // Without a scheme or its VolumeBin the dialog has nothing to work on, so the handler
            // returns quietly.
            if (assignScheme == null || assignScheme.VolumeBin == null)
                return;

            // The dialog is given the scheme's network sites in sorted order, and MainWindow as
            // owner so it stays modal over it.
            var desireLinesWindow = new DesireLinesWindow
                                    {
                                        Sites = assignScheme.Network.SortedNetworkSites.Select(nw => nw.Site),
                                        AssignScheme = assignScheme,
                                        Owner = MainWindow
                                    };

            desireLinesWindow.ShowDialog();

            // A null DialogResult, as when the dialog is closed without a choice, counts as false,
            // and nothing is reloaded.
            if (desireLinesWindow.DialogResult.GetValueOrDefault())
            {
                // Open desire-line displays are reloaded first. The null-argument call below then
                // opens the reports for the current selection.
                TabItemsManager.ReloadDesireLinesDisplays();
                commandDesireLines_Executed(sender, null);
            }
            ;
        }

        /// <summary>
        /// Executed event handler for the DesireLines command.
        /// </summary>
        private void commandDesireLines_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Picks the movement classes the user selected for report 403. The query is deferred,
            // so it reads the settings each time it is enumerated.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 403 && mc.IsSelected).Select(mc => mc.MC_class);

            // A null argument or a missing parameter means the button or the dropdown handler made
            // the call. In that case one report is opened per selected network.
            if (e == null || e.Parameter == null)
            {
                TabItemsManager.OpenReports(() =>
                {
                    foreach (var n in MainWindow.NetworkProjectPane.SelectedNetworks)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 403, n.AssignScheme, Project, selectedMovementClasses);
                });
                return;
            }

            switch (e.Parameter as string)
            {
                // The string "-1" is sent from a report viewer. Which scheme to use comes from the
                // tab that contains that viewer.
                case "-1":
                    FlowDocumentScrollViewerEnhanced viewer;

                    //This is called from a Network Window
                    if ((viewer = e.Source as FlowDocumentScrollViewerEnhanced) != null)
                    {
                        // Walks up the visual tree from the viewer to the report tab that hosts
                        // it.
                        var reportItem = viewer.FindAncestor<StandardReportTabItem>();
                        var currentAssignScheme = reportItem != null ? reportItem.AssignScheme : null;

                        // When no hosting tab or scheme is found, nothing is opened.
                        if (currentAssignScheme != null)
                            TabItemsManager.OpenReports(() =>
                                                        {
                                                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 403, currentAssignScheme, Project, selectedMovementClasses);
                                                        });
                    };
                    break;

                default:
                    // Any other parameter is only acted on when it is an AssignScheme; other
                    // values are ignored.
                    if (e.Parameter is AssignScheme)
                    {
                        var assignScheme = e.Parameter as AssignScheme;
                        TabItemsManager.OpenReports(() =>
                        {
                            // Opens or shows the report 403 tab for that single scheme, with the
                            // same movement-class filter.
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 403, assignScheme, Project, selectedMovementClasses);
                        });
                    }

                    break;
            }
        }

        private void commandTripMatrix_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The trip matrix button uses the same default enabling rules as desire lines.
            e.CanExecute = CheckAssignNetworkCanExecute();
        }


        #endregion
    }
}
