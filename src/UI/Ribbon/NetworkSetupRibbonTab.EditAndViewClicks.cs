/*
 * Handles the network setup ribbon commands that open editors and reports for the networks
 * selected for input. The input, settings, results and intersection handlers run their work
 * through ApplyToTheNetwork and loop over GetSelectedNetworksForInput, asking
 * TabItemsManager.ShowOrCreate for one tab per network. Report views go through
 * StandardReportTabItem with a report type fixed or chosen per handler. The movement display view
 * opens one report covering all selected networks, after checking the command parameter against
 * the movement display repository.
 */
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Linq;
using System.Windows.Input;
using Res = AlroVex.SI.Resources.Using_SIResourceManager;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {
        #region Input
        /// <summary>
        /// Unlike the other handlers, this one passes false to GetSelectedNetworksForInput.
        /// </summary>
        private void EditNetworkInputs_Click(object paramSender, ExecutedRoutedEventArgs e)
        {
            // The active group is read once before the action runs, so every tab opened in the
            // loop lands in the same group.
            var activeTabGroup = TabItemsManager.GetActiveTabGroup();

            this.ApplyToTheNetwork((Action)(() =>
            {
                foreach (Network selectedNetwork in this.GetSelectedNetworksForInput(false))
                    this.TabItemsManager.ShowOrCreate<NetworkInputTabItem>(selectedNetwork, activeTabGroup);
            }));
        }
        #endregion Input

        #region Settings
        private void EditNetworkSettings_Click(object paramSender, ExecutedRoutedEventArgs e)
        {
            var activeTabGroup = TabItemsManager.GetActiveTabGroup();

            this.ApplyToTheNetwork((Action)(() =>
            {
                foreach (Network selectedNetwork in this.GetSelectedNetworksForInput())
                    this.TabItemsManager.ShowOrCreate<SiteSettingsSummaryTabItem>(selectedNetwork, activeTabGroup);
            }));
        }
        #endregion Settings

        #region Processing
        private void ViewNetworkResults_Click(object paramSender, ExecutedRoutedEventArgs e)
        {
            // Default report type for every selected layout option other than Arrows.
            const int networkLayoutReportType = 2;

            var activeTabGroup = TabItemsManager.GetActiveTabGroup();

            this.ApplyToTheNetwork((Action)(() =>
            {
                foreach (Network selectedNetwork in this.GetSelectedNetworksForInput())
                {
                    // One tab request is made per selected network per selected display option, so
                    // 2 networks with 2 options selected give 4 calls.
                    foreach (var option in UserSettingsManager.SortedNetworkLayoutDisplayTypeOptions.Where(s => s.IsSelected))
                    {
                        int reportType = networkLayoutReportType;
                        // The Arrows option switches to the arrows display report type; every
                        // other option keeps the value 2.
                        if ((NetworkLayoutConsts.NLayout_TextAndGraphicalDisplayTypes)option.Option == NetworkLayoutConsts.NLayout_TextAndGraphicalDisplayTypes.Arrows)
                            reportType = (int)StandardReportTabItem.Type.NetworkLayoutArrowsDisplay;

                        this.TabItemsManager.ShowOrCreate<StandardReportTabItem>(reportType, Res.FileResources.tu_networklayout, selectedNetwork, Project, 0, (int)AssignDatafile.NetworkVolume, activeTabGroup);
                    }
                }
            }));
        }
        #endregion Processing

        #region Scheme management
        private void ViewIntersectionResults_Click(object paramSender, ExecutedRoutedEventArgs e)
        {
            const int intersectionLayoutReportType = 7;

            this.ApplyToTheNetwork((Action)(() =>
            {
                foreach (Network selectedNetwork in this.GetSelectedNetworksForInput())
                {
                    // The report is opened for the network's AssignScheme rather than the network
                    // itself, and no tab group is passed.
                    this.TabItemsManager.ShowOrCreate<StandardReportTabItem>(intersectionLayoutReportType, Res.FileResources.tu_intersectionlayout, selectedNetwork.AssignScheme, Project);
                }
            }));
        }
        #endregion Scheme management

        #region Movements
        private void ViewMovementDataAndDisplays_Click(object paramSender, ExecutedRoutedEventArgs e)
        {
            // The selection is read before the parameter checks, and it is read even if a check
            // then returns early.
            var networks = this.GetSelectedNetworksForInput();

            // A command without a parameter opens nothing.
            if (e.Parameter == null)
            {
                return;
            }

            // The parameter must be a boxed int, or the cast throws. The filtered set is used only
            // to check that the display id exists; the id then picks the report option.
            var md = MovementDisplaysRepository.Instance.Service.movementdisplay_Repository.Get().Where(md => md.Movementdisplay_id == (int)e.Parameter);

            // A display id that is not in the repository ends the command silently.
            if (md.Any() == false)
            {
                return;
            }

            this.ApplyToTheNetwork((Action)(() =>
            {
                // The last argument combines tu_propnetworks and the display id, so for id 5 it is
                // tu_propnetworks times 100 plus 5; ids from 0 to 99 give distinct values for the
                // same tu_propnetworks value.
                TabItemsManager.ShowOrCreate<StandardReportTabItem>(StandardReportTabItem.Type.CustomMovementClassDisplayMultipleNetworks, Res.FileResources.tu_propnetworks, networks, Project, Res.FileResources.tu_propnetworks * 100 + (int)e.Parameter);
            }));
        }

        private void ViewMovementDisplays_Click(object paramSender, ExecutedRoutedEventArgs e)
        {
            var selectedNetworks = GetSelectedNetworksForInput();
            var selectedMovementClasses = GetSelectedMovementClassesForInput(MovementClassOptions.OnInput);
            var displays = UserSettingsManager.SortedMovementDisplayOptions.Where(s => s.IsSelected);
            var activeTabGroup = TabItemsManager.GetActiveTabGroup();
        }
        #endregion Movements
    }
}
