/*
 * Handles two jobs for the gap acceptance dialog: copying settings from another source, and
 * switching the slide-panel displays. After a confirmed copy, every existing vehicle movement on
 * each leg is told its volume dialog data changed, and the dialog is marked edited. The display
 * menu items set the IsSelected flags of three slide panels: movement IDs, site layout and phase
 * sequence. A lookup also maps gap acceptance property names to numeric data item keys.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for GapAcceptanceDialog.xaml
    /// </summary>
    public partial class GapAcceptanceDialog : MasterSiteBasedDialog
    {
        #region Copy GapAcceptance settings

        /// <summary>
        /// Opens the dialog that copies Gap Acceptance settings and, when confirmed, refreshes the movement data of all legs
        /// </summary>
        private void buttonImportGapAccSettings_Click(object sender, RoutedEventArgs e)
        {
            CopyGapAcceptanceSettingsTabDialog copyDialog = new CopyGapAcceptanceSettingsTabDialog { Owner = this, Site = Site };
            copyDialog.ShowDialog();
            // DialogResult is null when the copy dialog closes without one, and GetValueOrDefault
            // treats that as false, so nothing is refreshed or marked edited.
            if (copyDialog.DialogResult.GetValueOrDefault())
            {
                foreach (Leg leg in Site.SortedLegs)
                {
                    foreach (Movement_vehicle_od movement in leg.SortedExistingMovVehODs)
                    {
                        // Each movement is notified so its volume dialog data reflects the
                        // settings just copied.
                        movement.NotifyVolumeDialogDataChanged();
                    }
                }
                SetValue(MasterDialog.DialogEditedProperty, true);
            }
        }
        #endregion

        /// <summary>
        /// Translates a property name into its numeric data item key, for example "Critical_gap"
        /// becomes "numericdataitem_critical_gap"; any name not listed returns an empty string.
        /// </summary>
        private string GetNumericDataItem(string propertyName)
        {
            string dataItem = "";
            switch (propertyName)
            {
                case "Critical_gap":
                    dataItem = "numericdataitem_critical_gap";
                    break;
                case "Exit_flow_effect":
                    dataItem = "numericdataitem_exiting_flow_effect";
                    break;
                case "Followup_headway":
                    dataItem = "numericdataitem_followup_headway";
                    break;
                case "End_departures":
                    dataItem = "numericdataitem_end_departures";
                    break;
                case "Minimum_departures":
                    dataItem = "numericdataitem_minimum_departures";
                    break;
                case "Percent_opposed_by_nearest":
                    dataItem = "numericdataitem_percent_opposed_by_nearest_lane_only";
                    break;
            }
            return dataItem;
        }

        private void listboxMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Clearing all three selections hides every slide panel.
        /// </summary>
        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = false;
            siteLayoutSlidePanel.IsSelected = false;
            phaseSequenceSlidePanel.IsSelected = false;
        }

        /// <summary>
        /// Opens the shared context menu and places it at the view button of the selected tab: gap
        /// acceptance, then two-way sign control, otherwise the third button.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.PlacementTarget = tabitemGapAcceptance.IsSelected ? ButtonViewDisplays : tabitemTwoWaySignControl.IsSelected ? ButtonViewDisplays1 : ButtonViewDisplays2;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = true;
            movementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        /// <summary>
        /// Unlike the other two panels, phase sequence is shown without a ScaleToFit call.
        /// </summary>
        private void MenuItemPhaseSeq_Click(object sender, RoutedEventArgs e)
        {
            phaseSequenceSlidePanel.IsSelected = true;
        }

        /// <summary>
        /// Acts as a toggle: when IsSlidePanelVisible is true it hides all panels, otherwise it
        /// shows the site layout scaled to fit.
        /// </summary>
        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            if (IsSlidePanelVisible)
            {
                movementIDsSlidePanel.IsSelected = false;
                siteLayoutSlidePanel.IsSelected = false;
                phaseSequenceSlidePanel.IsSelected = false;
                return;
            }
            siteLayoutSlidePanel.IsSelected = true;
            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
        }
    }
}
