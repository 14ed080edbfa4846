/*
 * Handles two ribbon commands: one opens a layout report for assign schemes, the other lets the
 * user pick OD selections in a dialog, then refreshes open displays and can run preset output
 * reports. Each Execute handler picks its target from the command parameter. A null parameter
 * means the networks selected in the project pane. The string "-1" means the scheme of the report
 * tab that hosts the source viewer. An AssignScheme parameter means that scheme. When a command
 * comes from a report viewer, CanExecute checks the licence, the project, the site count and the
 * network type of that report; otherwise it defers to CheckAssignNetworkCanExecute.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Utilities;
using AlroVex.SI.UI.Windows.AssignWindows;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for AssignSetupRibbonTab.xaml
    /// </summary>
    public partial class AssignSetupRibbonTab : BaseSIRibbonTab
    {

        private void commandAssignNetworkLayout_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter == null)
            {
                // Every selected network is shown inside one OpenReports call, so with two
                // selected networks two report tabs are shown or created in a single pass.
                TabItemsManager.OpenReports(() =>
                {
                    foreach (var n in MainWindow.NetworkProjectPane.SelectedAssignNetworks)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 402, n.AssignScheme, Project, 0, -3, null);
                });
            }
            else if (e.Parameter.Equals("-1"))
            {
                // If the source is not a report viewer, or its enclosing report tab has no scheme,
                // the command does nothing.
                var sourceScrollViewer = e.Source as FlowDocumentScrollViewerEnhanced;

                if (sourceScrollViewer != null)
                {
                    var reportTabItem = sourceScrollViewer.FindAncestor<StandardReportTabItem>();

                    var assignScheme = reportTabItem?.AssignScheme;

                    if (assignScheme != null)
                        TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 402, assignScheme, Project, 0, -3, null));
                }
            }
            else if (e.Parameter is AssignScheme s)
                TabItemsManager.OpenReports(() => TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 402, s, Project, 0, -3, null));
        }

        private void commandAssignNetworkLayout_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // From a report viewer, the command can only be enabled for a signalised network with
            // at least one site; for any other network type CanExecute keeps its default value.
            if (e.Source is FlowDocumentScrollViewerEnhanced sourceScrollViewer)
            {
                var reportTabItem = sourceScrollViewer.FindAncestor<StandardReportTabItem>();

                if (reportTabItem?.Network is { } n && n.NetworkType == enumSINetworkTypes.SIGNALISED)
                    e.CanExecute = LicenseManagerSingleton.Instance.IsLicensed && Project != null && n.NetworkSites.Count > 0 && CheckLayoutNetworkType(AlroVex.SI.Resources.enumSINetworkTypes.SIGNALISED);
            }
            else
                e.CanExecute = CheckAssignNetworkCanExecute(false, false, null);
        }

        /// <summary>
        /// Passes the type to the NotVehicle extension and returns its result unchanged.
        /// </summary>
        private static bool CheckLayoutNetworkType(enumSINetworkTypes networkType)
        {
            return networkType.NotVehicle();
        }

        private void commandAssignNetworkOutputs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the first selected network is used; with no selection, or a network without an
            // assign scheme, the command returns at once.
            var lastNetwork = MainWindow.NetworkProjectPane.SelectedNetworks.FirstOrDefault();

            if (lastNetwork?.AssignScheme == null)
                return;

            // The first OD selection shown falls back in order: the first sorted selection, then
            // the all-zone selection, then a newly created default selection.
            var lastAssignODVolumeBinODSelectionDialog = new AssignODVolumeBinODSelectionDialog()
            {
                ShowProcessButton = false,
                Owner = MainWindow,
                Project = Project,
                ODSelection = lastNetwork.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.FirstOrDefault() ?? lastNetwork.AssignScheme.VolumeBin.AllZoneODSelection ?? lastNetwork.AssignScheme.VolumeBin.CreateDefaultAllODsSelection(),
                SelectedMovementClass = null,
                SelectedNetwork = lastNetwork
            };

            lastAssignODVolumeBinODSelectionDialog.ShowDialog();

            // Once the modal dialog has returned, its reference to the network is cleared.
            lastAssignODVolumeBinODSelectionDialog.SelectedNetwork = null;

            // Only when the dialog is confirmed: the first OD selection is marked if none is
            // selected, and the four kinds of open output displays are reloaded to reflect the new
            // choice.
            if (lastAssignODVolumeBinODSelectionDialog.DialogResult == true)
            {
                if (!lastNetwork.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.Any(static ods => ods.IsSelected))
                    lastNetwork.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.FirstOrDefault().IsSelected = true;

                TabItemsManager.ReloadODPathDisplays();
                TabItemsManager.ReloadTripPerformanceReports();
                TabItemsManager.ReloadFixedRouteFlowDisplays();
                TabItemsManager.ReloadAssignMovementDisplays();
            }

            // ShowReports is read whether or not the dialog was confirmed; when it is set, each
            // selected preset report ID is sent to its matching output command, and unknown IDs
            // are ignored.
            if (!lastAssignODVolumeBinODSelectionDialog.ShowReports)
                return;

            foreach (var display in UserSettingsManager.Options_AssignODPresetReports.Where(static r => r.IsSelected))
            {
                switch (display.ReportID)
                {
                    case 406:
                        AssignOutputRibbonTab.AssignTripPerformanceCommand.Execute(null, this);
                        break;

                    case 409:
                        // IDs 409, 411 and 412 only run when at least one matching visible display
                        // option is selected; 411 and 412 both test the same list.
                        if (UserSettingsManager.SortedOptions_MovementDisplays_visible.Any(static d => d.IsSelected_Assign))
                            AssignOutputRibbonTab.AssignMovementDisplaysCommand.Execute(null, this);
                        break;

                    case 411:
                        if (UserSettingsManager.SortedOptions_AssignODTripDisplay_visible.Any(static d => d.IsSelected))
                            AssignOutputRibbonTab.AssignODPathsCommand.Execute(null, this);
                        break;

                    case 412:
                        if (UserSettingsManager.SortedOptions_AssignODTripDisplay_visible.Any(static d => d.IsSelected))
                            AssignOutputRibbonTab.AssignFixedRouteFlowsCommand.Execute(null, this);
                        break;

                    case 415:
                        NetworkOutputRibbonTab.NetworkDiagnosticsCommand.Execute(null, this);
                        break;
                }
            }
        }

        private void commandAssignNetworkOutputs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any parameter other than "-1", null included, goes to the general check.
            if (e.Parameter == null || !e.Parameter.Equals("-1"))
            {
                e.CanExecute = CheckAssignNetworkCanExecute(true, false, null);
                return;
            }

            // If the source is not a report viewer, or its report has no scheme, CanExecute keeps
            // its default value.
            if (e.Source is FlowDocumentScrollViewerEnhanced sourceScrollViewer)
            {
                var reportTabItem = sourceScrollViewer.FindAncestor<StandardReportTabItem>();
                var assignScheme = reportTabItem?.AssignScheme;

                // Here the network type comes from the scheme's own network, so any non-vehicle
                // type can enable the command.
                if (assignScheme != null)
                    e.CanExecute = LicenseManagerSingleton.Instance.IsLicensed && Project != null && assignScheme.Network.NetworkSites.Count > 0 && CheckLayoutNetworkType(assignScheme.Network.NetworkType);
            }
        }
    }
}
