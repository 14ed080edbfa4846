/*
 * Ribbon command handlers that open the OD paths (report 411) and fixed route flows (report 412)
 * outputs, plus the option dialogs behind the split buttons. Each CanExecute handler turns a
 * scheme-output check into both the command state and the button's colour and enabled flag. Each
 * Executed handler reads the selected movement classes and displays from UserSettingsManager and
 * filters the selected networks to those with an output scheme and at least one route included in
 * reports. It then either opens the reports through TabItemsManager.OpenReports or, if nothing
 * usable is selected, opens the display drop-down instead. Both report kinds share
 * OpenAssignODDisplayReports and differ only by report ID.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.TabItems;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls.Ribbon;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows.AssignWindows;
using System.Windows.Markup;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for AssignOutputRibbonTab.xaml
    /// </summary>
    public partial class AssignOutputRibbonTab : BaseSIRibbonTab
    {
        private void commandAssignODPaths_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The foreground and IsEnabled below follow this result, so the button shows grey and
            // inactive whenever the command is unavailable.
            e.CanExecute = CheckSchemeOutputCanExecute(false);

            if (e.CanExecute)
            {
                ribbonButtonAssignTripRouteFlows.Foreground = Brushes.Black;
            }
            else
            {
                ribbonButtonAssignTripRouteFlows.Foreground = Brushes.Gray;
            }

            ribbonButtonAssignTripRouteFlows.IsEnabled = e.CanExecute;
        }

        private void commandAssignODPaths_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // These queries are deferred: they are evaluated at Any here and again at ToList
            // inside the OpenReports callback.
            var displays = UserSettingsManager.SortedOptions_AssignODTripDisplay_visible.Where(s => s.IsSelected);
            // Only movement class rows stored for report 411 count here.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 411 && mc.IsSelected).Select(mc => mc.MC_class);
            // Both a class and a display are needed; otherwise the user is sent to the drop-down
            // to pick them.
            if (selectedMovementClasses.Any() && displays.Any())
            {
                TabItemsManager.OpenReports(() =>
                {
                    // A network qualifies only if it has a scheme, that scheme has output, and at
                    // least one of its routes is included in assign reports.
                    ODPathsOutputReports
                    (MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme && n.SortedRoutes.Any(r => r.IsIncludedInAssignReports)),
                        selectedMovementClasses.ToList(),
                        displays.ToList());
                });
            }
            else
            {
                // The drop-down opener is called with null event args.
                On_ODPathsDisplayDropDownOpen(ribbonButtonAssignTripRouteFlows, null);
            }
        }

        /// <summary>
        /// Opens one OD paths report (411) per network, selected movement class carried by the
        /// network's scheme, and display.
        /// </summary>
        private void ODPathsOutputReports(IEnumerable<Network> networks, List<int> selectedMovementClasses, List<Options_AssignODTripDisplay> displays)
        {
            OpenAssignODDisplayReports(411, networks, selectedMovementClasses, displays);
        }

        /// <summary>
        /// Opens one fixed route flows report (412) per network, selected movement class carried by
        /// the network's scheme, and display.
        /// </summary>
        private void FixedRouteFlowOutputReports(IEnumerable<Network> networks, List<int> selectedMovementClasses, List<Options_AssignODTripDisplay> displays)
        {
            OpenAssignODDisplayReports(412, networks, selectedMovementClasses, displays);
        }

        private void OpenAssignODDisplayReports(int reportID, IEnumerable<Network> networks, List<int> selectedMovementClasses, List<Options_AssignODTripDisplay> displays)
        {
            foreach (var network in networks)
            {
                var scheme = network.AssignScheme;
                // These are the classes both carried by the scheme's volume bin and included in
                // the network. For example, bin classes {1,2,2,3} and network classes {2,3,4} give
                // {2,3}.
                var mcsInScheme = scheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).Distinct().Intersect(network.IncludedMCClasses).ToList();

                // Selected classes the network's scheme does not carry are skipped, so a network
                // can open no tabs at all.
                foreach (var mc in selectedMovementClasses.Where(mc => mcsInScheme.Contains(mc)))
                {
                    foreach (var display in displays)
                    {
                        // One tab per network, class and display. The fifth argument combines
                        // report and display, e.g. report 412 with ODPerformance_id 3 gives 41203.
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(9, reportID, scheme, Project, reportID * 100 + display.ODPerformance_id, mc, null);
                    }
                }
            }
        }

        private void commandAssignFixedRouteFlows_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Besides scheme output, a selected network must have fixed route output.
            e.CanExecute = CheckSchemeOutputCanExecute(false) && CheckSelectedNetworkHasFixedRouteOutput(false);

            if (e.CanExecute)
            {
                ribbonButtonAssignFixedRouteFlows.Foreground = Brushes.Black;
            }
            else
            {
                ribbonButtonAssignFixedRouteFlows.Foreground = Brushes.Gray;
            }

            ribbonButtonAssignFixedRouteFlows.IsEnabled = e.CanExecute;
        }

        private void commandAssignFixedRouteFlows_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // This is the same network filter as for OD paths. The query is deferred and re-runs
            // each time it is enumerated, including inside the OpenReports callback.
            var networks = MainWindow.NetworkProjectPane.SelectedAssignNetworks
                .Where(n => n.AssignScheme != null &&
                            n.AssignScheme.HasOutputAssignScheme &&
                            n.SortedRoutes.Any(r => r.IsIncludedInAssignReports));;

            // This is the union of volume-bin classes across all qualifying networks.
            var assignedMCClasses = networks
                .SelectMany(n => n.AssignScheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass)).Distinct().ToList();

            var selectedMovementClasses =
                UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.IsSelected && mc.ReportID == 412  && mc.MC_class != 0)
                .Select(mc => mc.MC_class);

            var networkMovementClasses = networks.SelectMany(n => n.IncludedMCClasses).Distinct().ToList();

            // Displays come from the full option list, not the sorted visible list used for OD
            // paths.
            var displays =
                UserSettingsManager.Options_AssignODTripDisplay
                .Where(s => s.IsSelected);

            // The class match is checked on unions across networks. A pass here can still open
            // nothing if no single network carries a selected class.
            if (displays.Any() &&
                networks.Any() &&
                networkMovementClasses.Any() &&
                assignedMCClasses.Intersect(networkMovementClasses).Intersect(selectedMovementClasses).Any())
            {
                TabItemsManager.OpenReports(() =>
                {
                    FixedRouteFlowOutputReports(networks, selectedMovementClasses.ToList(), displays.ToList());
                });
            }
            else
            {
                On_FixedRouteFlowsDisplayDropDownOpen(ribbonButtonAssignFixedRouteFlows, null);
            }
        }

        private void OpenTripSummaryDialog(object sender)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            // Only schemes of selected networks that have output are offered to the dialog.
            var window = new TripSummaryOutputDialog
            {
                AssignSchemes = MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme).Select(n => n.AssignScheme),
                Owner = MainWindow
            };

            window.ShowDialog();

            // A null result returns without action and false does nothing. Any true result reruns
            // the summary command with null args, then clears the dialog's schemes.
            switch (window.DialogResult)
            {
                case null:
                    return;
                case false:
                    break;
                default:
                    commandAssignTripSummary_Executed(sender, null);
                    window.AssignSchemes = null;
                    break;
            }
        }

        private void OpenTripPerformanceDialog(object sender)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var window = new TripPerformanceOutputDialog
            {
                AssignSchemes = MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme is { HasOutputAssignScheme: true }).Select(n => n.AssignScheme),
                Owner = MainWindow
            };

            window.ShowDialog();

            switch (window.DialogResult)
            {
                case null:
                    return;
                case false:
                    break;
                default:
                    // Reports are reloaded before the command reruns, so the reopened tabs reflect
                    // the options just confirmed.
                    TabItemsManager.ReloadTripPerformanceReports();
                    commandAssignTripPerformance_Executed(sender, null);
                    window.AssignSchemes = null;
                    break;
            }
        }

        private void OpenODPathsDialog(object sender)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var window = new ODPathsOutputDialog
            {
                AssignSchemes = MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme is { HasOutputAssignScheme: true }).Select(n => n.AssignScheme),
                Owner = MainWindow
            };

            window.ShowDialog();

            switch (window.DialogResult)
            {
                case null:
                    return;
                case false:
                    break;
                default:
                    // Display options are reloaded first, so commandAssignODPaths_Executed reads
                    // the updated selection; if none is selected it reopens the drop-down.
                    TabItemsManager.ReloadODPathDisplays();
                    commandAssignODPaths_Executed(sender, null);
                    window.AssignSchemes = null;
                    break;
            }
        }
    }
}
