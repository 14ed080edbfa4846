/*
 * Opens network output reports for lane changes, approach lane flows, lane utilisation and
 * movement flows from ribbon commands. Each Executed handler reads the user's selected display
 * types and movement classes from UserSettingsManager and checks that at least one report could
 * open. It then confirms the output folder and, inside TabItemsManager.OpenReports, opens one
 * StandardReportTabItem per network, display type and movement class. When the selection would
 * open nothing, the handler opens the matching drop-down instead so the user can pick. Each
 * CanExecute handler mirrors CheckNetworkOutputCanExecute into its button's enabled state and grey
 * or black text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for NetworkOutputRibbonTab.xaml
    /// </summary>
    public partial class NetworkOutputRibbonTab
    {
        #region ExecuteLaneDelaysLaneFlowsMCDisplays

        /// <summary>
        /// Runs the lane changes report (205). The union of classes across all selected networks is
        /// used only as the gate. Each network later intersects the picked classes with its own, so
        /// it gets no class it lacks. Example: picked {1,3}, network A includes {1}, B includes
        /// {3}: the gate passes, A opens class 1 and B opens class 3.
        /// </summary>
        private void commandNetworkLaneChanges_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedNetworks = GetSelectedNetworksForOutput();

            // These Where queries are deferred, so the settings lists are read again whenever they
            // are enumerated, including inside the OpenReports callback.
            var selectedDisplayTypes = UserSettingsManager.SortedNetworkLaneChangesDisplayTypeOptions.Where(s => s.IsSelected);
            IEnumerable<int> selectedIntersectionMovements = null;
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => (mc.ReportID == 205) && mc.IsSelected).Select(mc => mc.MC_class);

            // Use the union of all the options
            selectedIntersectionMovements = SelectedNetworks
                                            .SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();


            if (selectedMovementClasses.Intersect(selectedIntersectionMovements).Any() &&
                selectedDisplayTypes.Any())
            {
                // If the output folder is not confirmed, the handler returns and opens no report
                // and no drop-down.
                if (!CheckAndConfirmFolderSelection()) return;

                // Read once before any report opens and passed to every ShowOrCreate call, so all
                // reports of one run target the same tab group.
                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() =>
                {
                    foreach (var network in SelectedNetworks)
                    {
                        foreach (var displayType in selectedDisplayTypes)
                        {
                            // The display type list can hold entries for other reports, so only
                            // entries of the lane changes report (205) are run.
                            if (displayType.ReportID != 205) continue;

                            // Example: display option 3 opens mode 2 with report option 20503;
                            // display option 4 opens mode 4 with report option 20504.
                            ShowTabOutputDisplayTypeReport(displayType, network, selectedMovementClasses.Intersect(network.IncludedMCClassesWithAllMC), activeTabGroup);
                        }
                    }
                });
            }
            else On_NetworkLaneChangesDropDownOpen(ribbonButtonNetworkLaneChangesDisplaySplit, null);
        }

        /// <summary>
        /// Sets the split button's enabled state and colour along with CanExecute, so the button
        /// follows CheckNetworkOutputCanExecute on every command requery.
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

        /// <summary>
        /// Runs the approach lane flows report (206). Movement classes come from the report 206
        /// settings, and the gate is the same union check as for lane changes.
        /// </summary>
        private void commandNetworkApproachLaneFlows_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedNetworks = GetSelectedNetworksForOutput();

            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => (mc.ReportID == 206) && mc.IsSelected).Select(mc => mc.MC_class);
            var selectedDisplayTypes = UserSettingsManager.SortedNetworkLaneFlowsDisplayTypeOptions.Where(s => s.IsSelected);
            IEnumerable<int> selectedIntersectionMovements = null;

            // Use the union of all the options
            selectedIntersectionMovements = SelectedNetworks
                                            .SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();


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
                            // The lane flows share the display types of the lane changes (205)
                            // and open their own report, 206.
                            if (displayType.ReportID != 205) continue;

                            // Unlike ShowTabOutputDisplayTypeReport, the report ID is fixed at 206
                            // and the report option is passed as 0. Only the mode (4 for display
                            // option 4, else 2) comes from the display type.
                            foreach (var mc in selectedMovementClasses.Intersect(network.IncludedMCClassesWithAllMC))
                                TabItemsManager.ShowOrCreate<StandardReportTabItem>(displayType.Option == 4 ? 4 : 2, 206, network, Project, 0, mc, activeTabGroup);
                        }
                    }
                });
            }
            else On_NetworkLaneFlowsDropDownOpen(ribbonButtonNetworkLaneFlowsDisplaySplit, null);
        }

        /// <summary>
        /// Enables or disables and greys the lane flows split button in step with
        /// CheckNetworkOutputCanExecute.
        /// </summary>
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

        /// <summary>
        /// Runs the lane utilisation displays without any movement-class gate: it needs only a
        /// selected display type and a selected network.
        /// </summary>
        private void commandNetworkLaneUtilisationDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedNetworks = GetSelectedNetworksForOutput();

            var selectedDisplayTypes = UserSettingsManager.SortedNetworkLaneUtilisationDisplayTypeOptions.Where(s => s.IsSelected);

            if (selectedDisplayTypes.Any() &&
                SelectedNetworks.Any())
            {
                if (!CheckAndConfirmFolderSelection()) return;

                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() =>
                {
                    // Only networks whose CalibrationCongDelay equals 2 get reports. Others are
                    // skipped without a message, so a run can open nothing even though the gate
                    // passed. Each display type is opened once per network with the single
                    // movement class -3.
                    foreach (var network in SelectedNetworks.Where(n => n.CalibrationCongDelay == 2))
                    {

                        foreach (var displayType in selectedDisplayTypes)
                        {
                            // Every picked display type is run here without a ReportID filter.
                            ShowTabOutputDisplayTypeReport(displayType, network, new[] { -3 }, activeTabGroup);
                        }
                    }
                });
            }
            else On_NetworkLaneUtilisationDropDownOpen(ButtonNetworkOutputDisplayLaneUtilisation, null);
        }

        /// <summary>
        /// Same enable and grey pattern as the other CanExecute handlers, applied to the lane
        /// utilisation button.
        /// </summary>
        private void commandNetworkLaneUtilisationDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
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


        /// <summary>
        /// Runs the movement flows report (207). It needs three things to pass: a picked class
        /// included by some network, a selected display type, and a selected flow option.
        /// </summary>
        private void commandNetworkFlowsDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var SelectedNetworks = GetSelectedNetworksForOutput();

            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => (mc.ReportID == 207) && mc.IsSelected).Select(mc => mc.MC_class);
            var selectedDisplayTypes = UserSettingsManager.SortedNetworkMovementFlowDisplayTypeOptions.Where(s => s.IsSelected);
            var selectedOptions = UserSettingsManager.SortedNetworkMovementFlowDisplayOptions.Where(s => s.IsSelected);
            IEnumerable<int> selectedIntersectionMovements = null;

            // Use the union of all the options
            selectedIntersectionMovements = SelectedNetworks
                                            .SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();


            if (selectedMovementClasses.Intersect(selectedIntersectionMovements).Any() &&
                selectedDisplayTypes.Any() &&
                selectedOptions.Any())
            {
                // Declining the folder check ends the command with nothing opened.
                if (!CheckAndConfirmFolderSelection())
                {
                    return;
                }

                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() =>
                {
                    foreach (var network in SelectedNetworks)
                    {
                        // Per matching display type, tabs open for every selected option times
                        // every shared class, with report option 20700 plus the option. Example:
                        // options 1 and 2 with classes {0,5} open four tabs with report options
                        // 20701, 20701, 20702 and 20702.
                        foreach (var displayType in selectedDisplayTypes)
                        {
                            // Display types not of the movement flows report (207) are skipped.
                            if (displayType.ReportID != 207) continue;

                            // Each flow option (arrival, demand, input) is a page of its own.
                            foreach (var option in selectedOptions)
                                foreach (var mc in selectedMovementClasses.Intersect(network.IncludedMCClassesWithAllMC))
                                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(displayType.Option == 4 ? 4 : 2, 207, network, Project, 20700 + option.Option, mc, activeTabGroup);
                        }
                    }
                });
            }
            else On_NetworkMovementFlowsDropDownOpen(ribbonButtonNetworkFlowsDisplay, null);
        }


        /// <summary>
        /// Mirrors CheckNetworkOutputCanExecute into the movement flows button's enabled state and
        /// colour.
        /// </summary>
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

        /// <summary>
        /// Shows an OK-only warning box. The caption is looked up under a resource key and cast
        /// with as, so a missing or non-string resource gives a null caption.
        /// </summary>
        private void showWarningMessage(string msg)
        {
            MessageBox.Show(msg, TryFindResource("msgboxtextMovementDisplayWarningCaption") as string,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
        }

        #endregion

        #region OpenDropDownEvents

        /// <summary>
        /// Opens the report of a network display type (its report ID, option 4 as 4 and any other
        /// as 2, report option the report ID times 100 plus the display type option) for each
        /// movement class given.
        /// </summary>
        private void ShowTabOutputDisplayTypeReport(Options_StandardReport displayType, Network network, IEnumerable<int> movementClasses, TabGroup activeTabGroup)
        {
            // The report option is ReportID times 100 plus Option, and mode 4 is chosen only when
            // Option is 4. An empty movementClasses sequence opens nothing.
            foreach (var mc in movementClasses)
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(displayType.Option == 4 ? 4 : 2, displayType.ReportID, network, Project, displayType.ReportID * 100 + displayType.Option, mc, activeTabGroup);
        }

        /// <summary>
        /// Delegates to the network ribbon tab on the main window, so that tab's handler fills and
        /// opens the layout drop-down.
        /// </summary>
        private void On_NetworkLayoutDropDownOpen(object sender, EventArgs e)
        {
            MainWindow.ribbonTabNetwork.On_NetworkLayoutDropDownOpen(sender, e);
        }

        #endregion
    }
}
