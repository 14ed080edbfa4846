/*
 * Chooses which slide panel the dialog shows (movement IDs, site layout or phase sequence) from
 * its view menu, moves keyboard focus off checked check boxes, and looks up model exit and
 * approach speeds for a movement by site type. The menu handlers set or clear each panel's
 * IsSelected flag, and the default item toggles between showing the site layout and clearing all
 * three. The two speed helpers only read their arguments and share no state with the menu code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Printing;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows.SlidePanels;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for VehicleMovementDataDialog.xaml
    /// </summary>
    public partial class VehicleMovementDataDialog : MasterSiteBasedDialog
    {
        #region Menu Items related events

        /// <summary>
        /// Clears all three panel selections, the same step the default item uses to hide the slide
        /// panel.
        /// </summary>
        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = false;
            siteLayoutSlidePanel.IsSelected = false;
            phaseSequenceSlidePanel.IsSelected = false;      
        }

        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            Button btnViewContextMenu = sender as Button;
            // Anchors the sender's own context menu to the view button of the active tab: path
            // data uses ButtonViewDisplays, calibration uses ButtonViewDisplays1, and any other
            // tab uses ButtonViewDisplays2.
            btnViewContextMenu.ContextMenu.PlacementTarget = tabitemPathData.IsSelected ? ButtonViewDisplays : tabitemMovementDataCalibration.IsSelected ? ButtonViewDisplays1 : ButtonViewDisplays2;
            btnViewContextMenu.ContextMenu.IsOpen = true;
        }

        private void MenuItemMovIDs_Click(object sender, RoutedEventArgs e)
        {
            movementIDsSlidePanel.IsSelected = true;

            // After the panel is selected, its zoom and pan control is scaled to fit.
            movementIDsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void MenuItemLayout_Click(object sender, RoutedEventArgs e)
        {
            siteLayoutSlidePanel.IsSelected = true;

            siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();

        }

        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            // Works as a toggle: with no slide panel visible it opens the site layout, otherwise
            // it deselects all three panels.
            if (!this.IsSlidePanelVisible)
            {
                //Show Slide Panel 
                siteLayoutSlidePanel.IsSelected = true;

                siteLayoutSlidePanel.zoomAndPanControl.ScaleToFit();
            }
            else
            {
                //Hide Slide Panel
                movementIDsSlidePanel.IsSelected = false;
                siteLayoutSlidePanel.IsSelected = false;
                phaseSequenceSlidePanel.IsSelected = false;
            }
        }

        private void MenuItemPhaseSeq_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other two panel items, no ScaleToFit call follows this selection.
            phaseSequenceSlidePanel.IsSelected = true;      
        }


        //Every time a CheckBox IsChecked it would become Focused, and further the ToggleButton
        //animation takes place after these events.
        //The approach here is to call MoveFocus once Checked to remove this focus from the CheckBox,
        //it shouldn't harm the use with keyboard (since it cycles back after the last control).
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            // Focus moves on only when the box is checked and holds keyboard focus, so unchecking
            // leaves focus alone.
            if (cb.IsKeyboardFocusWithin && cb.IsChecked == true)
                cb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        #endregion

        #region Export

        /// <summary>
        /// SPUI is tested before freeway, so it wins if both flags are set. On SPUI sites, freeway
        /// approach ramp movements use Exit_speed_ramp. On freeway sites, movements exiting to the
        /// freeway use Exit_speed_freeway and all others use Exit_speed_ramp. Every other site uses
        /// Exit_speed.
        /// </summary>
        private float GetExitSpeedFromModel(Movement_vehicle_od mov, Model_movement_class modelMC)
        {
            if (mov.Site.IsSPUI)
            {
                if (mov.IsFreewayApproachRamp)
                    return modelMC.Exit_speed_ramp;
                else
                    return modelMC.Exit_speed;
            }
            else if (mov.Site.IsFreeway)
            {
                if (mov.IsExitToFreeway)
                    return modelMC.Exit_speed_freeway;
                else
                    return modelMC.Exit_speed_ramp;
            }
            else 
                return modelMC.Exit_speed;
        }

        /// <summary>
        /// Mirrors the exit lookup. SPUI freeway exit ramps take Approach_speed_ramp. On freeway
        /// sites, movements approaching from the freeway take Approach_speed_freeway and others
        /// take Approach_speed_ramp. Remaining sites take Approach_speed.
        /// </summary>
        private float GetApproachSpeedFromModel(Movement_vehicle_od mov, Model_movement_class modelMC)
        {
            if (mov.Site.IsSPUI)
            {
                if (mov.IsFreewayExitRamp)
                    return modelMC.Approach_speed_ramp;
                else
                    return modelMC.Approach_speed;
            }
            else if (mov.Site.IsFreeway)
            {
                if (mov.IsApproachFromFreeway)
                    return modelMC.Approach_speed_freeway;
                else
                    return modelMC.Approach_speed_ramp;
            }
            else
                return modelMC.Approach_speed;
        }

        #endregion Export

        
    }
}
