/*
 * Loading, event handling and reset-to-defaults logic for the advanced model settings dialog,
 * working on the dialog's Site. On load, the units text and the template's root grid are set up,
 * the current cost unit is recorded and the platoon dispersion group is hidden. Both reset buttons
 * open a ResetToDefaultsDialog owned by this window. After it returns true, its target option
 * decides which movement classes get their cost or fuel/emission defaults restored.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for AdvancedModelSettingsDialog.xaml
    /// </summary>
    public partial class AdvancedModelSettingsDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Requires the control template to contain an element named rootGrid with at least two
        /// columns; otherwise the cast result is null and the column access throws.
        /// </summary>
        void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshUnitsStrings();
            Grid rootGrid = (Grid)Template.FindName("rootGrid", this);

            // The first column takes all remaining width, and the second is a fixed 5-unit gap.
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5);

            // Records the cost unit in effect when the dialog opens.
            _previousCostUnit = Site.Costunit;

            groupBoxPlatoonDispersionModelParameters.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Fires when the cost unit text box pushes its value to the source, so unit labels follow
        /// the new cost unit.
        /// </summary>
        private void textBoxCostUnit_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            RefreshUnitsStrings();
        }

        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only selecting the second item moves focus. The move happens only while the combo
            // box holds keyboard focus, so a selection set by code elsewhere leaves focus where it
            // is.
            if ((sender as System.Windows.Controls.ComboBox).SelectedIndex == 1)
            {
                if ((sender as System.Windows.Controls.ComboBox).IsKeyboardFocusWithin)
                {
                    (sender as System.Windows.Controls.ComboBox).MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                }
            }
        }

        private void CheckBoxHcmDelayFormula_Click(object sender, RoutedEventArgs e)
        {
            // Geometric delay exclusion mirrors the HCM delay formula flag. Anything other than
            // true, including null if the property is nullable, clears it.
            if (Site.SiteModelParameter.Is_hcm_delay_formula_applied == true)
            {
                Site.SiteModelParameter.Is_geometric_delay_excluded = true;
            }
            else
            {
                Site.SiteModelParameter.Is_geometric_delay_excluded = false;
            }
        }

        private void Button_ResetToDefaults_Cost_Click(object sender, RoutedEventArgs e)
        {
            // Finds the item behind the last focused control. For a collection DataContext, this
            // is the current item of its default view.
            if (PreviousFocusedControl != null)
            {
                object o;
                if (PreviousFocusedControl.DataContext is IEnumerable)
                {
                    o = System.Windows.Data.CollectionViewSource.GetDefaultView(PreviousFocusedControl.DataContext).CurrentItem;
                }
                else
                {
                    o = PreviousFocusedControl.DataContext;
                }
                if (o != null)
                {
                    string path;
                    // Each control type is asked for its binding path on the property it edits:
                    // IsChecked for toggle buttons, Text for text boxes and SelectedValue for
                    // combo boxes. Any other control type leaves path unassigned.
                    if (PreviousFocusedControl is System.Windows.Controls.CheckBox)
                    {
                        path = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).Path.Path;
                    }
                    else if (PreviousFocusedControl is Controls.ValidatedNumericBox)
                    {
                        path = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.TextBox.TextProperty).Path.Path;
                    }
                    else if (PreviousFocusedControl is System.Windows.Controls.ComboBox)
                    {
                        path = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.Selector.SelectedValueProperty).Path.Path;
                    }
                    else if (PreviousFocusedControl is System.Windows.Controls.TextBox)
                    {
                        path = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.TextBox.TextProperty).Path.Path;
                    }
                    else if (PreviousFocusedControl is System.Windows.Controls.RadioButton)
                    {
                        path = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).Path.Path;
                    }
                }
            }

            ResetToDefaultsDialog dlg = new() { Site = Site };
            dlg.Owner = this;
            // If the resource is missing, the message is null.
            dlg.Message = TryFindResource("dialogtextResetToDefaultsVehCostParas") as string;
            // For a site without signals, the pedestrian option is both unchecked and hidden, so
            // the pedestrian cost reset below cannot run.
            if (!Site.IsSignals)
            {
                dlg.checkboxResetPedMovs.IsChecked = false;
                dlg.checkboxResetPedMovs.Visibility = Visibility.Collapsed;
            }

            if (dlg.ShowDialog() == true)
            {
                // Any target option other than AllMCs or CurrentMC resets no movement class,
                // although the pedestrian reset below can still run.
                if (dlg.TargetMCOption == enumSITargetMCOptions.AllMCs)
                {
                    foreach (Movement_class mc in Site.IncludedMovementClasses)
                    {
                        mc.ResetDefaultsForCostParameters();
                    }
                }
                else if (dlg.TargetMCOption == enumSITargetMCOptions.CurrentMC)
                {
                    Site.CurrentMC.ResetDefaultsForCostParameters();
                }

                // Runs independently of the movement class option, so pedestrian costs can be
                // reset even when no movement class is.
                if (dlg.checkboxResetPedMovs.IsChecked == true)
                {
                    Site.ModelSetting.ResetToDefaultsForPedCost();
                }
            }
        }

        private void Button_ResetToDefaults_FuelEmission_Click(object sender, RoutedEventArgs e)
        {
            // The message here is a literal string rather than a resource lookup as in the cost
            // reset.
            ResetToDefaultsDialog dlg = new() { Site = Site, Message = "Vehicle Fuel and Emission Model Parameters" };
            dlg.Owner = this;
            // The pedestrian option is only hidden, because this handler never reads it.
            dlg.checkboxResetPedMovs.Visibility = Visibility.Collapsed;



            // As with cost parameters, a target option other than AllMCs or CurrentMC leaves every
            // movement class unchanged.
            if (dlg.ShowDialog() == true)
            {
                if (dlg.TargetMCOption == enumSITargetMCOptions.AllMCs)
                {
                    foreach (Movement_class mc in Site.IncludedMovementClasses)
                    {
                        mc.ResetDefaultsForVehFuelEmissionParameters();
                    }
                }
                else if (dlg.TargetMCOption == enumSITargetMCOptions.CurrentMC)
                {
                    Site.CurrentMC.ResetDefaultsForVehFuelEmissionParameters();
                }
            }
        }
    }
}
