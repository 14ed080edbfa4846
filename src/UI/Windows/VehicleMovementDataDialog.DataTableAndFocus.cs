using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows {
    public partial class VehicleMovementDataDialog : MasterSiteBasedDialog {

        #region event handlers
        private void dataComboboxSignalCoordination_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // RemovedItems is empty on the first selection made when the combo box is filled or
            // bound, so only a change away from an existing value counts as an edit.
            if (e.RemovedItems.Count > 0 && !DialogEdited) {
                DialogEdited = true;
            }

            // Selections made by code or by binding happen without keyboard focus in the combo
            // box; focus is moved only when the user picks the value from the keyboard or the
            // dropdown.
            if (!(sender as ComboBox).IsKeyboardFocusWithin) return;

            // Index 1 and 2 are the two choices that are followed by a further input, so focus
            // moves on to it; index 0 keeps focus here.
            if ((sender as ComboBox).SelectedIndex == 1 || (sender as ComboBox).SelectedIndex == 2) {
                #region When the ComboBox selects MC is "sig", focus automatically moves to the back radio button.

                (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                #endregion
            }
        }

        private void dataComboboxApplyPhaseSkipping_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count > 0 && !DialogEdited) {
                DialogEdited = true;
            }

            // Only index 2 is followed by a further input, so that is the only choice that moves
            // focus on.
            if (!(sender as ComboBox).IsKeyboardFocusWithin || (sender as ComboBox).SelectedIndex != 2) return;
            (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count > 0 && !DialogEdited) {
                DialogEdited = true;
            }

            // Only index 1 moves focus on; any other choice leaves focus on the combo box.
            if (!(sender as ComboBox).IsKeyboardFocusWithin || (sender as ComboBox).SelectedIndex != 1) return;
            (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void dataComboboxYesNo_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count > 0 && !DialogEdited) {
                DialogEdited = true;
            }

            // Index 0 is the choice that moves focus on; other choices keep focus here.
            if (!(sender as ComboBox).IsKeyboardFocusWithin || (sender as ComboBox).SelectedIndex != 0) return;
            (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        #endregion

        /// <summary>
        /// This method refresh data grid visibility and DataContext and is called when listboxMC OR selectLeg selection changed.
        /// </summary>
        private void RefreshDataTableDataSource() {
            // The dialog can be shown or its selectors can fire before a site is assigned, and
            // every branch below reads Site.CurrentLeg.
            if (Site == null) return;

            // The tables, the message blocks and the note blocks are all hidden in this branch, and
            // the tables drop their DataContext.
            if (!Site.CurrentLeg.HasApproachLane) {// when no Lane is attached to current leg, there is neither MC nor MOV, the DataTable is not shown.
                DataTable.Visibility = Visibility.Collapsed;
                DataTable1.Visibility = Visibility.Collapsed;
                DataTable2.Visibility = Visibility.Collapsed;
                DataTable.DataContext = null;
                DataTable1.DataContext = null;
                DataTable2.DataContext = null;
                MessageTxtBlock.Visibility = Visibility.Collapsed;
                MessageTxtBlockAllMC_Calibration.Visibility = Visibility.Collapsed;
                TextBlock_CalibrationNote.Visibility = Visibility.Collapsed;

                MessageTxtBlock1.Visibility = Visibility.Collapsed;
                MessageTxtBlock2.Visibility = Visibility.Collapsed;
                TextBlock_CalibrationNote2.Visibility = Visibility.Collapsed;
                return;
            }

            // With all classes selected, DataTable1 is collapsed while DataTable and DataTable2
            // stay visible, and the all-class calibration message takes the place of the per-class
            // calibration notes.
            if (Site.CurrentMC == Movement_class.All){
                MessageTxtBlock.Visibility = Visibility.Collapsed;
                DataTable.Visibility = Visibility.Visible;

                MessageTxtBlockAllMC_Calibration.Visibility = Visibility.Visible;

                MessageTxtBlock1.Visibility = Visibility.Collapsed;
                TextBlock_CalibrationNote.Visibility = Visibility.Collapsed;

                DataTable1.Visibility = Visibility.Collapsed;

                MessageTxtBlock2.Visibility = Visibility.Collapsed;
                TextBlock_CalibrationNote2.Visibility = Visibility.Collapsed;
                DataTable2.Visibility = Visibility.Visible;

                // The three tables always share one source, so the rows line up across them.
                DataTable.DataContext = Site.CurrentLeg.SortedExistingMovVehODs_HasMovMC;
                DataTable1.DataContext = Site.CurrentLeg.SortedExistingMovVehODs_HasMovMC;
                DataTable2.DataContext = Site.CurrentLeg.SortedExistingMovVehODs_HasMovMC;
            
            } else if (!Site.CurrentLeg.HasCurrentMCMov) {// when current leg has no MC movements
                // Hidden keeps the table's layout space where Collapsed would not, so the
                // surrounding layout does not shift when a message takes the table's place.
                DataTable.Visibility = Visibility.Hidden;
                MessageTxtBlock.Visibility = Visibility.Visible;

                DataTable1.Visibility = Visibility.Hidden;
                TextBlock_CalibrationNote.Visibility = Visibility.Hidden;
                TextBlock_CalibrationNote2.Visibility = Visibility.Hidden;
                // DataContext is not reset in this branch, so the hidden tables still hold the
                // previous leg's or class's rows until a later branch sets them again.
                MessageTxtBlockAllMC_Calibration.Visibility = Visibility.Collapsed;

                MessageTxtBlock1.Visibility = Visibility.Visible;

                DataTable2.Visibility = Visibility.Hidden;
                MessageTxtBlock2.Visibility = Visibility.Visible;

            } else {
                MessageTxtBlock.Visibility = Visibility.Collapsed;
                DataTable.Visibility = Visibility.Visible;

                MessageTxtBlockAllMC_Calibration.Visibility = Visibility.Collapsed;

                MessageTxtBlock1.Visibility = Visibility.Collapsed;
                TextBlock_CalibrationNote.Visibility = Visibility.Visible;
                TextBlock_CalibrationNote2.Visibility = Visibility.Visible;
                DataTable1.Visibility = Visibility.Visible;

                MessageTxtBlock2.Visibility = Visibility.Collapsed;
                DataTable2.Visibility = Visibility.Visible;

                DataTable.DataContext = Site.CurrentLeg.SortedExistingMovVehODs_CurrentMC_Exists;
                DataTable1.DataContext = Site.CurrentLeg.SortedExistingMovVehODs_CurrentMC_Exists;
                DataTable2.DataContext = Site.CurrentLeg.SortedExistingMovVehODs_CurrentMC_Exists;
            }
        }

        #region SelectionChanged events

        /// <summary>
        /// When listboxMC selection has changed. 
        /// </summary>
        private void listboxMC_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The class list and the leg selector both change which movements are shown, so both
            // rebuild through the same method.
            RefreshDataTableDataSource();
        }

        /// <summary>
        /// When selectorLeg selection has changed. 
        /// </summary>
        private void selectorLeg_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            RefreshDataTableDataSource();
        }

        #endregion

        #region  focus, highlighting

        /// <summary>
        /// When the QuickInput button has focus, IsQuickInputEnabled is enabled. 
        /// </summary>
        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e) {
            if (PreviousFocusedControl != null) {
                // The button only turns quick input on when the control focused just before it
                // sits in the same tab; a control from another tab, or no recorded control, leaves
                // it off.
                if (PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>()) {
                    IsQuickInputEnabled = true;
                    return;
                }
            }
            IsQuickInputEnabled = false;
        }

        /// <summary>
        /// When the QuickInput button loses focus, IsQuickInputEnabled is disabled and PreviousFocusedControl is set to be null. 
        /// </summary>
        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e) {
            IsQuickInputEnabled = false;
            // The recorded control is cleared here so that focus returning to the button later
            // does not reuse a control from an earlier visit.
            PreviousFocusedControl = null;
        }

        /// <summary>
        /// When the ResetToDefaults button has focus, IsResetToDefaultsEnabled is enabled. 
        /// </summary>
        private void ResetToDefaultsButton_GotFocus(object sender, RoutedEventArgs e) {
            IsResetToDefaultsEnabled = true;
        }

        /// <summary>
        /// When the ResetToDefaults button loses focus, IsResetToDefaultsEnabled is disabled. 
        /// </summary>
        private void ResetToDefaultsButton_LostFocus(object sender, RoutedEventArgs e) {
            IsResetToDefaultsEnabled = false;
        }

        /// <summary>
        /// Apply highlighting for the appropriate table elements when the QuickInputTargetr item has focus. 
        /// </summary>
        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e) {
            // call base method
            base.QuickInputTarget_GotFocus(sender, e);

            if (sender as FrameworkElement != null) {
                var el = sender as FrameworkElement;

                // update highlighting
                UpdateHighlightingForTableElement(el);
            }
        }

        /// <summary>
        /// Remove highlighting when the QuickInputTarget item loses focus. 
        /// </summary>
        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e) {
            // call base method
            base.QuickInputTarget_LostFocus(sender, e);

            // clear leg_objects and datatable_items that need highlighting.
            Site.CurrentLegItems_ForHighlight = null;
            // Both the highlighted leg items and the selected movement in the slide panel are
            // cleared, so nothing stays highlighted once focus leaves the target.
            movementIDsSlidePanel.SelectedMovement = null;
        }


        /// <summary>
        /// Apply highlighting for the appropriate table elements when the ODItem has focus. 
        /// </summary>
        private void ODItem_GotFocus(object sender, RoutedEventArgs e) {
            // Focus events can come from senders that are not FrameworkElements; those are
            // ignored.
            if (sender as FrameworkElement == null) {
                return;
            }

            var el = sender as FrameworkElement;
            if (el != null) {
                // update highlighting
                UpdateHighlightingForTableElement(el);
            }

        }

        /// <summary>
        /// Remove highlighting when the ODItem item loses focus. 
        /// </summary>
        private void ODItem_LostFocus(object sender, RoutedEventArgs e) {
            // clear leg_objects and datatable_items that need highlighting.
            Site.CurrentLegItems_ForHighlight = null;
            movementIDsSlidePanel.SelectedMovement = null;
        }

        /// <summary>
        /// Apply highlighting for the appropriate table elements when the ResetToDefaultsTarget item has focus. 
        /// </summary>
        protected override void ResetToDefaultsTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            // call base method
            base.ResetToDefaultsTarget_GotFocus(sender, e);

            if (sender as FrameworkElement != null) {
                var el = sender as FrameworkElement;

                UpdateHighlightingForTableElement(el);
            }
        }

        /// <summary>
        /// Remove highlighting when the ResetToDefaultsTarget item loses focus. 
        /// </summary>
        protected override void ResetToDefaultsTarget_LostFocus(object sender, RoutedEventArgs e) {
            // call base method
            base.ResetToDefaultsTarget_LostFocus(sender, e);

            // clear leg_objects and datatable_items that need highlighting.
            Site.CurrentLegItems_ForHighlight = null;
            movementIDsSlidePanel.SelectedMovement = null;
        }

        /// <summary>
        /// Targets used by both commands run both base handlers, so the reset-to-defaults and
        /// quick-input states are each recorded before highlighting is applied.
        /// </summary>
        private void ResetToDefaultsAndQuickInputTarget_GotFocus(object sender, RoutedEventArgs e) {

            // call base method
            base.ResetToDefaultsTarget_GotFocus(sender, e);

            // call base method
            base.QuickInputTarget_GotFocus(sender, e);

            if (sender as FrameworkElement == null) {
                return;
            }

            var element = sender as FrameworkElement;

            if (element != null) {
                UpdateHighlightingForTableElement(element);
            }
        }

        /// <summary>
        /// The two base handlers undo their own states; the highlight clearing that follows matches
        /// the single-command lost-focus handlers.
        /// </summary>
        private void ResetToDefaultsAndQuickInputTarget_LostFocus(object sender, RoutedEventArgs e) {
            // call base method
            base.ResetToDefaultsTarget_LostFocus(sender, e);

            // call base method
            base.QuickInputTarget_LostFocus(sender, e);

            // clear leg_objects and datatable_items that need highlighting.
            Site.CurrentLegItems_ForHighlight = null;
            movementIDsSlidePanel.SelectedMovement = null;
        }

        #endregion
    }
}
