/*
 * Applies the roundabout dialog's accept rules, shows which capacity model is in use, and keeps
 * the site's current and highlighted leg in step with list selection and focus. On accept of an
 * edited dialog for a metered site, each leg's Approach_control is aligned with that leg's own
 * Is_metered flag. Update_Capacity_Model runs when the site changes, when either capacity radio
 * button is checked, and when the HCM6 extended checkbox is clicked, and it rewrites shared text
 * runs from Rou_capacity_model. The radio buttons' PreviewMouseDown clears outsideModified before
 * their Checked handler runs, so a mouse click on them resets the gap-acceptance parameters.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using Selector = System.Windows.Controls.Primitives.Selector;


namespace AlroVex.SI.UI.Windows
{
    public partial class RoundaboutsDialog : MasterSiteBasedDialog
    {
        #region Controls
        protected override void DoAcceptChanges()
        {
            // Approach controls are only adjusted when something in the dialog was edited, and
            // base.DoAcceptChanges still runs in every case.
            if (DialogEdited)
            {
                if (Site.IsRoundaboutMetered)
                {
                    // The two filters split legs by Is_metered, so they never touch the same leg.
                    // Legs not metered are moved off control 7 to control 2, and legs that are
                    // metered are forced to control 7, for example a metered leg at 2 becomes 7.
                    Site.SortedLegsWithApproachLanes.Where(l => !l.LegRoundabout.Is_metered && l.Approach_control == 7).ToList().ForEach(l => l.Approach_control = 2);
                    Site.SortedLegsWithApproachLanes.Where(l => l.LegRoundabout.Is_metered && l.Approach_control != 7).ToList().ForEach(l => l.Approach_control = 7);
                }
            }

            base.DoAcceptChanges();
        }
        #endregion

        #region Study controls
        /// <summary>
        /// The base handler runs first, and then the model text is refreshed, but only once a site
        /// is present, because Update_Capacity_Model reads Site.ModelSetting.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (Site is not null)
                Update_Capacity_Model();
        }

        /// <summary>
        /// Picks a resource string from Rou_capacity_model: 0 varies with Is_UM_US_Model, 1 has a
        /// single text, and 2 varies with Is_hcm6_extended_applied. Any other value gives an empty
        /// string, and the result is copied into four runs.
        /// </summary>
        private void Update_Capacity_Model()
        {
            string currentCapacityMethod;

            currentRouCapacityMethod = Site.ModelSetting.Rou_capacity_model;

            switch (currentRouCapacityMethod)
            {
                case 0:
                    if (Site.Model.Is_UM_US_Model)
                        currentCapacityMethod = TryFindResource(string.Format("dialogtextAMSRoundaboutCapacityMethodAlternate_0")) as string;
                    else
                        currentCapacityMethod = TryFindResource(string.Format("dialogtextAMSRoundaboutCapacityMethod_0")) as string;
                    break;
                case 1:
                    currentCapacityMethod = TryFindResource(string.Format("dialogtextAMSRoundaboutCapacityMethod_1")) as string;
                    break;
                case 2:
                    if (Site.ModelSetting.Is_hcm6_extended_applied)
                        currentCapacityMethod = TryFindResource(string.Format("dialogtextAMSRoundaboutCapacityMethod_2x")) as string;
                    else
                        currentCapacityMethod = TryFindResource(string.Format("dialogtextAMSRoundaboutCapacityMethod_2")) as string;
                    break;
                default:
                    currentCapacityMethod = "";
                    break;
            }

            (FindName("runModelInfo") as Run).Text = currentCapacityMethod;
            (FindName("runModelInfo1") as Run).Text = currentCapacityMethod;
            (FindName("runModelInfo2") as Run).Text = currentCapacityMethod;
            (FindName("runModelInfo3") as Run).Text = currentCapacityMethod;

            // The bracketed HCM edition note appears only when the displayed text equals the plain
            // method-2 resource, which is what case 2 produces without the extended option.
            if (runModelInfo.Text == TryFindResource(string.Format("dialogtextAMSRoundaboutCapacityMethod_2")) as string)
                HCM7Info.Text = TryFindResource(string.Format("dialogtextAMSRoundaboutCapacityHCMEdn7Brackets")) as string;
            else
                HCM7Info.Text = "";

            // Model 0 clears all five asterisk runs. Any other model value fills each one with the
            // full-width asterisk resource.
            if (Site.ModelSetting.Rou_capacity_model == 0)
            {
                (FindName("runAsterisk") as Run).Text = "";
                (FindName("runAsterisk2") as Run).Text = "";
                (FindName("runAsterisk3") as Run).Text = "";
                (FindName("runAsterisk4") as Run).Text = "";
                (FindName("runAsterisk5") as Run).Text = "";
            }
            else
            {
                (FindName("runAsterisk") as Run).Text = TryFindResource("reportInputFullWidthAsterisk") as string;
                (FindName("runAsterisk2") as Run).Text = TryFindResource("reportInputFullWidthAsterisk") as string;
                (FindName("runAsterisk3") as Run).Text = TryFindResource("reportInputFullWidthAsterisk") as string;
                (FindName("runAsterisk4") as Run).Text = TryFindResource("reportInputFullWidthAsterisk") as string;
                (FindName("runAsterisk5") as Run).Text = TryFindResource("reportInputFullWidthAsterisk") as string;
            }
        }

        /// <summary>
        /// Checked can also fire without a user click. The DialogEdited guard skips the refresh and
        /// reset while nothing has been edited, and outsideModified stops the parameter reset
        /// unless a preview mouse-down has just cleared it.
        /// </summary>
        private void Radio_Button_Mimevia_Std_Checked(object sender, RoutedEventArgs e)
        {
            if (DialogEdited)
            {
                Update_Capacity_Model();

                if (!outsideModified)
                {
                    Site.ModelSetting.ChangeGapAccCapacityModelParameters();
                }
            }
        }

        /// <summary>
        /// Same handling as the other capacity radio button: refresh the shown model and, after a
        /// user click, reset the gap-acceptance capacity parameters.
        /// </summary>
        private void Radio_Button_USHCM2010_Checked(object sender, RoutedEventArgs e)
        {
            if (DialogEdited)
            {
                Update_Capacity_Model();

                if (!outsideModified)
                {
                    Site.ModelSetting.ChangeGapAccCapacityModelParameters();
                }
            }
        }

        /// <summary>
        /// The extended-model checkbox only changes the method-2 text, so this just recomputes it.
        /// </summary>
        protected void CheckBoxHCM6UseExtendedModel_Click(object sender, RoutedEventArgs e)
        {
            Update_Capacity_Model();
        }

        /// <summary>
        /// PreviewMouseDown arrives before the button is checked, so clearing the flag here lets
        /// the Checked handler that follows apply the parameter reset.
        /// </summary>
        private void Radio_Button_USHCM2010_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            outsideModified = false;
        }

        private void Radio_Button_Mimevia_Std_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            outsideModified = false;
        }
        #endregion

        #region Leg controls
        /// <summary>
        /// A selection with no removed items is a first assignment, such as when the combo box is
        /// loaded, so it does not mark the dialog as edited.
        /// </summary>
        private void dataCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (DialogEdited == false)
                {
                    SetValue(DialogEditedProperty, true);
                }
            }
        }

        /// <summary>
        /// Besides marking the dialog edited, this reports the changed source object and property
        /// to DataPropertyUpdated.
        /// </summary>
        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                    DialogEdited = true;

                try
                {
                    // If the sender has no SelectedValue binding, the expression is null and the
                    // resulting exception falls to the catch, which reports a generic Leg
                    // "Program" change.
                    BindingExpression bindingExpression = (sender as ComboBox).GetBindingExpression(Selector.SelectedValueProperty);
                    if (bindingExpression.ResolvedSource != null)
                    {
                        DataPropertyUpdated(bindingExpression.ResolvedSource.GetType().Name, bindingExpression.ResolvedSource, bindingExpression.ResolvedSourcePropertyName);
                    }
                }
                catch
                {
                    DataPropertyUpdated("Leg", null, "Program");
                }
            }

            // When the user has keyboard focus here and index 1 becomes selected, focus advances
            // to the next control.
            if ((sender as ComboBox).IsKeyboardFocusWithin && (sender as ComboBox).SelectedIndex == 1)
            {
                (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        #endregion

        #region Site layout
        /// <summary>
        /// Mirrors the list selection into Site.CurrentLeg, and the comparison avoids reassigning
        /// the same leg. An empty selection yields null, which is assigned if the current leg is
        /// not already null.
        /// </summary>
        private void listboxItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Site != null)
            {
                Leg selected = (sender as ListBox).SelectedItem as Leg;
                if (selected != Site.CurrentLeg)
                {
                    Site.CurrentLeg = selected;
                }
            }
        }

        /// <summary>
        /// The sender is cast to Leg, and a non-Leg sender gives null, which then becomes the
        /// current leg unless it already is null.
        /// </summary>
        private void listboxItem_Selected(object sender, RoutedEventArgs e)
        {
            Leg leg = sender as Leg;
            if (leg != Site.CurrentLeg)
                Site.CurrentLeg = leg;
            Background = Brushes.Red;

        }
        #endregion

        #region Catch stray events
        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);

            DependencyProperty property = null;

            // Chooses the dependency property each control type binds its value to, so the binding
            // of the control that just lost focus can be inspected.
            if (PreviousFocusedControl is CheckBox)
                property = ToggleButton.IsCheckedProperty;
            else if (PreviousFocusedControl is TextBox)
                property = TextBox.TextProperty;
            else if (PreviousFocusedControl is ValidatedNumericBox)
                property = TextBox.TextProperty;
            else if (PreviousFocusedControl is ComboBox)
                property = Selector.SelectedValueProperty;
            else if (PreviousFocusedControl is RadioButton)
                property = ToggleButton.IsCheckedProperty;

            if (property is not null)
            {
                BindingExpression binding = BindingOperations.GetBindingExpression(PreviousFocusedControl, property);
                string propertyName = binding.ResolvedSourcePropertyName;
                // Focus coming from any of these roundabout layout properties turns quick input
                // off.
                if ((propertyName == "Is_giveway_to_nearest_only") || (propertyName == "Is_raindrop_design") || (propertyName == "Is_turbo_island") || (propertyName == "Num_downstream_circulating_lanes_user") || (propertyName == "Num_downstream_circulating_lanes"))
                {
                    IsQuickInputEnabled = false;
                }

                // A field bound to a Leg_roundabout highlights the owning leg while the
                // quick-input target has focus.
                if (binding.ResolvedSource is Leg_roundabout leg)
                {
                    Site.CurrentLeg_ForHighlight = leg.Leg;
                }
            }
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
            // The highlight is cleared whenever the quick-input target loses focus.
            Site.CurrentLeg_ForHighlight = null;
        }
        #endregion

    }
}
