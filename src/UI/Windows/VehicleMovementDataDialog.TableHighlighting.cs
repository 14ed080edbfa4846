/*
 * Reacts to a selection in the dialog's movement table by setting the site's highlighted leg items
 * and the slide panel's selected movement. It handles either a whole vehicle movement or one
 * movement class of it. A focus-change override reads the binding path of the control that last
 * had focus. Toggle-button handlers show and hide the tip borders. Highlight state is written to
 * Site, so anything that reads CurrentLegItems_ForHighlight sees the last table element handled
 * here.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for VehicleMovementDataDialog.xaml
    /// </summary>
    public partial class VehicleMovementDataDialog : MasterSiteBasedDialog
    {
        #region Table element highlighting

        /// <summary>
        /// The branch is chosen by the type of the sender's DataContext, and any other DataContext
        /// leaves both the highlight and the slide panel unchanged.
        /// </summary>
        private void UpdateHighlightingForTableElement(FrameworkElement senderElement)
        {
            if (senderElement.DataContext is Movement_vehicle_od vod)
            {
                // For an existing movement, highlight the origin-leg approach lanes that carry
                // it. A movement that does not exist clears the highlight instead.
                if (vod.Exists)
                    Site.CurrentLegItems_ForHighlight = vod.OriginLeg.ApproachLanes
                        .Where(l => l.HasDestinationInMovement(vod))
                        .Select(l => l.Leg_item).ToArray();
                else
                    Site.CurrentLegItems_ForHighlight = null;

                // This is set in both outcomes, so the panel follows the selection even when the
                // highlight was cleared.
                movementIDsSlidePanel.SelectedMovement = vod;
            }
            else if (senderElement.DataContext is Movement_vehicle_od_mc mvod_mc_selected)
            {
                var mvod = mvod_mc_selected.Movement_vehicle_od;

                // Both the movement and the class entry must exist. If either does not, the
                // highlight is cleared but CurrentMC_forVolInput keeps its previous value.
                if (mvod.Exists && mvod_mc_selected.Exists)
                {
                    // The class is stored for volume input before the matching lanes are found.
                    Site.CurrentMC_forVolInput = mvod_mc_selected.Movement_class;
                    // Unlike the whole-movement case, lanes match here on the class using the
                    // lane for this movement.
                    Site.CurrentLegItems_ForHighlight = mvod.OriginLeg.ApproachLanes
                        .Where(l => l.LaneApproach.Lane_approach_movements.Any(
                        la => la.MovementVehOD == mvod && la.Lane_approach_movement_mcs.Any(
                            m => m.Exists && m.Movement_class == mvod_mc_selected.Movement_class)))
                        .Select(l => l.Leg_item).ToArray();
                }
                else
                    Site.CurrentLegItems_ForHighlight = null;

                // The panel is given the parent movement, not the class entry.
                movementIDsSlidePanel.SelectedMovement = mvod;
            }
        }
        #endregion

        /// <summary>
        /// This runs after PreviousFocusedControl has changed, so the binding path is read from the
        /// newly recorded control.
        /// </summary>
        protected override void PreviousFocusedControlPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);

            refreshQuickInputButton();
        }

        /// <summary>
        /// The path comes from the binding on the main value property of each control type, and
        /// controls of any other type leave path unassigned.
        /// </summary>
        private void refreshQuickInputButton()
        {
            string path;

            // The property used is IsChecked for check boxes and radio buttons, SelectedValue for
            // combo boxes, and TextBox.TextProperty for both TextBox and ValidatedNumericBox.
            if (PreviousFocusedControl is CheckBox)
                path = BindingOperations.GetBinding(PreviousFocusedControl, CheckBox.IsCheckedProperty).Path.Path;

            else if (PreviousFocusedControl is RadioButton)
                path = BindingOperations.GetBinding(PreviousFocusedControl, RadioButton.IsCheckedProperty).Path.Path;

            else if (PreviousFocusedControl is ComboBox)
                path = BindingOperations.GetBinding(PreviousFocusedControl, ComboBox.SelectedValueProperty).Path.Path;

            else if (PreviousFocusedControl is TextBox)
                path = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;

            else if (PreviousFocusedControl is ValidatedNumericBox)
                path = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
        }

        #region tips event handlers

        /// <summary>
        /// Each of the three toggle buttons has a Checked and Unchecked pair that controls its own
        /// tips border.
        /// </summary>
        private void togglebuttontips_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.dialogtips_bd.Visibility = System.Windows.Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the border's layout space, so the dialog's layout
            // does not shift when the tips are turned off.
            this.dialogtips_bd.Visibility = System.Windows.Visibility.Hidden;
        }

        private void togglebuttontips1_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.dialogtips1_bd.Visibility = System.Windows.Visibility.Visible;
        }

        private void togglebuttontips1_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.dialogtips1_bd.Visibility = System.Windows.Visibility.Hidden;
        }

        private void togglebuttontips2_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.dialogtips2_bd.Visibility = System.Windows.Visibility.Visible;
        }

        private void togglebuttontips2_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.dialogtips2_bd.Visibility = System.Windows.Visibility.Hidden;
        }

        #endregion
    }
}
