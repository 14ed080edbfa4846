/*
 * Handles UI events for the pedestrian movements dialog. It marks the dialog as edited when a
 * combo box's selection changes, and shows or hides tip panels from toggle buttons. It also ties
 * focus on quick-input and reset-to-defaults targets to the movement selected in the slide panel
 * and, for quick input, to the site's highlighted pedestrian stage. The quick-input button is
 * enabled only when the last focused input sits in the same tab as the button.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for PedestrianMovementsDialog.xaml
    /// </summary>
    public partial class PedestrianMovementsDialog : Controls.MasterSiteBasedDialog
    {

        /// <summary>
        /// Selection changes from the dropdown are treated as user edits only when something was
        /// deselected, so an initial selection (nothing in RemovedItems) does not mark the dialog
        /// edited.
        /// </summary>
        private void dataComboboxInputYellowIntergreen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 &&
                !DialogEdited)
            {
                DialogEdited = true;
            }

            // Focus moves on only when keyboard focus is inside this combo box and the first item
            // is selected; a selection change made while focus is elsewhere leaves focus where it
            // is.
            if ((sender as ComboBox).IsKeyboardFocusWithin &&
                (sender as ComboBox).SelectedIndex == 0)
            {
                ((sender as ComboBox)).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        
        #region [ Display Tips ] ================================================
        
        /// <summary>
        /// Each tip toggle shows its border while checked and hides it when unchecked; Hidden keeps
        /// the border's layout space, so surrounding controls do not shift.
        /// </summary>
        private void togglebuttontips_Checked(object sender, RoutedEventArgs e) {
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e) {
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e) {
            dialogtips1_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e) {
            dialogtips1_bd.Visibility = Visibility.Hidden;
        }

        private void togglebuttontips2_Checked(object sender, RoutedEventArgs e) {
            dialogtips2_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips2_Unchecked(object sender, RoutedEventArgs e) {
            dialogtips2_bd.Visibility = Visibility.Hidden;
        }

        #endregion [ Display Tips ]

        #region [ Quick input/CC handling ] =====================================

        /// <summary>
        /// The base handler runs first; only a target bound to a Movement_ped updates the highlight
        /// and the slide panel, and other data contexts leave both unchanged.
        /// </summary>
        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
            // The cast throws if the sender is not a FrameworkElement.
            object dataContext = ((FrameworkElement)sender).DataContext;
            if (dataContext is Movement_ped mv)
            {
                Site.CurrentPedStage_ForHighlight = mv;
                movementIDsSlidePanel.SelectedMovement = mv;
            }
        }

        /// <summary>
        /// Both the highlight and the slide panel selection are cleared unconditionally, even when
        /// GotFocus did not set them.
        /// </summary>
        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
            Site.CurrentPedStage_ForHighlight = null;
            movementIDsSlidePanel.SelectedMovement = null;
        }

        /// <summary>
        /// Unlike quick input, a reset target selects the movement in the slide panel but does not
        /// set the site's highlighted stage.
        /// </summary>
        protected override void ResetToDefaultsTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.ResetToDefaultsTarget_GotFocus(sender, e);

            object dataContext = ((FrameworkElement)sender).DataContext;
            if ((dataContext is not Movement_ped mv))
                return;

            movementIDsSlidePanel.SelectedMovement = mv;
        }

        protected override void ResetToDefaultsTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.ResetToDefaultsTarget_LostFocus(sender, e);
            movementIDsSlidePanel.SelectedMovement = null;
        }

        /// <summary>
        /// Applies the value of the last focused input (the pedestrian movement data, site quick input) to the scope chosen.
        /// </summary>
        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            ShowQuickInputForPreviousFocusedControl(24);
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Example: a field focused on one tab followed by tabbing onto a button in another tab
            // gives different TabItem ancestors, so quick input stays disabled.
            if (PreviousFocusedControl != null &&
                PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>())
            {
                IsQuickInputEnabled = true;
                return;
            }
            IsQuickInputEnabled = false;
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // Dropping the remembered control means that, unless it is set again, focusing the
            // button later finds it null and leaves quick input disabled.
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        /// <summary>
        /// The base handling runs before the button state is refreshed for the newly remembered
        /// control.
        /// </summary>
        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);
            refreshQuickInputButton();
        }

        private void refreshQuickInputButton()
        {
            switch (PreviousFocusedControl)
            {
                case null:
                    break;

                case CheckBox _:
                    string path2 = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;

                case Controls.ValidatedNumericBox _:
                    string path3 = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;

                case ComboBox _:
                    string path = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
                    break;

                case TextBox _:
                    string path1 = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;

                case RadioButton _:
                    string path4 = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;

                default:
                    break;
            }
        }


        #endregion
    }
}
