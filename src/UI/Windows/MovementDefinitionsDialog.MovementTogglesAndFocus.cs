/*
 * Handles the movement-definition dialog's switches, its base-class prompt, its tips panel and
 * quick-input focus tracking. Turning a movement class on or off sets Exists on every entry of
 * that class's list for the selected leg. Turning an origin-destination movement on or off sets
 * Exists on its current-version entries. Both mark DialogEdited. Focusing an OD item highlights
 * the origin-leg lanes that feed it and selects it in the slide panel, and losing focus clears
 * both. The quick-input button is enabled only when the last focused control sits under the same
 * TabItem as the button.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Data;
using System.IO;
using System.Printing;
using System.Reflection.Emit;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System.Windows.Automation.Peers;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MovementDefinitionsDialog.xaml
    /// </summary>
    public partial class MovementDefinitionsDialog : MasterSiteBasedDialog
    {
        #region MovementDetails

        /// <summary>
        /// Toggles the mc
        /// </summary>
        /// <param name="status">if set to <c>true</c> [status].</param>
        private void ToggleButtonMC(Movement_class mc, bool status)
        {
            // Stops when nothing is selected or the selection is not a Leg, so the per-class lists
            // below are always read from a real leg.
            if (selectorLeg.SelectedItem as Leg == null) return;
            // Each class maps to its own sorted list on the leg. A class value not listed here
            // matches no case, so nothing changes and DialogEdited stays as it was.
            switch (mc.MC_class)
            {
                case (int)enumSIMovementClasses.LightVehicles: ToggleMov_byMCs((selectorLeg.SelectedItem as Leg).SortedPossibleMovVehODs_LV, status); break;
                case (int)enumSIMovementClasses.HeavyVehicles: ToggleMov_byMCs((selectorLeg.SelectedItem as Leg).SortedPossibleMovVehODs_HV, status); break;
                case (int)enumSIMovementClasses.Buses: ToggleMov_byMCs((selectorLeg.SelectedItem as Leg).SortedPossibleMovVehODs_B, status); break;
                case (int)enumSIMovementClasses.Bicycles: ToggleMov_byMCs((selectorLeg.SelectedItem as Leg).SortedPossibleMovVehODs_C, status); break;
                case (int)enumSIMovementClasses.Trams: ToggleMov_byMCs((selectorLeg.SelectedItem as Leg).SortedPossibleMovVehODs_TR, status); break;
                case (int)enumSIMovementClasses.LargeTrucks: ToggleMov_byMCs((selectorLeg.SelectedItem as Leg).SortedPossibleMovVehODs_T, status); break;
                case (int)enumSIMovementClasses.UserClass1: ToggleMov_byMCs((selectorLeg.SelectedItem as Leg).SortedPossibleMovVehODs_U1, status); break;
                case (int)enumSIMovementClasses.UserClass2: ToggleMov_byMCs((selectorLeg.SelectedItem as Leg).SortedPossibleMovVehODs_U2, status); break;
            }
        }

        /// <summary>
        /// An empty sequence changes no movement but still marks the dialog edited.
        /// </summary>
        private void ToggleMov_byMCs(IEnumerable<Movement_vehicle_od_mc> SortedPossibleMovVehODs, bool selected)
        {
            foreach (var mov_mc in SortedPossibleMovVehODs)
                mov_mc.Exists = selected;
            // Switching the movements in code is an edit the bindings do not report.
            DialogEdited = true;
        }

        /// <summary>
        /// Toggles the mov by od.
        /// </summary>
        private void togglebuttonMovOD_Checked(object sender, RoutedEventArgs e)
        {
            // The toggle's DataContext is expected to be the Movement_vehicle_od it stands for.
            Movement_vehicle_od movOD = (sender as ToggleButton).DataContext as Movement_vehicle_od;
            ToggleMov_byOD(movOD, true);
        }

        private void togglebuttonMovOD_Unchecked(object sender, RoutedEventArgs e)
        {
            Movement_vehicle_od movOD = (sender as ToggleButton).DataContext as Movement_vehicle_od;
            ToggleMov_byOD(movOD, false);
        }

        private void ToggleMov_byOD(Movement_vehicle_od movOD, bool selected)
        {
            // Only the current-version per-class entries are switched, so one OD toggle turns that
            // movement on or off for every class at once.
            foreach (var mov_mc in movOD.CurrentVersionMovementVehicleODMCs)
                mov_mc.Exists = selected;
            // Switching the movements in code is an edit the bindings do not report.
            DialogEdited = true;
        }

        private void mcBaseClassCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // Reacts only to a pick the user makes with the list open; selection changes made
            // while it is closed, including ones from code, return here without a prompt.
            if (!cb.IsDropDownOpen) return;

            cb.IsDropDownOpen = false; // Prevents dropdown list of comboBox opens again
            DialogEdited = true;
            Movement_class movclass = (sender as ComboBox).DataContext as Movement_class;

            // The message takes two placeholders, filled with the class name and the base-class
            // name. Both are looked up from resources keyed "mc_name_" plus the numeric class.
            string message = Application.Current.TryFindResource("stringMovementClassBaseClassMessage") as string;
            string movclassName = Application.Current.TryFindResource("mc_name_" + movclass.MC_class) as string;
            string oldBaseClassName = Application.Current.TryFindResource("mc_name_" + movclass.Base_class) as string;
            // Yes is the default button. Yes resets the class's defaults for the new base class.
            // No puts back the earlier base class, parsed as an int from the Tag of the removed
            // ComboBoxItem, so each item's Tag must hold integer text.
            if (MessageBox.Show(string.Format(message, movclassName, oldBaseClassName), Application.Current.TryFindResource("stringMovementClassBaseClassMessageBoxTitle") as string, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                movclass.ResetDefaultOnMCBaseClassChanged();
            else
                movclass.Base_class = int.Parse(((ComboBoxItem)e.RemovedItems[0]).Tag.ToString());
        }

        #endregion

        #region DIALOG TIPS

        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = System.Windows.Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion

        #region QUICK INPUT

        /// <summary>
        /// Only forwards to the base handler, keeping the base behaviour unchanged.
        /// </summary>
        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }        

        private void ODItem_GotFocus(object sender, RoutedEventArgs e)
        {
            var mvod = ((FrameworkElement)sender).DataContext as Movement_vehicle_od;
            if (mvod == null) return;
            // For an existing movement, the highlight holds the leg items of approach lanes on the
            // origin leg that exist and lead to this movement. A movement that does not exist
            // clears the highlight.
            if (mvod.Exists)
                Site.CurrentLegItems_ForHighlight = mvod.OriginLeg.ApproachLanes.Where(l => l.Exists && l.HasDestinationInMovement(mvod)).Select(l => l.Leg_item).ToArray();
            else
                Site.CurrentLegItems_ForHighlight = null;
            // The slide panel selects the movement whether or not it exists.
            movementIDsSlidePanel.SelectedMovement = mvod;
        }

        private void ODItem_LostFocus(object sender, RoutedEventArgs e)
        {
            Site.CurrentLegItems_ForHighlight = null;
            movementIDsSlidePanel.SelectedMovement = null;
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Enabled only if a control was focused before and both have the same TabItem
            // ancestor. If neither has one, both sides are null and compare equal, so the button
            // is enabled.
            if (PreviousFocusedControl != null && PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>())
                IsQuickInputEnabled = true;
            else
                IsQuickInputEnabled = false;           
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the button disables quick input and forgets the last focused control, so the
            // next visit starts fresh.
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);
            // Base handling runs first, then the button state is refreshed for the new control.
            refreshQuickInputButton();
        }

        private void refreshQuickInputButton()
        {
            // Picks the bound property by control type and reads its binding path, then discards
            // the value. ValidatedNumericBox is tested before TextBox, and RadioButton falls
            // through to share CheckBox's IsChecked case.
            switch (PreviousFocusedControl) // is still the control when focus is lost from clicked on quick input button
            {
                case AlroVex.SI.UI.Controls.ValidatedNumericBox nb: _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path; break;
                case TextBox txtb: _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path; break;
                case RadioButton rb:
                case CheckBox cb: _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path; break;
                case ComboBox cmbb: _ = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path; break;
                default: break;
            }
        }
        #endregion

    }
}
