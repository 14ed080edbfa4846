/*
 * Ribbon command handlers that move the selected networks into a folder and open input and report
 * tabs for them. Each CanExecute handler enables its command from the tree selection, either
 * directly or through CheckNetworkInputCanExecute. Each report handler checks the folder
 * selection, collects networks with GetSelectedNetworksForInput and opens tabs through
 * ShowOrCreate inside a TabItemsManager.OpenReports callback. Movement inputs fan out further, to
 * one tab per network, display and movement class.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for NetworkSetupRibbonTab.xaml
    /// </summary>
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {
        private void commandNetworkMoveTo_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // OfType keeps only Network items, so any folders or other items selected in the tree
            // are not moved.
            var networks = MainWindow.TreeViewNetworks.SelectedItems.OfType<Network>();
            var folder = e.Parameter as NetworkFolder;

            Project.MoveNetworksToFolder(networks, folder);

            // After the move, the moved networks are selected again in the tree.
            MainWindow.TreeViewNetworks.ReapplySelections(networks.ToList<object>());
        }

        private void commandNetworkMoveTo_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            var selectedNetworks = MainWindow.TreeViewNetworks.SelectedItems.OfType<Network>();

            // The command is enabled only when at least one Network is among the selected tree
            // items.
            if (!selectedNetworks.Any())
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        private void commandNetworkSettingsSummary_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // When this returns false the command ends without opening anything.
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }
            // The group is read before the callback, so every tab created inside it goes to the
            // group that was active when the command ran.
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() => { foreach (var network in GetSelectedNetworksForInput(true)) TabItemsManager.ShowOrCreate<SiteSettingsSummaryTabItem>(network, activeTabGroup); });
        }

        private void commandNetworkSettingsSummary_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkInputCanExecute(false, true);
        }

        private void commandNetworkInputSummary_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() => { foreach (var network in GetSelectedNetworksForInput()) TabItemsManager.ShowOrCreate<NetworkInputTabItem>(network, activeTabGroup); });
        }

        private void commandNetworkInputSummary_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkInputCanExecute(false, false);
        }

        private void commandNetworkApproachDistances_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }

            // With no networks found, OpenReports is never called.
            var networks = GetSelectedNetworksForInput(false, null);

            if (!networks.Any())
            {
                return;
            }

            // Opens report 212 for each network with these fixed arguments. Unlike the other
            // handlers, it passes no tab group.
            TabItemsManager.OpenReports(() => { foreach (var network in networks) TabItemsManager.ShowOrCreate<StandardReportTabItem>(2, 212, network, Project, 0, -3); });

        }

        private void commandNetworkApproachDistances_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkInputCanExecute(false, false);
        }

        private void commandNetworkMovementInputs_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            var selectedNetworks = GetSelectedNetworksForInput(false, null);

            if (!selectedNetworks.Any())
            {
                return;
            }

            // Movement display options the user has marked for networks.
            var displays = AlroVex.SI.UI.Classes.UserSettingsManager.SortedOptions_MovementInputs.Where(s => s.IsSelected_Network);

            // Movement classes the user has ticked for report 216.
            var selectedMovementClasses = AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 216 && mc.IsSelected).Select(mc => mc.MC_class);

            // Movement classes included by any selected network, each listed once.
            var networkMovementClasses = selectedNetworks.SelectMany(n => n.IncludedMCClasses).Distinct();

            // The command stops when there is no overlap of classes or no display, unless every
            // display is in group 5. With an empty display list, All is true, so the handler goes
            // on.
            if (!networkMovementClasses.Intersect(selectedMovementClasses).Any() || !displays.Any())
            {
                if (!displays.All(d => d.MovementDisplayGroup_id == 5))
                {
                    return;
                }
            }

            // The folder check runs only after the checks that can end the command.
            if (!CheckAndConfirmFolderSelection())
            {
                return;
            }

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            TabItemsManager.OpenReports(() => { OpenMovementInputsReports(activeTabGroup, selectedNetworks, displays, selectedMovementClasses); });
        }

        /// <summary>
        /// Opens the movement inputs report (216) of each network, one tab per display (report
        /// option 21600 plus the display id): displays 39, 40, 41 and 50 once for all classes,
        /// the others once per chosen movement class the network includes.
        /// </summary>
        private void OpenMovementInputsReports(TabGroup activeTabGroup, IEnumerable<Network> networks, IEnumerable<Options_MovementDisplay> displays, IEnumerable<int> selectedMovementClasses)
        {
            foreach (var network in networks)
            {
                // Only classes both chosen by the user and included in this network get per-class
                // tabs.
                IEnumerable<int> intersect = selectedMovementClasses.Intersect(network.IncludedMCClasses);

                // Example: with classes {1,2,3} in the network, {2,3,4} chosen and displays
                // {39,45}, this loop opens 21639 with class 0. The next loop opens 21645 for
                // classes 2 and 3, so three tabs in all.
                foreach (var d in displays.Where(d => d.MovementDisplay_id == 39 || d.MovementDisplay_id == 40 || d.MovementDisplay_id == 41 || d.MovementDisplay_id == 50))
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(2, 216, network, Project, 21600 + d.MovementDisplay_id, 0, activeTabGroup);

                foreach (int mcClass in intersect)
                    foreach (var d in displays.Where(d => d.MovementDisplay_id != 39 && d.MovementDisplay_id != 40 && d.MovementDisplay_id != 41 && d.MovementDisplay_id != 50))
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(2, 216, network, Project, 21600 + d.MovementDisplay_id, mcClass, activeTabGroup);
            }
        }

        private void commandNetworkMovementInputs_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkInputCanExecute(false, false);
            // The split button beside the command follows the command's enabled state.
            ribbonButtonNetworkMovementInputsDisplaySplit.IsEnabled = e.CanExecute;
        }
    }
}
