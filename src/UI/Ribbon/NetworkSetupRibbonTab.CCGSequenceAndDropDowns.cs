using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.TabItems;


namespace AlroVex.SI.UI.Ribbon
{
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {

        #region Events 


        #region Network CCG Phase Sequence Command

        /// <summary>
        /// 'Network CCG Phase Sequence' injector
        /// </summary>
        private void commandNetworkCCGPhaseSequence_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // This is deferred, so the user settings are read only when the intersection below is
            // evaluated. Only movement classes selected for report 123 count.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs
               .Where(mc => mc.ReportID == 123 && mc.IsSelected)
               .Select(mc => mc.MC_class);

            //A CCG given as the command parameter is opened directly
            if (e?.Parameter is not null)
            {
                // A parameter that is not a NetworkCCG ends the command silently, and it never
                // falls back to the selection.
                var paramCCG = e.Parameter as NetworkCCG;
                if (paramCCG is null) return;

                // A CCG without a network is treated as incompatible.
                if (!(paramCCG.Network?.IsInputDataCompatible ?? false)) return;

                TabItemsManager.OpenReports(() => EditCCGPhaseSequence(new List<NetworkCCG> { paramCCG }));
                return;
            }

            // A CCG passed as the parameter skips this check and the folder confirmation. Only the
            // selection path applies them.
            if (!CheckNetworkInputCanExecute()) return;

            var siteList = MainWindow.TreeViewNetworkSites.SelectedItems.OfType<NetworkSite>().ToList();

            //Create a list of NetworkCCG objects associated with the site objects
            List<NetworkCCG> ccgList = [];

            //Collect each distinct CCG of the selected sites.
            foreach (var site in siteList)
            {
                // Sites share CCGs, so each CCG is added once, in the order it is first met.
                if (site.NetworkCCG is not null && !ccgList.Contains(site.NetworkCCG))
                {
                    ccgList.Add(site.NetworkCCG);
                }
            }

            //Without selected sites, use the selected CCGs
            if (!ccgList.Any())
            {
                // Only CollectionViewGroup items are taken. The selection may still hold sites
                // that are not assigned to a CCG, and those are skipped.
                var selectedCCGs = MainWindow.TreeViewNetworkSites.SelectedItems
                    .OfType<CollectionViewGroup>()
                    .Select(cvg => cvg.Name)
                    .OfType<NetworkCCG>();

                foreach (var ccg in selectedCCGs)
                {
                    if (!ccgList.Contains(ccg))
                    {
                        ccgList.Add(ccg);
                    }
                }
            }

            var ccgMovementClasses = ccgList
                .SelectMany(c => c.IncludedMCClassesWithAllMC)
                .Distinct();

            //None of the selected movement classes is included in the CCGs: let the user set the phase sequences first
            if (!selectedMovementClasses.Intersect(ccgMovementClasses).Any())
            {
                On_NetworkSiteCCGPhaseSequenceDropDownOpen(SplitButton_CCGPhaseSequence, null);
                return;
            }

            // The editor opens only after the folder selection is confirmed. Otherwise the command
            // ends with nothing opened.
            if (CheckAndConfirmFolderSelection())
            {
                TabItemsManager.OpenReports(() => EditCCGPhaseSequence(ccgList));
            }
        }

        /// <summary>
        /// Opens the phase sequence report (123) of each CCG, through its first network site, for
        /// each movement class selected for that report that the CCG includes.
        /// </summary>
        private void EditCCGPhaseSequence(IEnumerable<NetworkCCG> ccgs)
        {
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs
               .Where(mc => mc.ReportID == 123 && mc.IsSelected)
               .Select(mc => mc.MC_class);

            foreach (var ccg in ccgs)
            {
                var networkSite = ccg.SortedNetworkSites.FirstOrDefault();
                if (networkSite is null) continue;

                foreach (var mc in selectedMovementClasses.Intersect(ccg.IncludedMCClassesWithAllMC))
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(5, 123, networkSite, Project, 0, mc);
            }
        }



        /// <summary>
        /// 'Network CCG Phase Sequence' evaluator
        /// </summary>
        private void commandNetworkCCGPhaseSequence_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;

            //Enable/Disable based on user level
            if (Project is null || !CheckLicence())
            {
                // The split button is disabled and greyed as well as the command, so the dropdown
                // cannot be opened either.
                e.CanExecute = false;
                SplitButton_CCGPhaseSequence.IsEnabled = false;
                SplitButton_CCGPhaseSequence.Foreground = Brushes.Gray;
                return;
            }

            //A CCG given as the command parameter only needs compatible network input
            if (e?.Parameter is not null)
            {
                if (e.Parameter is NetworkCCG paramCCG)
                {
                    // If the parameter is not a NetworkCCG, CanExecute keeps its default of false.
                    // The button state is left unchanged on this path.
                    e.CanExecute = paramCCG.Network?.IsInputDataCompatible ?? false;
                }
                return;
            }

            if (CheckNetworkInputCanExecute())
            {
                // Only the first compatible selected network is checked for valid CCGs.
                var selectedNetwork = MainWindow.NetworkProjectPane.SelectedNetworks.FirstOrDefault(n => n.IsInputDataCompatible);

                if (selectedNetwork is not null && selectedNetwork.HasValidCCGs)
                {
                    //List the newtwork CCGs. Check at least one node has been assigned to a CCG.
                    List<NetworkCCG> networkCCGs = [];

                    foreach (var site in MainWindow.NetworkProjectPane.SelectedNetworkSites)
                    {
                        // The command is enabled only when at least one selected site is assigned
                        // to a CCG. Selected CCG group headers alone leave it disabled here,
                        // although Executed accepts them.
                        if (site.NetworkCCG is not null && !networkCCGs.Contains(site.NetworkCCG))
                        {
                            networkCCGs.Add(site.NetworkCCG);
                        }
                    }

                    canExecute = networkCCGs.Count > 0;
                }
            }

            e.CanExecute = canExecute;

            if (e.CanExecute)
            {
                SplitButton_CCGPhaseSequence.IsEnabled = true;
                SplitButton_CCGPhaseSequence.Foreground = Brushes.Black;
            }
            else
            {
                SplitButton_CCGPhaseSequence.IsEnabled = false;
                SplitButton_CCGPhaseSequence.Foreground = Brushes.Gray;
            }
        }

        private void On_NetworkSiteCCGPhaseSequenceDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            IEnumerable<NetworkSite> networkSites = MainWindow.TreeViewNetworkSites.SelectedItems
            .OfType<NetworkSite>()
            .ToList();

            //Without selected sites, use the sites of the selected CCGs
            if (!networkSites.Any())
            {
                networkSites = MainWindow.TreeViewNetworkSites.SelectedItems
                .Cast<CollectionViewGroup>()
                .Select(cvg => cvg.Name)
                .OfType<NetworkCCG>()
                .SelectMany(ccg => ccg.NetworkSites)
                .ToList();
            }

            // Owner keeps the modal dialog centred on and above the main window.
            var dialog = new NetworkSitePhaseSequenceDialog() { NetworkSites = networkSites, Owner = MainWindow };
            dialog.ShowDialog();

         
            bool? dialogResult = dialog.DialogResult;

            if (dialogResult == true)
            {
                // Passing null arguments takes the selection path, not the parameter path, so the
                // phase sequence editor opens for the selected sites' CCGs after the dialog is
                // accepted. If the selected movement classes still match none of them, the same
                // dialog opens again.
                commandNetworkCCGPhaseSequence_Executed(sender, null);
            }
        }


        #endregion

        #region Network Layout Command

        /// <summary>
        /// 'Network Layout' injector
        /// </summary>

        internal void On_NetworkLayoutDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;
            var dialog = new NetworkLayoutDialog() { Networks = GetSelectedNetworksForInput(), Owner = MainWindow };
            dialog.ShowDialog();

            // The layout command runs only when the dialog is accepted. Cancelling or closing it
            // leaves the network unchanged.
            if (dialog.DialogResult is true)
            {
                commandNetworkLayout_Executed(sender, null);
            }
        }

        #endregion

        #region Network Movement Inputs Command

        /// <summary>
        /// 'Network Movement Inputs' injector
        /// </summary>
        private void On_NetworkMovementInputsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;
            var dialog = new NetworkMovementInputDialog() { Networks = GetSelectedNetworksForInput(), Owner = MainWindow };
            dialog.ShowDialog();
            if (dialog.DialogResult is true)
            {
                commandNetworkMovementInputs_Executed(sender, null);
            }
        }



        #endregion

        #endregion
    }
}
