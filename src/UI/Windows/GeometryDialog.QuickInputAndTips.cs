/*
 * Event handlers for the geometry dialog: picking a movement class sets Site.CurrentMC and tells
 * the approach lanes of the current leg to refresh their discipline, and switching to the lane
 * disciplines tab moves the current leg off an island. Tip toggles show or hide their tip borders,
 * and merge radio buttons pick a lane exit's merge parameters by type. Quick input relies on
 * shared state: PreviousFocusedControl holds the last focused input, and IsQuickInputEnabled is
 * set when the quick input button gains focus and cleared, with that control, when it loses focus.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for GeometryDialog.xaml
    /// </summary>
    public partial class GeometryDialog
    {
        private void comboboxShowLaneDataByMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same name test is run twice, by Any and then FirstOrDefault, so CurrentMC takes
            // the first class whose display name matches; a selection with no matching class,
            // including a null selection, clears CurrentMC and makes the selector show every
            // discipline instead of only the current class's.
            if (Site.CurrentVersionMovementClasses.Any(mc => mc.Name_ForDisplay == (string)comboboxShowLaneDataByMC.SelectedItem))
            {
                Site.CurrentMC = Site.CurrentVersionMovementClasses.FirstOrDefault(mc => mc.Name_ForDisplay == (string)comboboxShowLaneDataByMC.SelectedItem);
                selectorLaneDataByMC.IsShowingCurrentMCDisciplineOnly = true;
            }
            else
            {
                Site.CurrentMC = null;
                selectorLaneDataByMC.IsShowingCurrentMCDisciplineOnly = false;
            }

            // With no current leg there are no approach lanes to refresh, though CurrentMC has
            // already been updated above.
            if (Site.CurrentLeg == null)
                return;

            // This runs only after CurrentMC is set, so each approach lane raises its discipline
            // notification against the newly chosen class.
            foreach (var item in Site.CurrentLeg.SortedApproachLanes)
                item.LaneApproach.NotifyLaneDisciplineChanged();
        }

        /// <summary>
        /// SelectionChanged is a routed event that also bubbles up from combo boxes and other
        /// selectors inside the tabs, so the handler reads dialogTabControl.SelectedItem rather
        /// than the event arguments.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dialogTabControl.SelectedItem == null)
                return;

            Leg Leg;

            if (Site == null)
                return;
            else
                Leg = Site.CurrentLeg;

            // When the Lane Disciplines tab is selected while the leg's current item is an island,
            // the current item is switched to a lane; if it is not an island nothing changes, and
            // CurrentLegItem itself must not be null.
            if (dialogTabControl.SelectedItem.Equals(tabitemLaneDisciplines))
            {
                if (Leg == null || Leg.CurrentLegItem.Island == null)
                    return;

                Leg.ChangeCurrentLegItemToLane();
            }
        }

        private void selectorLeg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reports that Site's CurrentLeg has changed after the leg selector picks a new leg.
            DataPropertyUpdated("Site", Site, "CurrentLeg");
        }

        /// <summary>
        /// Handlers for the tips check boxes.
        /// Each check box has a Checked and an Unchecked event.
        /// 
        /// In the checked event, make visible the control that contains the tips.
        /// In the unchecked event, make hidden the control that contains the tips.
        /// </summary>

        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the tip border's layout space, so the dialog does
            // not resize when tips are turned off.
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

        private void togglebuttontips2_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips2_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips2_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips2_bd.Visibility = Visibility.Hidden;
        }

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        /// <summary>
        /// Applies the value of the last focused input (the lane data, site quick input as the lane movements give it) to the scope chosen.
        /// </summary>
        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            ShowQuickInputForPreviousFocusedControl(22);
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the button moves focus away from the input, so PreviousFocusedControl still
            // names that input; quick input is enabled only when both share the same TabItem
            // ancestor, e.g. a lane text box and the button on the lane tab, but not a field left
            // on another tab.
            if (PreviousFocusedControl != null && PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>())
            {
                IsQuickInputEnabled = true;
            }
            else
            {
                IsQuickInputEnabled = false;
            }
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clearing the target here means each later quick input needs a field to be focused
            // again first.
            IsQuickInputEnabled = false;

            PreviousFocusedControl = null;
        }

        /// <summary>
        /// Refreshes the quick input button when PreviousFocusedControl changes.
        /// </summary>
        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first, so the quick input button is refreshed against the
            // already updated PreviousFocusedControl.
            base.PreviousFocusedControlPropertyChanged(args);

            refreshQuickInputButton();
        }

        private void radioButtonPriorityMerge_Checked(object sender, RoutedEventArgs e)
        {
            // The radio button's DataContext must be a Lane_exit, or the cast throws; if no merge
            // parameter has type "Priority", FirstOrDefault sets the current parameter to null.
            Lane_exit Lane_exit = (Lane_exit)((RadioButton)sender).DataContext;
            Lane_exit.CurrentLaneExitMergeParam = Lane_exit.Lane_exit_merge_params.FirstOrDefault(x => x.MergeParamType == "Priority");
        }

        private void radioButtonZipperMerge_Checked(object sender, RoutedEventArgs e)
        {
            Lane_exit Lane_exit = (Lane_exit)((RadioButton)sender).DataContext;
            // Same as the priority handler, but selects the first merge parameter of type
            // "Zipper", or null if none exists.
            Lane_exit.CurrentLaneExitMergeParam = Lane_exit.Lane_exit_merge_params.FirstOrDefault(x => x.MergeParamType == "Zipper");
        }

        private void refreshQuickInputButton()
        {
            //check if any control in any column has focus and which property binding it relates to

            if (PreviousFocusedControl is ComboBox)
            {
                var PropertyPath = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is TextBox)
            {
                var PropertyPath = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is CheckBox)
            {
                var PropertyPath = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is RadioButton)
            {
                var PropertyPath = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is Xceed.Wpf.Toolkit.ColorPicker)
            {
                var PropertyPath = BindingOperations.GetBinding(PreviousFocusedControl, Xceed.Wpf.Toolkit.ColorPicker.SelectedColorProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox)
            {
                var PropertyPath = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
        }
    }
}
