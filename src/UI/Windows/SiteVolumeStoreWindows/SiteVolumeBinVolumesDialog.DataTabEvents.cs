/*
 * Handles the data tab of the site volume dialog. Combo box and method changes set DialogEdited. A
 * change of data method refreshes the list boxes, the slide panel and the total-row header. Leg
 * and movement-class changes pick what the volume factor table shows and match SiteVolumeBin's
 * current legs to SiteInternal's current leg. Focus on a numeric input cell sets the highlighted
 * lanes and the selected movement on volumesSlidePanel, and losing focus clears them. Focus on a
 * quick input button sets IsQuickInputEnabled from PreviousFocusedControl.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.SlidePanels.Site;

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
    public partial class SiteVolumeBinVolumesDialog : MasterVolumeStoreBasedDialog
    {

        // Data tab

        #region Data Tab events

        private void volumeDisplayMC1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes that come before a site is attached are ignored.
            if (SiteInternal == null)
            {
                return;
            }

            // A change counts as a user edit only while the combo box holds keyboard focus, so
            // changes made while it lacks focus, such as those set from code, leave the flag
            // alone. Once the dialog is already marked edited there is nothing more to do.
            if (!((ComboBox)sender).IsKeyboardFocusWithin || DialogEdited)
            {
                return;
            }

            DialogEdited = true;
        }

        /// <summary>
        /// Unlike the first movement class box, this one has no site check and sets the flag again
        /// even when it is already true.
        /// </summary>
        private void volumeDisplayMC2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ComboBox)sender).IsKeyboardFocusWithin)
            {
                DialogEdited = true;
            }
        }

        private void CboBox_VolDataMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SiteInternal == null)
            {
                return;
            }

            // RemovedItems is empty when nothing was selected before, so a first selection is not
            // treated as an edit. Replacing an existing method is.
            if (e.RemovedItems.Count > 0)
            {
                // Set the flag to show the star symbol in the label of traffic volume from MC, only if mc volume data is being edited

                DialogEdited = true;
            }

            // stop buttons flickering

            listbox_HV.Items.Refresh();
            listbox_LV.Items.Refresh();
            listbox_B.Items.Refresh();
            listbox_C.Items.Refresh();
            listbox_TR.Items.Refresh();
            listbox_T.Items.Refresh();

            // refresh double ribbon buttons

            listbox_U1.Items.Refresh();
            listbox_U2.Items.Refresh();
            listbox_U3.Items.Refresh();
            listbox_U4.Items.Refresh();
            listbox_U5.Items.Refresh();
            listbox_U6.Items.Refresh();

            // refresh the hourly movements
            listbox_Total.Items.Refresh();
            // Refreshing each item collection re-applies its view to the current items, so their
            // templates show the state for the new data method.
            listbox_MC.Items.Refresh();
            listbox_VolInputCheck.Items.Refresh();

            // this will hide the hourly buttons that cannot be input.

            volumesSlidePanel.Refresh();

            // With ByApproachLane the total row is shown as calculated: starred text, the
            // calculated text colour and a disabled cell background. Other methods restore the
            // plain header. TryFindResource gives null when a key is missing, and the as-casts
            // then pass null on.
            if (SiteInternal.Volume_data_method == enumSIVolumeDataMethods.ByApproachLane)
            {
                RowHeader_Total.Text = TryFindResource("dialogtextVolumesTotalVolumeWithStar") as string;
                RowHeader_Total.Foreground = TryFindResource("CalculatedTextBlockColorBrush") as System.Windows.Media.Brush;
                RowHeader_Total_border.Background = TryFindResource("DialogDataCellDisabledBackgroundColourBrush") as System.Windows.Media.Brush;
            }
            else
            {
                RowHeader_Total.Text = TryFindResource("dialogtextVolumesTotalVolume") as string;
                RowHeader_Total.Foreground = Brushes.Black;
                RowHeader_Total_border.Background = TryFindResource("DialogTableRowHeaderBackgroundBrush") as System.Windows.Media.Brush;
            }
        }

        /// <summary>
        /// Paints the last focused control red. It does nothing when no control has been recorded.
        /// </summary>
        private void ApplyToButton_Click(object sender, RoutedEventArgs e)
        {
            if (PreviousFocusedControl != null)
            {
                PreviousFocusedControl.Foreground = Brushes.Red;
            }
        }

        private void RefreshVolFactorTableDataSource()
        {
            // With no site, or a leg without an approach lane, there is nothing to tabulate, so
            // the message and the table are both hidden.
            if ((SiteInternal == null) || !SiteInternal.CurrentLeg.HasApproachLane)
            {
                MessageTxtBlock.Visibility = Visibility.Collapsed;
                VolFactorsDataTable.Visibility = Visibility.Collapsed;
                return;
            }

            // The All class lists every existing movement on the leg and clears
            // IsCurrentMCStandardOrUser.
            if (SiteInternal.CurrentMC == Movement_class.All)
            {
                MessageTxtBlock.Visibility = Visibility.Collapsed;
                VolFactorsDataTable.Visibility = Visibility.Visible;

                VolFactorsDataTable.DataContext = SiteInternal.CurrentLeg.SortedExistingMovVehODs;

                IsCurrentMCStandardOrUser = false;
            }
            else if (SiteInternal.CurrentLeg.HasCurrentMCMov)
            {
                // Make the DataGrid visible and TextBlock collapsed if there are data

                MessageTxtBlock.Visibility = Visibility.Collapsed;
                VolFactorsDataTable.Visibility = Visibility.Visible;

                // A specific class lists only the movements that exist for that class and sets
                // IsCurrentMCStandardOrUser.
                VolFactorsDataTable.DataContext = SiteInternal.CurrentLeg.SortedExistingMovVehODs_CurrentMC_Exists;

                IsCurrentMCStandardOrUser = true;
            }

            // Make the DataGrid collapsed and TextBlock to be visible

            else
            {
                // When the leg has no movement for the current class, the message replaces the
                // table.
                VolFactorsDataTable.Visibility = Visibility.Collapsed;
                MessageTxtBlock.Visibility = Visibility.Visible;
            }
        }

        //Add event handling for Some buttons.
        // Data tab
        private void listboxMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This event might be deactivated in the future. because as the current data changed, the current mov class
            // may not change, in this situation, the table will not refresh.

            RefreshVolFactorTableDataSource();
        }

        private void selectorLeg2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshVolFactorTableDataSource();

            // Bin legs are matched by Orientation, not by reference. FirstOrDefault gives null
            // when no bin leg has that orientation. The vehicle leg and the pedestrian leg are
            // both set to the same match.
            SiteVolumeBin.CurrentLeg = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(leg => leg.Orientation == SiteInternal.CurrentLeg.Orientation);
            SiteVolumeBin.CurrentLegForPed = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(leg => leg.Orientation == SiteInternal.CurrentLeg.Orientation);
        }

        /// <summary>
        /// Does the same leg sync as selectorLeg2_SelectionChanged, but leaves the volume factor
        /// table unchanged.
        /// </summary>
        private void selectorLeg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            // This ensures that changes in the current leg are propagated to the tables etc.
            SiteVolumeBin.CurrentLeg = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(leg => leg.Orientation == SiteInternal.CurrentLeg.Orientation);
            SiteVolumeBin.CurrentLegForPed = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(leg => leg.Orientation == SiteInternal.CurrentLeg.Orientation);
        }

        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the first tips border while the toggle is checked.
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Collapsed;
        }

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the second tips border while its toggle is checked.
            dialogtips1_bd.Visibility = Visibility.Visible; ;
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips1_bd.Visibility = Visibility.Collapsed; ;
        }
        #endregion
        // End of data tab

        #region Conrol Logics

        /// <summary>
        /// Functionality implemented when inputTarget gets focude
        /// </summary>
        /// <param name="sender">The object that sent the event (a numericTextBox)</param>
        /// <param name="e">Event arguments (ignored).</param>
        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            // The base handler runs first, whether or not the focus is inside the volume tabs.
            base.QuickInputTarget_GotFocus(sender, e);

            // Highlighting changes only when focus is inside the vehicle volumes tab or the volume
            // factors tab. Elsewhere only the base behaviour applies.
            if (!tabitemVehicleVolumes.IsKeyboardFocusWithin && !tabitemVolumeFactors.IsKeyboardFocusWithin)
            {
                return;
            }

            // Only ValidatedNumericBox targets are handled, because their DataContext gives the
            // movement.
            if (!(sender is ValidatedNumericBox vnb))
            {
                return;
            }

            // Refreshing highlighting

            switch (vnb.DataContext)
            {
                // A per-class cell sets the input class to that cell's class and highlights the
                // lanes that serve the movement.
                case Movement_vehicle_od_mc mvod_mc:

                    Movement_vehicle_od mvod = mvod_mc.Movement_vehicle_od;

                    // Both the movement and its class entry must exist; otherwise the highlight is
                    // cleared.
                    if (mvod.Exists && mvod_mc.Exists)
                    {
                        SiteInternal.CurrentMC_forVolInput = mvod_mc.Movement_class;

                        // Keeps the approach lanes of the origin leg that have the movement's
                        // destination. For example, if an origin leg has three approach lanes and
                        // two reach that destination, the array holds those two lanes' Leg_item
                        // values.
                        SiteInternal.CurrentLegItems_ForHighlight = mvod.OriginLeg.ApproachLanes
                                                                                    .Where(l => l.HasDestinationInMovement(mvod))
                                                                                    .Select(l => l.Leg_item)
                                                                                    .ToArray();
                    }
                    else
                    {
                        SiteInternal.CurrentLegItems_ForHighlight = null;
                    }

                    // Set the movment before input, so that getTarget can be implemented correctly.
                    volumesSlidePanel.SelectedMovement = mvod;
                    break;

                // A whole-movement cell uses the All class for input and highlights lanes the same
                // way.
                case Movement_vehicle_od mvod1:

                    if (mvod1.Exists)
                    {
                        SiteInternal.CurrentMC_forVolInput = Movement_class.All;

                        SiteInternal.CurrentLegItems_ForHighlight = mvod1.OriginLeg.ApproachLanes
                                                                                    .Where(l => l.HasDestinationInMovement(mvod1))
                                                                                    .Select(l => l.Leg_item)
                                                                                    .ToArray();
                    }
                    else
                    {
                        SiteInternal.CurrentLegItems_ForHighlight = null;
                    }

                    volumesSlidePanel.SelectedMovement = mvod1;
                    break;

                // Other data contexts leave the highlight and the selected movement as they are.
                default: break;
            }
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);

            // Refreshing
            volumesSlidePanel.SelectedMovement = null;
            // Clears the selected movement on both slide panels, so neither keeps a movement after
            // its cell loses focus.
            movementsSlidePanel.SelectedMovement = null;
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Quick input is on only when a control was focused before and it shares the button's
            // TabItem or sits inside volumesSlidePanel. The two when labels share one body, so
            // either match turns it on.
            switch (PreviousFocusedControl)
            {
                case null: IsQuickInputEnabled = false; break;
                case var _ when (PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>()):
                case var _ when (PreviousFocusedControl.FindAncestor<SiteVolumesSlidePanel>() == volumesSlidePanel): IsQuickInputEnabled = true; break;
                // A focused control that matches neither condition, such as one in another tab and
                // outside the panel, turns quick input off.
                default: IsQuickInputEnabled = false; break;
            }
        }

        #endregion
    }
}
