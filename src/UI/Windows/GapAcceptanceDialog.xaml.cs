/*
 * Edits a site's gap acceptance data in a dialog built on MasterSiteBasedDialog. When the Site
 * changes, the dialog picks the first included movement class and shows only the critical gap list
 * for the site's control type. F2 and Shift+F2 step the movement selector and put focus back on
 * that same list. Focus on a quick input target highlights the approach lanes of the focused
 * movement's origin leg and selects that movement in the slide panel. Validation applies the
 * entries collected in the apply-to-all dictionary and empties it, and rejection empties it too.
 */
namespace AlroVex.SI.UI.Windows
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Controls;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.Resources;
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Extension;

    /// <summary>
    /// Interaction logic for GapAcceptanceDialog.xaml
    /// </summary>
    public partial class GapAcceptanceDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Keys map to objects that are cast to IApplyToAllSitesAllLanes and handed their own key
        /// when changes are accepted.
        /// </summary>
        private Dictionary<string, object> allSitesAllLanesList;

        public GapAcceptanceDialog() : base()
        {
            // Read once here, so this field keeps the reference it got at construction.
            allSitesAllLanesList = ApplyToButton.list_AllSitesAllLanes;
            InitializeComponent();
        }

        private void dialog_KeyDown(object sender, KeyEventArgs e)
        {
            // The modifier test is exact, so Ctrl+Shift+F2 (Control|Shift, not Shift alone) takes
            // this forward branch and only plain Shift+F2 steps back.
            if (e.Key == Key.F2 && Keyboard.Modifiers != ModifierKeys.Shift)
            {
                // A pending input error blocks the move, so the invalid entry stays on screen to
                // be corrected.
                if (HasInputError(this))
                    return;

                selectorMovement.MoveToNext();
                ResetFocusAfterUsingF2();
            }
            else if (e.Key == Key.F2 && Keyboard.Modifiers == ModifierKeys.Shift)
            {
                if (HasInputError(this))
                    return;

                selectorMovement.MoveToPrevious();
                ResetFocusAfterUsingF2();
            }
        }

        private void ResetFocusAfterUsingF2()
        {
            // Focuses the same list that SitePropertyChanged makes visible and makes its first
            // item current, so editing restarts at the top; a non-segment site of any other
            // control type gets no focus change.
            switch (Site.Sitecontroltype)
            {
                case enumSISiteControlTypes.Roundabout:
                    listbox_CriticalGap_Rou.Focus();
                    listbox_CriticalGap_Rou.Items.MoveCurrentToFirst();
                    break;
                case enumSISiteControlTypes.Signalized:
                    listbox_CriticalGap_Signals.Focus();
                    listbox_CriticalGap_Signals.Items.MoveCurrentToFirst();
                    break;
                case enumSISiteControlTypes.TwoWay:
                    listbox_CriticalGap_SignControl.Focus();
                    listbox_CriticalGap_SignControl.Items.MoveCurrentToFirst();
                    break;
                default:
                    if (Site.IsSegment)
                    {
                        listbox_CriticalGap_Segment.Focus();
                        listbox_CriticalGap_Segment.Items.MoveCurrentToFirst();
                    }
                    break;
            }
        }

        protected override bool DoValidateChanges()
        {
            if (HasInputError(this) == true)
                return false;

            if (allSitesAllLanesList != null)
            {
                try
                {
                    // Each stored object is called with the key it was stored under.
                    foreach (var key in allSitesAllLanesList.Keys)
                    {
                        (allSitesAllLanesList[key] as IApplyToAllSitesAllLanes).ApplyToAllSitesAllLanes(key);

                    }
                }
                catch {; }
                // Emptied after the apply pass so the same entries are not applied again on a
                // later validation.
                allSitesAllLanesList.Clear();
            }
            // Returning true lets the base dialog accept the changes.
            return true;
        }

        protected override void DoRejectChanges()
        {
            base.DoRejectChanges();
            // Drops pending apply-to-all entries so a later validation does not apply edits that
            // were rejected.
            allSitesAllLanesList.Clear();
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (Site != null)
            {
                // Falls back to FirstOrDefault's default when the site includes no movement
                // classes.
                Site.CurrentMC = Site.IncludedMovementClasses.FirstOrDefault();

                // Only the critical gap list of the site's control type shows (the one F2 focuses).
                ListBox shown = Site.Sitecontroltype switch
                {
                    enumSISiteControlTypes.Roundabout => listbox_CriticalGap_Rou,
                    enumSISiteControlTypes.Signalized => listbox_CriticalGap_Signals,
                    enumSISiteControlTypes.TwoWay => listbox_CriticalGap_SignControl,
                    _ => Site.IsSegment ? listbox_CriticalGap_Segment : null
                };
                // Every list except the chosen one collapses; when no list matches (not a segment
                // and no listed control type), all four collapse.
                foreach (ListBox list in new[] { listbox_CriticalGap_Rou, listbox_CriticalGap_Signals, listbox_CriticalGap_SignControl, listbox_CriticalGap_Segment })
                    list.Visibility = list == shown ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        private void dataCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty on the first selection, so only a change away from an existing
            // value marks the dialog as edited.
            if (e.RemovedItems.Count > 0 && !DialogEdited)
            {
                DialogEdited = true;
            }
        }

        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && !DialogEdited)
            {
                DialogEdited = true;
            }
            // When the user picks index 1 while the combo box has keyboard focus, focus moves on
            // to the next control.
            if ((sender as ComboBox).IsKeyboardFocusWithin && (sender as ComboBox).SelectedIndex == 1)
            {
                (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the tips area's layout space, unlike Collapsed.
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);

            var element = sender as FrameworkElement;
            // Only a movement data context drives the highlight and the slide panel selection.
            if (element != null && element.DataContext is Movement_vehicle_od)
            {
                var mvod = (element.DataContext as Movement_vehicle_od);
                {
                    // For an existing movement, the highlight is the leg items of the origin leg's
                    // existing approach lanes; a movement that does not exist clears it.
                    if (mvod.Exists)
                        Site.CurrentLegItems_ForHighlight = mvod.OriginLeg.ApproachLanes.Where(l => l.Exists).Select(l => (l.Leg_item)).ToArray();
                    else
                        Site.CurrentLegItems_ForHighlight = null;

                    movementIDsSlidePanel.SelectedMovement = mvod;
                }
            }
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
            // Clears both the highlight and the slide panel selection so neither outlasts the
            // focused input.
            Site.CurrentLegItems_ForHighlight = null;
            movementIDsSlidePanel.SelectedMovement = null;
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // The button is enabled only when a control had focus before it and sits under the
            // same TabItem; a control on another tab, or none, disables it.
            if ((PreviousFocusedControl == null)
                || (PreviousFocusedControl.FindAncestor<TabItem>() != ((sender as Button).FindAncestor<TabItem>())))
            {
                IsQuickInputEnabled = false;
                return;
            }

            IsQuickInputEnabled = true;
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            IsQuickInputEnabled = false;
            // Forgetting the previous control means the next focus on the button starts disabled
            // unless PreviousFocusedControl is set again first.
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);
            // Runs again on every change of PreviousFocusedControl.
            refreshQuickInputButton();
        }

        private void refreshQuickInputButton()
        {
            if (PreviousFocusedControl == null)
            {
                return;
            }

            // Each branch reads the binding path from the property that control type binds:
            // IsChecked for check and radio buttons, Text for the text boxes, SelectedValue for
            // combo boxes.
            if (PreviousFocusedControl is CheckBox)
            {
                var path = BindingOperations.GetBinding((CheckBox)PreviousFocusedControl, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ValidatedNumericBox)
            {
                var path = BindingOperations.GetBinding((ValidatedNumericBox)PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is ComboBox)
            {
                var path = BindingOperations.GetBinding((ComboBox)PreviousFocusedControl, System.Windows.Controls.Primitives.Selector.SelectedValueProperty).Path.Path;
            }
            else if (PreviousFocusedControl is TextBox)
            {
                var path = BindingOperations.GetBinding((TextBox)PreviousFocusedControl, TextBox.TextProperty).Path.Path;
            }
            else if (PreviousFocusedControl is RadioButton)
            {
                var path = BindingOperations.GetBinding((RadioButton)PreviousFocusedControl, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).Path.Path;
            }
        }
    }
}
