using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for NetworkOutputRibbonTab.xaml
    /// </summary>
    public partial class NetworkOutputRibbonTab
    {
        #region ExecuteLaneDelaysLaneFlowsMCDisplays

        private void commandNetworkLaneChanges_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedNetworks = GetSelectedNetworksForOutput();

            var selectedDisplayTypes = UserSettingsManager.SortedNetworkLaneChangesDisplayTypeOptions.Where(s => s.IsSelected);
            IEnumerable<int> selectedIntersectionMovements = null;
            // The selection is deferred, so it is evaluated against the current settings when the
            // condition below runs.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => (mc.ReportID == (int)ReportId.NLC) && mc.IsSelected).Select(mc => mc.MC_class);

            // Use the union of all the options
            selectedIntersectionMovements = SelectedNetworks
                                            .SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();


            // Reports open only when a picked movement class is one that some chosen network
            // includes, and at least one display type is picked. Otherwise the drop-down opens so
            // the user can choose.
            if (selectedMovementClasses.Intersect(selectedIntersectionMovements).Any() &&
                selectedDisplayTypes.Any())
            {
                // If the folder check is not confirmed, the command ends here, and neither reports
                // nor the drop-down open.
                if (!CheckAndConfirmFolderSelection()) return;

                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() =>
                {
                    // One report runs for each pair of network and matching display type. For
                    // example, 2 networks and 3 NLC display types run 6 reports.
                    foreach (var network in SelectedNetworks)
                    {
                        foreach (var displayType in selectedDisplayTypes)
                        {
                            // The display type list can hold entries for other reports, so only
                            // entries whose ReportId is NLC are run.
                            if (displayType.ReportId != (int)ReportId.NLC) continue;

                            // The builder template depends on the project's external flow
                            // connection type: "MC" selects NLCBuilder5, and any other name
                            // selects NLCBuilder.
                            var newTemplate = ((ProjectData)DataManager.Data).TransportNetworkData.ExternalFlowConnectionTypeName == "MC"
                                              ? "NLCBuilder5"
                                              : "NLCBuilder";

                            subReportManager.SetAndRunReportTemplate(displayType, newTemplate, network.Id);
                        }
                    }
                });
            }
            else On_NetworkLaneChangesDropDownOpen(ribbonButtonNetworkLaneChangesDisplaySplit, null);
        }

        /// <summary>
        /// The command state and the split button's enabled state and colour are kept in step, so
        /// the button also greys out when network output is unavailable.
        /// </summary>
        private void commandNetworkLaneChanges_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!CheckNetworkOutputCanExecute())
            {
                e.CanExecute = false;
                ribbonButtonNetworkLaneChangesDisplaySplit.IsEnabled = false;
                ribbonButtonNetworkLaneChangesDisplaySplit.Foreground = System.Windows.Media.Brushes.Gray;
                return;
            }

            e.CanExecute = true;
            ribbonButtonNetworkLaneChangesDisplaySplit.IsEnabled = true;
            ribbonButtonNetworkLaneChangesDisplaySplit.Foreground = System.Windows.Media.Brushes.Black;
        }

        private void commandNetworkApproachLaneFlows_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedNetworks = GetSelectedNetworksForOutput();

            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => (mc.ReportID == (int)ReportId.NAF) && mc.IsSelected).Select(mc => mc.MC_class);
            var selectedDisplayTypes = UserSettingsManager.SortedNetworkLaneFlowsDisplayTypeOptions.Where(s => s.IsSelected);
            IEnumerable<int> selectedIntersectionMovements = null;

            // Use the union of all the options
            selectedIntersectionMovements = SelectedNetworks
                                            .SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();


            // Reports open only when a picked NAF movement class is one that some chosen network
            // includes, and at least one display type is picked. Otherwise the options drop-down
            // opens.
            if (selectedMovementClasses.Intersect(selectedIntersectionMovements).Any() &&
                selectedDisplayTypes.Any())
            {
                if (!CheckAndConfirmFolderSelection()) return;

                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() =>
                {
                    foreach (var network in SelectedNetworks)
                    {
                        foreach (var displayType in selectedDisplayTypes)
                        {
                            // Only NAF display types count. The report is run from the fixed
                            // RP007.NAF template, not from the display type itself, so each
                            // network runs it once per matching entry.
                            if (displayType.ReportId != (int)ReportId.NAF) continue;

                            subReportManager.SetAndRunReportTemplate(RP007.NAF, network.Id);
                        }
                    }
                });
            }
            else On_NetworkLaneFlowsDropDownOpen(ribbonButtonNetworkLaneFlowsDisplaySplit, null);
        }

        private void commandNetworkApproachLaneFlows_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!CheckNetworkOutputCanExecute())
            {
                e.CanExecute = false;
                ribbonButtonNetworkLaneFlowsDisplaySplit.IsEnabled = false;
                ribbonButtonNetworkLaneFlowsDisplaySplit.Foreground = System.Windows.Media.Brushes.Gray;
                return;
            }

            e.CanExecute = true;
            ribbonButtonNetworkLaneFlowsDisplaySplit.IsEnabled = true;
            ribbonButtonNetworkLaneFlowsDisplaySplit.Foreground = System.Windows.Media.Brushes.Black;
        }

        private void commandNetworkLaneUtilisationDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedNetworks = GetSelectedNetworksForOutput();

            var selectedDisplayTypes = UserSettingsManager.SortedNetworkLaneUtilisationDisplayTypeOptions.Where(s => s.IsSelected);

            // This report has no movement class filter. It needs at least one display type and at
            // least one chosen network.
            if (selectedDisplayTypes.Any() &&
                SelectedNetworks.Any())
            {
                if (!CheckAndConfirmFolderSelection()) return;

                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() =>
                {
                    // Only networks whose CalibrationCongDelay is 2 get a report. If no chosen
                    // network qualifies, nothing opens, and the drop-down does not open either.
                    foreach (var network in SelectedNetworks.Where(n => n.CalibrationCongDelay == 2))
                    {

                        foreach (var displayType in selectedDisplayTypes)
                        {
                            // Every picked display type is run here without a ReportId filter.
                            subReportManager.SetAndRunReportTemplate(displayType, network.Id);
                        }
                    }
                });
            }
            else On_NetworkLaneUtilisationDropDownOpen(ButtonNetworkOutputDisplayLaneUtilisation, null);
        }

        private void commandNetworkLaneUtilisationDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled and colour follow the command state, so the button looks greyed out whenever
            // the command cannot run.
            e.CanExecute = CheckNetworkOutputCanExecute();

            if (e.CanExecute)
            {
                ButtonNetworkOutputDisplayLaneUtilisation.IsEnabled = true;
                ButtonNetworkOutputDisplayLaneUtilisation.Foreground = System.Windows.Media.Brushes.Black;
            }
            else
            {
                ButtonNetworkOutputDisplayLaneUtilisation.IsEnabled = false;
                ButtonNetworkOutputDisplayLaneUtilisation.Foreground = System.Windows.Media.Brushes.Gray;
            }
        }


        private void commandNetworkFlowsDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedNetworks = GetSelectedNetworksForOutput();

            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => (mc.ReportID == (int)ReportId.NMF) && mc.IsSelected).Select(mc => mc.MC_class);
            var selectedDisplayTypes = UserSettingsManager.SortedNetworkMovementFlowDisplayTypeOptions.Where(s => s.IsSelected);
            var selectedOptions = UserSettingsManager.SortedNetworkMovementFlowDisplayOptions.Where(s => s.IsSelected);
            IEnumerable<int> selectedIntersectionMovements = null;

            // Use the union of all the options
            selectedIntersectionMovements = SelectedNetworks
                                            .SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();


            // This report also needs at least one display option picked, besides a matching
            // movement class and a display type. If any of the three is missing, the drop-down
            // opens instead.
            if (selectedMovementClasses.Intersect(selectedIntersectionMovements).Any() &&
                selectedDisplayTypes.Any() &&
                selectedOptions.Any())
            {
                if (!CheckAndConfirmFolderSelection())
                {
                    return;
                }

                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() =>
                {
                    foreach (var network in SelectedNetworks)
                    {
                        foreach (var displayType in selectedDisplayTypes)
                        {
                            // Display types whose ReportId is not NMF are skipped.
                            if (displayType.ReportId != (int)ReportId.NMF) continue;

                            subReportManager.SetAndRunReportTemplate(displayType, network.Id);
                        }
                    }
                });
            }
            else On_NetworkMovementFlowsDropDownOpen(ribbonButtonNetworkFlowsDisplay, null);
        }


        private void commandNetworkFlowsDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkOutputCanExecute();

            if (!e.CanExecute)
            {
                ribbonButtonNetworkFlowsDisplay.IsEnabled = false;
                ribbonButtonNetworkFlowsDisplay.Foreground = System.Windows.Media.Brushes.Gray;
            }
            else
            {
                ribbonButtonNetworkFlowsDisplay.IsEnabled = true;
                ribbonButtonNetworkFlowsDisplay.Foreground = System.Windows.Media.Brushes.Black;
            }
        }

        private void showWarningMessage(string msg)
        {
            // The caption comes from a resource. If the key is not found, the "as" cast gives
            // null.
            MessageBox.Show(msg, TryFindResource("msgboxtextMovementDisplayWarningCaption") as string,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
        }

        #endregion

        #region OpenDropDownEvents

        private void On_NetworkLayoutDropDownOpen(object sender, EventArgs e)
        {
            // The call is passed to the network ribbon tab, so both tabs share one drop-down
            // handler.
            MainWindow.ribbonTabNetwork.On_NetworkLayoutDropDownOpen(sender, e);
        }

        #endregion
    }
}
