/*
 * Handles the ribbon commands that open network output reports: summary, signal phase timings,
 * signal offsets, diagnostics, graphs, variable runs and approach displays. Each Executed handler
 * reads the network selection and the user report settings, and most ask for folder confirmation.
 * It then captures the active tab group and gives TabItemsManager.OpenReports a lambda that calls
 * a ShowTabOutput method. Each CanExecute handler judges the project and selection, mostly through
 * CheckNetworkOutputCanExecute with a per-command network predicate, and several also set their
 * ribbon button's IsEnabled and grey or black foreground to match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for NetworkOutputRibbonTab.xaml
    /// </summary>
    public partial class NetworkOutputRibbonTab : BaseSIRibbonTab
    {

        #region Command events

        #region NetworkNetworkSummary

        private void commandNetworkSummary_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            IEnumerable<Network> selectedNetworks = GetSelectedNetworksForOutput();

            // Both queries are deferred LINQ, so the ReportID, IsSelected and option filters run
            // again each time ShowTabOutputSummaryReports enumerates them inside its loops, not
            // here. Only movement classes tagged with report 202 are counted.
            IEnumerable<int> selectedNetworkMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 202 && mc.IsSelected).Select(mc => mc.MC_class);
            IEnumerable<Options_StandardReport> selectedOptions = UserSettingsManager.SortedNetworkSummaryDisplayTypeOptions.Where(s => s.IsSelected);

            // The active tab group is read now and captured by the lambda, so the reports go to
            // the group that was active when the command ran.
            TabManager tabmanager = TabItemsManager.Tabmanager;
            TabGroup activeTabGroup = tabmanager.ActiveTabGroup;

            // With no display type chosen there is nothing to produce, so the handler calls the
            // drop-down-open handler with a null event argument and returns before the folder
            // confirmation.
            if (!selectedOptions.Any())
            {
                On_NetworkSummaryDropDownOpen(ribbonSplitButtonNetworkSummary, null);
                return;
            }

            // Select user setting to check
            if (!CheckAndConfirmFolderSelection())
                return;

            TabItemsManager.OpenReports(() => ShowTabOutputSummaryReports
            (
                selectedNetworks,
                selectedOptions,
                selectedNetworkMCs,
                activeTabGroup
            ));
        }

        /// <summary>
        /// Opens the summary report (202) of each network for each chosen summary display type
        /// (option 4 as 4, any other as 2) and each chosen movement class the network includes.
        /// </summary>
        private void ShowTabOutputSummaryReports(IEnumerable<Network> selectedNetworks, IEnumerable<Options_StandardReport> selectedOptions, IEnumerable<int> selectedMovementClasses, TabGroup activeTabGroup)
        {
            // The nested loops make one ShowOrCreate call per network, option and shared movement
            // class. Intersect keeps each selected class once, in selected order, and only if the
            // network includes it. For example, selected {1, 2, 5} and included {2, 5, 7} give
            // classes 2 and 5, so two display options make four calls for that network.
            foreach (var network in selectedNetworks)
                foreach (var option in selectedOptions)
                    foreach (var mc in selectedMovementClasses.Intersect(network.IncludedMCClassesWithAllMC))
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(option.Option == 4 ? 4 : 2, 202, network, Project, 0, mc, activeTabGroup);
        }

        private void commandNetworkSummary_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Uses the base output check with no extra predicate. The split button's foreground
            // and IsEnabled are then set by hand to follow the command state.
            e.CanExecute = CheckNetworkOutputCanExecute();

            if (!e.CanExecute)
            {
                ribbonSplitButtonNetworkSummary.Foreground = System.Windows.Media.Brushes.Gray;
            }
            else
            {
                ribbonSplitButtonNetworkSummary.Foreground = System.Windows.Media.Brushes.Black;
            }

            ribbonSplitButtonNetworkSummary.IsEnabled = e.CanExecute;
        }
        #endregion

        #region NetworkSignalPhaseTimings

        private void commandNetworkSignalPhaseTimings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Select user setting to check
            if (!CheckAndConfirmFolderSelection())
                return;

            TabManager tabmanager = TabItemsManager.Tabmanager;
            TabGroup activeTabGroup = tabmanager.ActiveTabGroup;

            // Phase timings and signal offsets share ShowTabOutputSignalReports and differ only in
            // the report ID passed.
            TabItemsManager.OpenReports(() => ShowTabOutputSignalReports
            (
                214,
                activeTabGroup
            ));
        }

        private void commandNetworkSignalPhaseTimings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A site whose Site is null counts as unsignalled through the ?? false. This is the
            // same predicate that ShowTabOutputSignalReports uses to pick the networks it opens.
            e.CanExecute = CheckNetworkOutputCanExecute(n => n.NetworkSites.Any(s => s.Site?.IsSignals ?? false));
        }
        #endregion

        /// <summary>
        /// Opens a signal report (214 phase timings, 209 signal offsets) of each network selected
        /// for output that has a signalled site.
        /// </summary>
        private void ShowTabOutputSignalReports(int reportID, TabGroup activeTabGroup)
        {
            // Networks are filtered here, when the reports open, rather than in the Executed
            // handler. Every network gets the same fixed arguments 2, 0 and -3.
            foreach (var network in GetSelectedNetworksForOutput(n => n.NetworkSites.Any(s => s.Site?.IsSignals ?? false)))
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(2, reportID, network, Project, 0, -3, activeTabGroup);
        }

        #region Signal offsets
        private void commandNetworkSignalOffsets_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Select user setting to check
            if (!CheckAndConfirmFolderSelection())
                return;

            TabManager tabmanager = TabItemsManager.Tabmanager;
            TabGroup activeTabGroup = tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(() => ShowTabOutputSignalReports
            (
                209,
                activeTabGroup
            ));
        }

        private void commandNetworkSignalOffsets_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkOutputCanExecute(n => n.NetworkSites.Any(s => s.Site?.IsSignals ?? false));
        }
        #endregion

        #region Diagnostics

        private void commandNetworkDiagnostics_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Select user setting to check
            if (!CheckAndConfirmFolderSelection())
                return;

            TabManager tabmanager = TabItemsManager.Tabmanager;
            TabGroup activeTabGroup = tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(() => ShowTabOutputAggregateReport
            (
                activeTabGroup
            ));
        }

        private void commandNetworkDiagnostics_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts false, so any path that skips the final test leaves the command disabled.
            // That includes an empty selection or a selection failing the site and type test.
            bool canExecute = false;

            if (!CheckLicence())
                canExecute = false;

            else
            if (Project == null)
                canExecute = false;

            else
            if (!Project.HasNetworks)
                canExecute = false;

            else
            {
                // Reads the project pane's selection directly instead of calling
                // GetSelectedNetworksForOutput, so the test covers every selected network.
                IEnumerable<Network> selectedNetworks = MainWindow.NetworkProjectPane.SelectedNetworks;

                // Every selected network must fail the Eq(0) test on its site count and pass the
                // Eq test against Corridor, yet only one needs IsOutputDataCompatible. Two
                // corridors with one compatible enable the command, while a single non-corridor in
                // the selection disables it.
                if (selectedNetworks.Any()
                    && selectedNetworks.All(n => !n.NetworkSites.Count.Eq(0) && n.NetworkType.Eq(AlroVex.SI.Resources.enumSINetworkTypes.Corridor)))
                { 
                    if (!selectedNetworks.Any(n => n.IsOutputDataCompatible))
                        canExecute = false;

                    else
                        canExecute = true;
                }
            }

            e.CanExecute = canExecute;
        }
        #endregion

        #region NetworkGraphs

        private void commandNetworkGraphs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only networks whose output analysis method flag is 0 are passed on, the same
            // predicate the CanExecute handler uses. The list is built before OpenReports runs.
            IEnumerable<Network> selectedNetworks = GetSelectedNetworksForOutput(n => n.NetworkOutput.Analysis_method_flag == 0);

            TabManager tabmanager = TabItemsManager.Tabmanager;
            TabGroup activeTabGroup = tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(() => ShowTabOutputNetworkReports
            (
                selectedNetworks,
                activeTabGroup
            ));
        }

        private void commandNetworkGraphs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both IsEnabled and foreground are set inside each branch, so the button always
            // matches the latest evaluation.
            e.CanExecute = CheckNetworkOutputCanExecute(n => n.NetworkOutput.Analysis_method_flag == 0);

            if (!e.CanExecute)
            {
                ribbonButtonNetworkGraphs.IsEnabled = false;
                ribbonButtonNetworkGraphs.Foreground = System.Windows.Media.Brushes.Gray;
            }
            else
            {
                ribbonButtonNetworkGraphs.IsEnabled = true;
                ribbonButtonNetworkGraphs.Foreground = System.Windows.Media.Brushes.Black;
            }
        }

        #endregion

        #region NetworkVariableRun

        private void commandNetworkVariableRun_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Networks are taken by output flag 0 before the folder confirmation, so a cancelled
            // confirmation simply discards them.
            IEnumerable<Network> networks = GetSelectedNetworksForOutput(n => n.NetworkOutput.Analysis_method_flag == 0);

            // Select user setting to check
            if (!CheckAndConfirmFolderSelection())
                return;

            TabManager tabmanager = TabItemsManager.Tabmanager;
            TabGroup activeTabGroup = tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(() => ShowTabOutputVariableStandardNetworkReports
            (
                networks,
                activeTabGroup
            ));
        }

        private void commandNetworkVariableRun_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A null Site gives a null flag, which compares unequal to both 3 and 4, so such sites
            // never enable the command. One site with flag 3 or 4 is enough to enable a network.
            e.CanExecute = CheckNetworkOutputCanExecute(n => n.NetworkSites.Any(s => s.Site?.Analysis_method_flag == 3 || s.Site?.Analysis_method_flag == 4));

            ribbonButtonNetworkVariableRun.IsEnabled = e.CanExecute;

            if (e.CanExecute)
                ribbonButtonNetworkVariableRun.Foreground = System.Windows.Media.Brushes.Black;
            else
                ribbonButtonNetworkVariableRun.Foreground = System.Windows.Media.Brushes.Gray;
        }

        #endregion

        #region NetworkApproachDisplay

        private void commandNetworkApproachDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Displays are picked by their network selection flag from the visible sorted list.
            // The query is deferred, so the emptiness check below and the later report loop each
            // re-run the filter.
            IEnumerable<Options_ApproachDisplay> displays = UserSettingsManager.SortedOptions_ApproachDisplays_visible.Where(s => s.IsSelected_Network);

            // As with the summary command, an empty choice goes to the approach display drop-down
            // handler instead, before any folder confirmation.
            if (!displays.Any())
            {
                On_NetworkApproachDisplayDropDownOpen(ribbonButtonApproachDisplays, null);
                return;
            }

            // Select user settings to check
            if (!CheckAndConfirmFolderSelection())
                return;

            TabManager tabmanager = TabItemsManager.Tabmanager;
            TabGroup activeTabGroup = tabmanager.ActiveTabGroup;

            TabItemsManager.OpenReports(() => ShowTabOutputApproachReports
            (
                displays,
                activeTabGroup
            ));
        }

        private void commandNetworkApproachDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled on the base output check alone, and the button's foreground and IsEnabled
            // follow the result.
            e.CanExecute = CheckNetworkOutputCanExecute();

            if (!e.CanExecute)
            {
                ribbonButtonApproachDisplays.Foreground = System.Windows.Media.Brushes.Gray;
            }
            else
            {
                ribbonButtonApproachDisplays.Foreground = System.Windows.Media.Brushes.Black;
            }
            
            ribbonButtonApproachDisplays.IsEnabled = e.CanExecute;
        }
        #endregion

        #endregion

    }
}
