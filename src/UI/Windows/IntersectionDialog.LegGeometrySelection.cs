/*
 * Validates leg and ramp geometry choices made in the intersection dialog's combo boxes against
 * the site's leg rules. SourceUpdated handlers raise a flag, and the leg selection handler acts
 * only while that flag is set, so the checks see the geometry already written back to the site's
 * legs. A rejected choice brings up a warning and puts the previous item back. An accepted choice
 * refreshes the outline legs and rebuilds the layout. The rest of the file marks edits, moves
 * focus, shows message boxes and turns quick input on or off.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using Selector = System.Windows.Controls.Primitives.Selector;
namespace AlroVex.SI.UI.Windows;

public partial class IntersectionDialog : MasterSiteBasedDialog
{
    private void LayoutAngle_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        // The flag is only ever set here, never cleared.
        if (!DialogEdited)
        {
            DialogEdited = true;
        }
    }

    private void comboboxRampGeometry_SourceUpdated(object sender, DataTransferEventArgs e)
    {
        _comboboxRampGeometrySourceUpdated = true;
    }

    private void comboboxLegGeometry_SourceUpdated(object sender, DataTransferEventArgs e)
    {
        _comboboxLegGeometrySourceUpdated = true;
    }

    private void comboboxLegGeometry_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Skips selection changes that did not come from the binding writing a value to the
        // source, so changes made in code are not checked.
        if (!_comboboxLegGeometrySourceUpdated)
        {
            return;
        }
        // Clears the flag before any check so the next change must raise it again.
        _comboboxLegGeometrySourceUpdated = false;
        // Each later check runs only while this is still true, so at most one warning is shown per
        // change.
        bool isValid = true;
        if (SiteInternal.IsFreeway)
        {
            Leg selectedLeg = selectorIntersection.SelectedItem as Leg;
            if (selectedLeg != null)
            {
                // For a freeway-aligned leg, the one rejected choice is the item whose Tag parses
                // to 0. A Tag that is not a parsable string also leaves selectedIndex at 0,
                // because int.TryParse writes 0 when it fails.
                if (selectedLeg.IsFreewayAlignedLeg)
                {
                    int selectedIndex = -1;
                    if (e.AddedItems[0] is ComboBoxItem comboBoxItem)
                    {
                        int.TryParse(comboBoxItem.Tag as string, out selectedIndex);
                    }
                    if (selectedIndex == 0)
                    {
                        isValid = false;
                        ShowWarningMessage(base.TryFindResource("msgboxtextDeleteFreewayLegWarning") as string);
                    }
                }
                else if (selectedLeg.LegGeometry != 0)
                {
                    if (selectedLeg.NextLeg.LegGeometry != 0 && !selectedLeg.NextLeg.IsFreewayAlignedLeg)
                    {
                        isValid = false;
                        ShowWarningMessage(base.TryFindResource("msgboxtextOneRampPerApproachWarning") as string);
                    }
                    else if (selectedLeg.PreviousLeg.LegGeometry != 0 && !selectedLeg.PreviousLeg.IsFreewayAlignedLeg)
                    {
                        isValid = false;
                        ShowWarningMessage(base.TryFindResource("msgboxtextOneRampPerApproachWarning") as string);
                    }
                }
            }
        }
        // At least one leg must have geometry 1 or 2, and the next check needs at least one with
        // geometry 1 or 3.
        if (isValid && !SiteInternal.Legs.Any((Leg l) => l.LegGeometry == 1 || l.LegGeometry == 2))
        {
            isValid = false;
            ShowWarningMessage(base.TryFindResource("msgboxtextWarningNoApproachLeg") as string);
        }
        if (isValid && !SiteInternal.Legs.Any((Leg l) => l.LegGeometry == 1 || l.LegGeometry == 3))
        {
            isValid = false;
            ShowWarningMessage(base.TryFindResource("msgboxtextWarningNoExitLeg") as string);
        }
        // Only channelised-left sites limit this; for example, five legs with nonzero geometry
        // fail and four pass.
        if (isValid && SiteInternal.Sitetype == enumSIIntersectionTypes.CTChannelisedLeft && SiteInternal.Legs.Count((Leg l) => l.LegGeometry != 0) > 4)
        {
            isValid = false;
            ShowWarningMessage(base.TryFindResource("msgboxtextWarningTooManyRamps") as string);
        }
        if (isValid)
        {
            // The default minimum is two legs with nonzero geometry, and SPUI or AWS sites need
            // three. If both flags are true, the AWS message wins because it is set last.
            int layoutObjects = 2;
            string warningString = "msgboxtextDeleteLegWarning";
            if (Site.IsSPUI)
            {
                layoutObjects = 3;
                warningString = "msgboxtextSPUIWrongLegsCount";
            }
            if (Site.IsAWS)
            {
                layoutObjects = 3;
                warningString = "msgboxtextAWSCWrongLegsCount";
            }
            if (SiteInternal.Legs.Count((Leg l) => l.LegGeometry != 0) < layoutObjects)
            {
                isValid = false;
                ShowWarningMessage(base.TryFindResource(warningString) as string);
            }
        }
        if (!isValid)
        {
            (sender as ComboBox).SelectedItem = e.RemovedItems[0];
            return;
        }
        Leg changedLeg = selectorIntersection.SelectedItem as Leg;
        // When a leg gets geometry 3, each exit field the user has not set is marked as user-set.
        // Exit_distance also takes the current approach distance, so an approach of 150 gives an
        // exit of 150. Fields the user already set are left alone.
        if (changedLeg != null && changedLeg.LegGeometry == 3)
        {
            if (!changedLeg.Exit_distance_user)
            {
                changedLeg.Exit_distance_user = true;
                changedLeg.Exit_distance = changedLeg.Approach_distance;
            }
            if (!changedLeg.Exit_end_point_user)
            {
                changedLeg.Exit_end_point_user = true;
            }
            if (!changedLeg.Exit_start_point_user)
            {
                changedLeg.Exit_start_point_user = true;
            }
        }
        // Both steps run only after a valid change, so the outline and layout match the accepted
        // geometry.
        selectorIntersection.RefreshOutlineLegs();
        CreateLayoutSite();
    }

    private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Only a selection made while the combo box holds keyboard focus moves focus on. Choosing
        // index 1 sends it to the next control in tab order.
        if ((sender as ComboBox).IsKeyboardFocusWithin && (sender as ComboBox).SelectedIndex == 1)
        {
            (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }

    private void ShowWarningMessage(string msg)
    {
        // Takes the caption from application resources, while the other two helpers use the
        // dialog's own lookup.
        MessageBox.Show(this, msg, Application.Current.TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Exclamation);
    }

    private void ShowErrorMessage(string msg)
    {
        MessageBox.Show(this, msg, base.TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Hand);
    }

    private void ShowGeometryErrorMessage(string msg)
    {
        // Shown without an owner window, unlike the other two helpers.
        MessageBox.Show(msg, base.TryFindResource("msgboxtextLaneConfigErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Exclamation);
    }

    protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
    {
        base.QuickInputTarget_GotFocus(sender, e);
    }

    protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
    {
        base.QuickInputTarget_LostFocus(sender, e);
    }

    private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
    {
        // Quick input stays on only when the last focused control sits in the same TabItem as the
        // button. A control on another tab, or none at all, turns it off.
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
        // Leaving the button clears both the quick input state and the remembered control.
        IsQuickInputEnabled = false;
        PreviousFocusedControl = null;
    }

    protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.PreviousFocusedControlPropertyChanged(args);
        // Runs after the base handler so it sees the control the base has just recorded.
        refreshQuickInputButton();
    }

    private void refreshQuickInputButton()
    {
        // Nothing to inspect until a control has been recorded.
        if (PreviousFocusedControl == null)
        {
            return;
        }
        // Picks the bound property by control type, in this order, so the first matching type
        // decides which binding is read.
        if (PreviousFocusedControl is CheckBox)
        {
            _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
        }
        else if (PreviousFocusedControl is ValidatedNumericBox)
        {
            _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
        }
        else if (PreviousFocusedControl is ComboBox)
        {
            _ = BindingOperations.GetBinding(PreviousFocusedControl, Selector.SelectedValueProperty).Path.Path;
        }
        else if (PreviousFocusedControl is TextBox)
        {
            _ = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
        }
        else if (PreviousFocusedControl is RadioButton)
        {
            _ = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
        }
    }
}
