/*
 * Handles the capacity model, movement class, parameter copy and quick input focus behaviour of
 * the advanced model settings dialog. The capacity model combo box's mouse-down and selection
 * handlers share the outsideModified flag, so that a confirmation prompt follows a user's mouse
 * interaction and not a change the code makes itself. Selection changes and accepted copy dialogs
 * set the DialogEdited dependency property, and rejecting changes clears the cached site lists
 * after the base rollback. Focus handlers compare the tab holding the last focused input with the
 * tab holding the quick input button to turn quick input on or off.
 */
using System.Linq;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for AdvancedModelSettingsDialog.xaml
    /// </summary>
    public partial class AdvancedModelSettingsDialog : AlroVex.SI.UI.Controls.MasterSiteBasedDialog
    {
        #region protected method(s)

        protected override void DoRejectChanges()
        {
            // The base rollback runs first, and the three cached site lists are emptied afterwards
            // so they are rebuilt from the restored site rather than kept from the discarded
            // edits.
            base.DoRejectChanges();

            allSitesList.Clear();
            allSitesListForCombobox.Clear();
            allSitesListForCheckbox.Clear();
        }

        #endregion protected method(s)

        #region private method(s)

        /// <summary>
        /// The caption comes from a resource lookup; TryFindResource returns null when the key is
        /// missing, so the box would then show with an empty caption.
        /// </summary>
        private void showErrorMessage(string msg)
            => System.Windows.MessageBox.Show(msg, TryFindResource("msgboxtextInputErrorCaption") as string, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

        private void combobox_CapacityModel_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // If automatic modification; return
            if (outsideModified)
                return;

            // A confirmation is used, it's true and the dialog has been edited
            // Confirm Capacity Model change
            if (AlroVex.SI.UI.Classes.UserSettingsManager.UserOptions.Show_capacity_model_confirmation && DialogEdited)
            {
                // Set before the confirmation window opens, so that the reselection made in the
                // CANCEL branch raises this handler again but returns at the first check instead
                // of prompting a second time. The flag stays set until the next mouse press on the
                // combo box.
                outsideModified = true;

                // Open confirmation window
                ConfirmCapacityModelDialog confirmationWindow = new ConfirmCapacityModelDialog(((sender as System.Windows.Controls.ComboBox).SelectedIndex))
                {
                    Owner = this
                };
                // ShowDialog blocks until the confirmation window closes, so ButtonClicked is read
                // only after the user has chosen.
                confirmationWindow.ShowDialog();
                AlroVex.SI.UI.Controls.GeneralPurposeModelDialog.DlgResults res = confirmationWindow.ButtonClicked;

                // If we return out of the dialog
                switch (res)
                {
                    // If accepted, return
                    case AlroVex.SI.UI.Controls.GeneralPurposeModelDialog.DlgResults.YES:
                        break;
                    // If rejected, return
                    case AlroVex.SI.UI.Controls.GeneralPurposeModelDialog.DlgResults.NO:
                        break;
                    // If cancelled, return the previous value
                    case AlroVex.SI.UI.Controls.GeneralPurposeModelDialog.DlgResults.CANCEL:
                        (sender as System.Windows.Controls.ComboBox).SelectedItem = e.RemovedItems[0];
                        // For a user change the replaced item is the first entry of RemovedItems;
                        // putting it back as SelectedItem restores the previous model.
                        break;
                    default:
                        return;
                }
            }
        }

        private void combobox_CapacityModel_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A mouse press marks the following selection change as the user's own, so the
            // confirmation check runs for it again.
            outsideModified = false;
        }

        private void comboboxMC_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when a selection appears where none existed before, so only a
            // change away from an earlier selection, or the first one while not yet edited, flags
            // the dialog.
            if (DialogEdited || (e.RemovedItems.Count <= 0))
                return;

            SetValue(AlroVex.SI.UI.Controls.MasterDialog.DialogEditedProperty, true);
        }

        protected override void SitePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (Site == null)
                return;

            // Each time a new Site is assigned, its first included movement class becomes the
            // current one; with an empty list FirstOrDefault yields null.
            Site.CurrentMC = Site.IncludedMovementClasses.FirstOrDefault();
        }

        /// <summary>
        /// Refreshes the units strings.
        /// </summary>
        private void RefreshUnitsStrings()
        {
            try
            {
                // Each Units text is used as a format template whose placeholder gets the site's
                // cost unit, and it is applied only when the template is not empty.
                string costTest = Fuelpumpprice.Units;
                if (!string.IsNullOrEmpty(costTest))
                {
                    string costUnit = string.Format(costTest, Site.Costunit);
                    Fuelpumpprice.RefreshValueText(costUnit);
                }

                string fuelpricepassengerTest = Averageincome.Units;
                if (!string.IsNullOrEmpty(fuelpricepassengerTest))
                {
                    string fpp = string.Format(fuelpricepassengerTest, Site.Costunit);
                    Averageincome.RefreshValueText(fpp);
                }

                string pfuelpricepassengerTest = PedAverageincome.Units;
                if (!string.IsNullOrEmpty(pfuelpricepassengerTest))
                {
                    string pfpp = string.Format(pfuelpricepassengerTest, Site.Costunit);
                    PedAverageincome.RefreshValueText(pfpp);
                }
            }
            catch { }
        }

        #region event handling - Capacity tab

        private void listboxMC_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        #endregion event handling - Capacity tab

        /// <summary>
        /// Dialog for copying partial setting of parameters.
        /// </summary>
        private void buttonCopyParamSettingsImport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AlroVex.SI.UI.Windows.BaseImportSiteDataDialog dlg = null;

            // The copy dialog is chosen by the x:Name of the selected parameter tab; a tab not
            // listed here opens no dialog.
            string s = (tabControlParameterSettings.SelectedItem as System.Windows.Controls.TabItem).Name;
            switch (s)
            {
                case "tabitemextModelParameters":
                    dlg = new CopyParameterSettingsModelParamsTabDialog();
                    break;
                case "tabitemextOptions":
                    dlg = new CopyParameterSettingsOptionsTabDialog();
                    break;
                case "tabitemextFuelAndEmissions":
                    dlg = new CopyParameterSettingsEmissionsTabDialog();
                    break;
                case "tabitemextCostEfficiency":
                    dlg = new CopyParameterSettingsEfficiencyTabDialog();
                    break;
                case "tabitemextAdvanced":
                    dlg = new CopyParameterSettingsAdvancedTabDialog();
                    break;
                default:
                    return;
            }

            if (dlg == null)
                return;

            dlg.Owner = this;
            dlg.Site = Site;
            dlg.ShowDialog();

            // A null DialogResult counts as not accepted, so the site is changed and the dialog
            // marked edited only when the copy dialog returns true.
            if (dlg.DialogResult ?? false)
            {
                foreach (AlroVex.SI.Data.Leg leg in Site.SortedLegs)
                {
                    // Every existing movement vehicle OD on every leg is told that its volume
                    // dialog data changed, so views bound to those values pick up the copied
                    // parameters.
                    foreach (AlroVex.SI.Data.Movement_vehicle_od vodod in leg.SortedExistingMovVehODs)
                        vodod.NotifyVolumeDialogDataChanged();
                }

                // The dialog is marked edited so the copied values are treated as unsaved changes.
                SetValue(AlroVex.SI.UI.Controls.MasterDialog.DialogEditedProperty, true);
            }
        }

        #region Tracking quick input control focus

        protected override void QuickInputTarget_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        private void QuickInputButton_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // If previously focused control is not null and if the sender's owning tab item is the same as the previously
            // focused control's owning tab item then enable quick input; show control
            if ((PreviousFocusedControl != null) && ((PreviousFocusedControl?.FindAncestor<System.Windows.Controls.TabItem>()) == (sender as System.Windows.Controls.Button)?.FindAncestor<System.Windows.Controls.TabItem>()))
                IsQuickInputEnabled = true;
            else
                IsQuickInputEnabled = false;
        }

        private void QuickInputButton_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Leaving the button disables quick input and forgets the target, so the next time the
            // button gets focus a new input control must have been focused first.
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);

            // The button state is refreshed after the base handler so it reflects the newly stored
            // control.
            refreshQuickInputButton();
        }

        private void refreshQuickInputButton()
        {
            // Type patterns are tested in the order written and the first match wins, so a control
            // matching more than one of these types takes the earlier case.
            switch (PreviousFocusedControl)
            {
                case System.Windows.Controls.CheckBox _:
                    System.Windows.Data.Binding bindingCheckbox2 = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty);
                    _ = bindingCheckbox2.Path.Path;
                    break;
                case AlroVex.SI.UI.Controls.ValidatedNumericBox _:
                    System.Windows.Data.Binding bindingTextbox2 = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.TextBox.TextProperty);
                    _ = bindingTextbox2.Path.Path;
                    break;
                case System.Windows.Controls.ComboBox _:
                    System.Windows.Data.Binding bindingCombobox = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.Selector.SelectedValueProperty);
                    _ = bindingCombobox.Path.Path;
                    break;
                case System.Windows.Controls.TextBox _:
                    System.Windows.Data.Binding bindingTextbox = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.TextBox.TextProperty);
                    _ = bindingTextbox.Path.Path;
                    break;
                case System.Windows.Controls.RadioButton _:
                    System.Windows.Data.Binding bindingCheckbox1 = System.Windows.Data.BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty);
                    _ = bindingCheckbox1.Path.Path;
                    break;
            }
        }

        #endregion Tracking quick input control focus

        #endregion private method(s)
    }
}
