/*
 * Handles the tab and display-menu logic of the volumes dialog, together with the slide panels
 * shown beside its tabs. A tab change passes through dialogTabControl_SelectionChanged into
 * UpdateVolumeSlidePanelMode. That method sets the volumes panel's mode and local-volume flags
 * from the selected tab and the selected site scenario, then queues a refresh and fit. The menu
 * handlers select or deselect the movement-ID, layout, volumes and linked-scenario panels.
 * GetNumericDataItem maps pedestrian property names to numeric data item keys.
 */
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Controls.Primitives;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for VolumesDialog.xaml
    /// </summary>
    public partial class VolumesDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Translates a property name into its numeric data item key by exact, case-sensitive
        /// string match. For example, "Walking_speed" yields "numericdataitem_ped_crossing_speed".
        /// Names not listed go to the default branch.
        /// </summary>
        private string GetNumericDataItem(string propertyName)
        {
            switch (propertyName)
            {
                case "Exit_distance":
                    return "numericdataitem_downstream_distance_peds";
                case "Approach_distance":
                    return "numericdataitem_approach_travel_distance_peds";
                case "Crossing_distance":
                    return "numericdataitem_ped_crossing_distance";
                case "Conflict_zone_length":
                    return "numericdataitem_ped_conflict_zone_length";
                case "Walking_speed":
                    return "numericdataitem_ped_crossing_speed";
                case "Queue_space":
                    return "numericdataitem_queue_space_ped";
                case "Opposing_ped_factor":
                    return "";
                case "Volume":
                    return "numericdataitem_volume_peds";
                case "Growth_rate":
                    return "numericdataitem_growth_rate";
                case "Practical_degree_of_saturation":
                    return "numericdataitem_practical_degree_of_saturation";
                case "Saturation_flow":
                    return "numericdataitem_saturation_flow_peds";
                case "Peak_flow_factor":
                    return "numericdataitem_peak_flow_factor";
                case "Flow_scale":
                    return "numericdataitem_flow_scale";

                default: return "";
            }
        }

        private void dialogTabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selection changes in lists or combo
            // boxes inside a tab also arrive here. Checking the source keeps those from
            // reconfiguring the panel and clearing focus.
            if (e.Source is not TabControl)
                return;

            // The vehicle tabs and the pedestrian tab take the same steps. They reconfigure the
            // volumes panel, drop logical focus within VolumeInputDataTable's focus scope, clear
            // keyboard focus and turn quick input off. Any other tab leaves all of this unchanged.
            if (dialogTabControl.SelectedItem == tabitemVehicleVolumes ||
                dialogTabControl.SelectedItem == tabitemVolumeFactors)
            {
                UpdateVolumeSlidePanelMode();
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(VolumeInputDataTable), null);
                Keyboard.ClearFocus();
                IsQuickInputEnabled = false;
                return;
            }

            if (dialogTabControl.SelectedItem == tabitemPedVolumes)
            {
                UpdateVolumeSlidePanelMode();
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(VolumeInputDataTable), null);
                Keyboard.ClearFocus();
                IsQuickInputEnabled = false;
                return;
            }

        }

        /// <summary>
        /// Vehicle tabs clear the pedestrian flags, and the pedestrian tab clears the vehicle local
        /// flag, so at most one local flag is set. The local flag is true when no scenario is
        /// selected or the scenario's VolumeType is Local, and false otherwise. If no volume tab is
        /// selected, the method returns before queuing a refresh.
        /// </summary>
        private void UpdateVolumeSlidePanelMode()
        {
            if (dialogTabControl.SelectedItem == tabitemVehicleVolumes)
            {
                volumesSlidePanel.IsPedestriansDialog = false;
                volumesSlidePanel.VolumeMode = SiteVolumeSlidePanelMode.VehicleVolumes;
                volumesSlidePanel.IsPedestriansVolumeDialogWithLocalVolumes = false;
                // A null scenario is treated the same as local volumes.
                if (SelectedSiteScenario == null)
                    volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = true;
                else
                {
                    if (SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.Local)
                        volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = true;
                    else
                        volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;
                }
            }
            else if (dialogTabControl.SelectedItem == tabitemVolumeFactors)
            {
                // Volume factors follow the same local-volume rule as vehicle volumes; only
                // VolumeMode differs.
                volumesSlidePanel.IsPedestriansDialog = false;
                volumesSlidePanel.VolumeMode = SiteVolumeSlidePanelMode.VehicleVolumeFactors;
                volumesSlidePanel.IsPedestriansVolumeDialogWithLocalVolumes = false;
                if (SelectedSiteScenario == null)
                    volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = true;
                else
                {
                    if (SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.Local)
                        volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = true;
                    else
                        volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;
                }
            }
            else if (dialogTabControl.SelectedItem == tabitemPedVolumes)
            {
                // The vehicle local flag is cleared first, so in pedestrian mode only the
                // pedestrian local flag can end up true.
                volumesSlidePanel.IsPedestriansDialog = true;
                volumesSlidePanel.IsVehiclesVolumeDialogWithLocalVolumes = false;
                volumesSlidePanel.VolumeMode = SiteVolumeSlidePanelMode.PedestrianVolumes;
                if (SelectedSiteScenario == null)
                    volumesSlidePanel.IsPedestriansVolumeDialogWithLocalVolumes = true;
                else
                {
                    if (SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.Local)
                        volumesSlidePanel.IsPedestriansVolumeDialogWithLocalVolumes = true;
                    else
                        volumesSlidePanel.IsPedestriansVolumeDialogWithLocalVolumes = false;
                }
            }
            else
                return;

            // Refresh and fit are queued at Loaded priority rather than run inline. They therefore
            // run after higher-priority work already on the dispatcher, such as layout caused by
            // the property changes above.
            Dispatcher.BeginInvoke(() =>
            {
                volumesSlidePanel.Refresh();
                volumesSlidePanel.zoomAndPanControl.ScaleToFit();
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Choosing another radio option redraws only the volume display table, not the whole
        /// volumes panel.
        /// </summary>
        private void RadioButtonMCSelectionItem_Click(object sender, RoutedEventArgs e)
        {
            volumesSlidePanel.RefreshVolumeDisplayTable();
        }

        private void txtbox_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Shows the linked scenarios panel and refreshes it at once, without deferring to the
        /// dispatcher.
        /// </summary>
        private void MenuItemLinkedBins_Click(object sender, RoutedEventArgs e)
        {
            linkedScenariosSlidePanel.IsSelected = true;
            linkedScenariosSlidePanel.Refresh();
        }

        /// <summary>
        /// Hides every display by deselecting all four slide panels.
        /// </summary>
        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = false;
            siteLayoutSlidePanel.IsSelected = false;
            volumesSlidePanel.IsSelected = false;
            linkedScenariosSlidePanel.IsSelected = false;
        }

        /// <summary>
        /// Anchors the context menu to the button of the active tab before opening it. Vehicle
        /// volumes uses ButtonViewDisplays, volume factors uses ButtonViewDisplays1, and any other
        /// tab uses ButtonViewDisplays3.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.PlacementTarget = tabitemVehicleVolumes.IsSelected ? ButtonViewDisplays : (tabitemVolumeFactors.IsSelected ? ButtonViewDisplays1 : ButtonViewDisplays3);
            (sender as Button).ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Shows movement IDs and fits the view immediately, with no refresh.
        /// </summary>
        private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = true;
            movementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            // Shows the site layout and fits it immediately, like the movement-ID panel.
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemVolumes_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same deferred refresh and fit as a tab change, so the panel is refreshed
            // before it is scaled.
            volumesSlidePanel.IsSelected = true;
            Dispatcher.BeginInvoke(() =>
            {
                volumesSlidePanel.Refresh();
                volumesSlidePanel.zoomAndPanControl.ScaleToFit();
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Acts as a toggle. When IsSlidePanelVisible is true, all four panels are deselected.
        /// Otherwise the volumes panel is shown with a deferred refresh and fit.
        /// </summary>
        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            if (IsSlidePanelVisible)
            {
                movementIDsSlidePanel.IsSelected = false;
                siteLayoutSlidePanel.IsSelected = false;
                volumesSlidePanel.IsSelected = false;
                linkedScenariosSlidePanel.IsSelected = false;
            }
            else
            {
                volumesSlidePanel.IsSelected = true;
                Dispatcher.BeginInvoke(() =>
                {
                    volumesSlidePanel.Refresh();
                    volumesSlidePanel.zoomAndPanControl.ScaleToFit();
                }, DispatcherPriority.Loaded);
            }
        }
    }
}
