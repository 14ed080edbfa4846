/*
 * Handles tab switching and the display menu for the bin volumes dialog by driving the shared
 * volumes and movements slide panels. Choosing a tab sets the volumes panel's mode and pedestrian
 * flag, then queues a refresh and scale-to-fit on the dispatcher. The display menu selects or
 * deselects the slide panels. Quick input is switched off when its button loses focus or when the
 * vehicle volumes tab is chosen. Row column names are mapped to numeric data item keys.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

using static AlroVex.SI.UI.Windows.SlidePanels.Site.SiteVolumesSlidePanel.SiteVolumeDisplayTable;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
    public partial class SiteVolumeBinVolumesDialog
    {

        /// <summary>
        /// Losing focus turns quick input off and also forgets the remembered previously focused
        /// control.
        /// </summary>
        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;

        }

        /// <summary>
        /// Only forwards to the base implementation and adds no behaviour of its own.
        /// </summary>
        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);

        }

        /// <summary>
        /// Maps a SiteVolumeBinVolumesRowTableView property name to its numeric data item key, e.g.
        /// "Growth_rate" gives "numericdataitem_growth_rate". Opposing_ped_factor and any name not
        /// listed both give an empty string.
        /// </summary>
        private string GetNumericDataItem(string propertyName)
        {

            return propertyName switch
            {
                nameof(SiteVolumeBinVolumesRowTableView.Volume) => "numericdataitem_volume_peds_bin",
                nameof(SiteVolumeBinVolumesRowTableView.Peak_flow_factor) => "numericdataitem_peak_flow_factor",
                nameof(SiteVolumeBinVolumesRowTableView.Crossing_distance) => "numericdataitem_ped_crossing_distance",
                nameof(SiteVolumeBinVolumesRowTableView.Walking_speed) => "numericdataitem_ped_crossing_speed",
                nameof(SiteVolumeBinVolumesRowTableView.Conflict_zone_length) => "numericdataitem_ped_conflict_zone_length",
                nameof(SiteVolumeBinVolumesRowTableView.Saturation_flow) => "numericdataitem_saturation_flow_peds",
                nameof(SiteVolumeBinVolumesRowTableView.Flow_scale) => "numericdataitem_flow_scale",
                nameof(SiteVolumeBinVolumesRowTableView.Queue_space) => "numericdataitem_queue_space_ped",
                nameof(SiteVolumeBinVolumesRowTableView.Exit_distance) => "numericdataitem_downstream_distance_peds",
                nameof(SiteVolumeBinVolumesRowTableView.Approach_distance) => "numericdataitem_approach_travel_distance_peds",
                nameof(SiteVolumeBinVolumesRowTableView.Opposing_ped_factor) => "",
                nameof(SiteVolumeBinVolumesRowTableView.Practical_degree_of_saturation) => "numericdataitem_practical_degree_of_saturation",
                nameof(SiteVolumeBinVolumesRowTableView.Growth_rate) => "numericdataitem_growth_rate",
                _ => "",
            };
        }
        private void dialogTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles, so changes from child selectors inside the tabs also reach
            // this handler. Only events whose source is a TabControl are acted on.
            if (e.Source is TabControl)
            {
                if (dialogTabControl.SelectedItem == tabitemVolumeFactors)
                {
                    volumesSlidePanel.VolumeMode = SiteVolumeSlidePanelMode.VehicleVolumeFactors;
                    volumesSlidePanel.IsPedestriansVolumeBinDialog = false;

                    // Queued at Loaded priority so the work runs after pending layout and render
                    // work for the newly shown tab, letting ScaleToFit measure the panel at its
                    // displayed size.
                    Dispatcher.BeginInvoke(() =>
                    {
                        volumesSlidePanel.Refresh();
                        volumesSlidePanel.zoomAndPanControl.ScaleToFit();

                    }, DispatcherPriority.Loaded);
                }
                else if (dialogTabControl.SelectedItem == tabitemVehicleVolumes)
                {

                    // Clear the focus away from the volume input table:
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(VolumeInputDataTable), null);
                    // Logical focus in the table's scope is reset first, then keyboard focus is
                    // cleared, so no table cell keeps the keyboard.
                    Keyboard.ClearFocus();
                    IsQuickInputEnabled = false;

                    volumesSlidePanel.VolumeMode = SiteVolumeSlidePanelMode.VehicleVolumes;
                    volumesSlidePanel.IsPedestriansVolumeBinDialog = false;

                    Dispatcher.BeginInvoke(() =>
                    {
                        volumesSlidePanel.Refresh();
                        volumesSlidePanel.zoomAndPanControl.ScaleToFit();

                    }, DispatcherPriority.Loaded);
                }
                else if (dialogTabControl.SelectedItem == tabItemPedestrianVolumes)
                {
                    volumesSlidePanel.VolumeMode = SiteVolumeSlidePanelMode.PedestrianVolumes;
                    // Only this tab sets IsPedestriansVolumeBinDialog to true; the other two tabs
                    // set it back to false before refreshing.
                    volumesSlidePanel.IsPedestriansVolumeBinDialog = true;

                    Dispatcher.BeginInvoke(() =>
                    {
                        volumesSlidePanel.Refresh();
                        volumesSlidePanel.zoomAndPanControl.ScaleToFit();

                    }, DispatcherPriority.Loaded);
                }
            }
        }

        private void RadioButtonMCSelectionItem_Click(object sender, RoutedEventArgs e)
        {
            // The click only rebuilds the volumes panel's display table and does not change the
            // panel's mode.
            volumesSlidePanel.RefreshVolumeDisplayTable();
        }

        private void txtbox_KeyUp(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// The "no display" choice deselects both slide panels.
        /// </summary>
        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            movementsSlidePanel.IsSelected = false;
            volumesSlidePanel.IsSelected = false;
        }

        /// <summary>
        /// Anchors the sender's context menu to the display button of the active tab before opening
        /// it: ButtonViewDisplays for vehicle volumes, ButtonViewDisplays1 for volume factors, and
        /// ButtonViewDisplays2 otherwise.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.PlacementTarget = tabitemVehicleVolumes.IsSelected ? ButtonViewDisplays : tabitemVolumeFactors.IsSelected ? ButtonViewDisplays1 : ButtonViewDisplays2;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void MenuItemMovs_Click(object sender, RoutedEventArgs e)
        {
            // The movements panel is selected, then fitted to its content.
            movementsSlidePanel.IsSelected = true;
            movementsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemVolumes_Click(object sender, RoutedEventArgs e)
        {
            // The volumes panel is selected, then fitted to its content, just as the movements
            // item does for its panel.
            volumesSlidePanel.IsSelected = true;
            volumesSlidePanel.zoomAndPanControl.ScaleToFit();
        }


    }
}
