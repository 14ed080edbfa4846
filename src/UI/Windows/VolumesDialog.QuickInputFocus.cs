/*
 * Wires the volumes dialog's focus and selection events to the shared Site state and the two slide
 * panels. When a numeric quick-input box on the vehicle volume or volume factor tabs gains focus,
 * the movement class being entered and the origin-leg lanes serving the movement are stored on
 * Site, and both panels are pointed at the movement. On the pedestrian tab only the volumes panel
 * follows the focused leg or pedestrian movement, and losing focus clears the highlight and both
 * panel selections. The quick-input button is enabled only when the previously focused control
 * sits in the button's tab or inside the volumes slide panel.
 */
namespace AlroVex.SI.UI.Windows
{
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using Controls;
    using Extension;
    using Windows.SlidePanels.Site;
    using Data;
    using Selector = System.Windows.Controls.Primitives.Selector;

    public partial class VolumesDialog
    {
        private void selectorLeg2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each change of the second-leg selector rebuilds the volume factor table's data
            // source.
            RefreshVolFactorTableDataSource();
        }

        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden rather than Collapsed keeps the tip border's layout space, so surrounding
            // controls do not shift when tips are toggled.
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips1_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips1_bd.Visibility = Visibility.Hidden;
        }

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);

            if (tabitemVehicleVolumes.IsKeyboardFocusWithin || tabitemVolumeFactors.IsKeyboardFocusWithin)
            {
                // On the vehicle tabs, focus on any other control type ends handling here without
                // touching Site or the panels.
                if (!(sender is ValidatedNumericBox box))
                    return;

                if (box.DataContext is Movement_vehicle_od_mc mvod_mc)
                {
                    var mvod = mvod_mc.Movement_vehicle_od;
                    // Both the parent movement and its class record must exist for highlighting;
                    // otherwise the highlight is cleared but CurrentMC_forVolInput keeps its
                    // previous value.
                    if (mvod.Exists && mvod_mc.Exists)
                    {
                        Site.CurrentMC_forVolInput = mvod_mc.Movement_class;
                        // The origin leg's approach lanes that serve the movement are
                        // highlighted, even when a specific class is being edited.
                        Site.CurrentLegItems_ForHighlight = mvod.OriginLeg.ApproachLanes
                            .Where(l => l.HasDestinationInMovement(mvod))
                            .Select(l => l.Leg_item).ToArray();
                    }
                    else
                    {
                        Site.CurrentLegItems_ForHighlight = null;
                    }
                    // The panels follow the movement even when it does not exist, so they stay in
                    // step with the focused box.
                    volumesSlidePanel.SelectedMovement = mvod;
                    movementIDsSlidePanel.SelectedMovement = mvod;
                }
                else if (box.DataContext is Movement_vehicle_od mvod2_L)
                {
                    if (mvod2_L.Exists)
                    {
                        // A box bound to the movement itself, not to one class of it, edits the
                        // total, so the class is set to All.
                        Site.CurrentMC_forVolInput = Movement_class.All;
                        Site.CurrentLegItems_ForHighlight = mvod2_L.OriginLeg.ApproachLanes
                            .Where(l => l.HasDestinationInMovement(mvod2_L))
                            .Select(l => l.Leg_item).ToArray();
                    }
                    else
                    {
                        Site.CurrentLegItems_ForHighlight = null;
                    }
                    volumesSlidePanel.SelectedMovement = mvod2_L;
                    movementIDsSlidePanel.SelectedMovement = mvod2_L;
                }
                // Returning here keeps the pedestrian branch from running while focus is within a
                // vehicle tab.
                return;
            }

            if (tabitemPedVolumes.IsKeyboardFocusWithin && sender is ValidatedNumericBox pedBox)
            {
                // The two checks are independent; a box bound to neither type leaves the volumes
                // panel's previous selection in place.
                if (pedBox.DataContext is Leg leg2)
                    volumesSlidePanel.SelectedMovement = leg2;

                if (pedBox.DataContext is Movement_ped mvod2)
                    volumesSlidePanel.SelectedMovement = mvod2;
            }
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
            // CurrentMC_forVolInput is not reset, so it keeps the last class until another box
            // sets it.
            Site.CurrentLegItems_ForHighlight = null;
            volumesSlidePanel.SelectedMovement = null;
            movementIDsSlidePanel.SelectedMovement = null;
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Example: if the previous control is in another tab and outside the volumes panel,
            // quick input is disabled; a control in that panel stays eligible even from another
            // tab.
            if ((PreviousFocusedControl == null) 
                || ((PreviousFocusedControl.FindAncestor<TabItem>() != (sender as Button).FindAncestor<TabItem>())
                    && (PreviousFocusedControl.FindAncestor<SiteVolumesSlidePanel>() != volumesSlidePanel)))
            {
                IsQuickInputEnabled = false;
                return;
            }

            IsQuickInputEnabled = true;
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
            // Clearing the previous control means the button cannot enable itself again until a
            // new control is recorded.
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);

            try
            {
                refreshQuickInputButton();
            }
            catch
            {
            }
        }

        private void refreshQuickInputButton()
        {
            if (PreviousFocusedControl == null)
                return;

            Binding target = null;

            // Cases are tried in order, so the first matching type decides which property's
            // binding is read.
            switch (PreviousFocusedControl)
            {
                case CheckBox _:
                    // CheckBox and RadioButton both take their value from the ToggleButton
                    // IsChecked property.
                    target = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty);
                    break;

                case ValidatedNumericBox _:
                    target = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty);
                    break;

                case ComboBox _:
                    target = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty);
                    break;

                case TextBox _:
                    target = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty);
                    break;

                case RadioButton _:
                    target = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty);
                    break;

                default:
                    target = null;
                    break;
            }

            // Controls without a binding on that property, or of other types, leave nothing more
            // to do.
            if (target == null)
                return;

            var path = target.Path.Path;
        }
    }
}
