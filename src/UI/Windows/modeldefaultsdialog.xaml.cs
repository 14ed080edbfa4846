/*
 * Edits a model's default parameters through data binding and tracks unsaved edits in the
 * DialogEdited flag. Binding source updates, combobox selection changes and the walk-time checkbox
 * set the flag, and the flag enables Apply. Apply, and closing with an accepted result, validate
 * the input first. They then copy related-turn gap-acceptance values and signalised merge and
 * zebra factors to the other site control types, renew the model's signature, save the resource
 * context and store the signature in the user options. Closing without an accepted result while
 * edits are pending asks whether to save: Yes saves, Cancel keeps the dialog open, and any other
 * answer rejects the unsaved context changes. Reset default replaces the edited model's contents
 * with a clone of a chosen stock model.
 */
using System;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using AlroVex.SI.Resources;
using System.Linq;
using static AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for ModelDefaultsDialog.xaml
    /// </summary>
    public partial class ModelDefaultsDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Holds the model being edited. It defaults to null, so it must be set before the dialog
        /// loads, because dialog_Loaded and the refresh methods dereference it.
        /// </summary>
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(Model),
            typeof(ModelDefaultsDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// The edited flag decides whether Apply is enabled, whether AcceptChanges and
        /// RejectChanges touch the context, and whether closing prompts. The registered callback
        /// forwards every change to the overridable instance handler below.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool),
            typeof(ModelDefaultsDialog), new UIPropertyMetadata(false, DialogEditedPropertyChanged));

        public ModelDefaultsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards the static property-changed callback to the instance's virtual handler, so a
        /// derived dialog can react to the edited flag by overriding it.
        /// </summary>
        private static void DialogEditedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) =>
            (obj as ModelDefaultsDialog).DialogEditedPropertyChanged(args);

        /// <summary>
        /// Empty here, so a change to the flag has no side effect in this class.
        /// </summary>
        protected virtual void DialogEditedPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        public Model Model
        {
            get { return (Model)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        /// <summary>
        /// Any binding that writes a value back to its source marks the dialog edited. WPF raises
        /// SourceUpdated only for bindings that have NotifyOnSourceUpdated set.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e) => DialogEdited = true;

        /// <summary>
        /// OK does not save here. Setting DialogResult to true makes OnClosing take its accepted
        /// path, which validates again and saves only if the dialog is edited. If the sender is not
        /// the dialog, DialogResult stays as it was, so OnClosing may prompt instead.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (DoValidateChanges())
            {
                if (sender is ModelDefaultsDialog dlg)
                    dlg.DialogResult = true;

                Close();
            }
        }

        /// <summary>
        /// Apply copies the related-turn values and saves, while leaving the dialog open. The edited
        /// flag is cleared even when validation fails, which disables Apply until the next edit.
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The related-turn and cross-site values are copied before AcceptChanges so that the
            // save includes them. AcceptChanges clears the flag itself when it succeeds.
            if (DoValidateChanges())
            {
                setGapAcceptanceParameters();
                setPracDegreeOfSaturation();
                AcceptChanges();
                Model.NotifyDisplayNameChanged();
            }

            DialogEdited = false;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void commandHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Re-evaluated by WPF's command requery, so Apply lights up as soon as any handler sets
        /// DialogEdited.
        /// </summary>
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private bool DoValidateChanges()
        {
            // HasInputError is asked about the whole dialog. Any control reporting an input error
            // blocks Apply, OK and the Yes path of the close prompt.
            return !HasInputError(this);
        }

        /// <summary>
        /// Saves only when something was edited, and clears the edited flag.
        /// </summary>
        private void AcceptChanges()
        {
            // Only an edited dialog renews the signature, updates the modified info and saves. A
            // second Apply with no new edit therefore leaves the model's signature unchanged.
            if (DialogEdited)
            {
                _ = Model.Signature;
                Model.RenewSignature();
                Model.UpdateModifiedInfo();

                SIResourceManager.Context.SaveChanges();

                // The user option takes the signature renewed above, after the save has succeeded.
                UserOptions.Model_signature = Model.Signature;
            }

            DialogEdited = false;
        }

        /// <summary>
        /// Discards the unsaved changes of the resource database, so the model has its stored values
        /// again (those it was opened with, or of the last Apply or reset).
        /// </summary>
        private void RejectChanges()
        {
            // Without edits there is nothing to roll back, so the context is left alone.
            if (DialogEdited)
                SIResourceManager.Context.RejectChanges();

            DialogEdited = false;
        }

        private void ResetDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            // Only models whose Usermodel is false can serve as reset sources. With none, for
            // example a list that holds only user models, a message is shown and the picker never
            // opens.
            int count = SIResourceManager.Models.Where(i => !i.Usermodel).Count();

            if (count == 0)
            {
                MessageBox.Show(TryFindResource("dialogtextResetModelNoDefaultModelMsg") as string, "", MessageBoxButton.OK);
                return;
            }

            ResetDefaultModelDialog dlg = new ResetDefaultModelDialog(SIResourceManager.Models);
            dlg.Owner = dialog;
            dlg.ShowHelpButton = false;
            dlg.ShowDialog();

            // A null or false picker result means the user cancelled, and the model stays
            // untouched.
            if (!(dlg.DialogResult ?? false))
                return;

            try
            {
                // The wait cursor is set inside the try so that the finally restores the normal
                // cursor even if cloning or replacing throws.
                Mouse.OverrideCursor = Cursors.Wait;

                string selectedModelSignature = dlg.GetSelectedModelSignature();
                // Cloning keeps the stock model itself unchanged. The copy's values and records go
                // into the stored user model, which keeps its name and takes a signature of its own;
                // the dialog goes on editing the stored model.
                Model cloneResetModel = SIResourceManager.CloneModel(SIResourceManager.Models.FirstOrDefault(i => i.Signature == selectedModelSignature), false);

                cloneResetModel.Name = Model.Name;
                cloneResetModel.RenewSignature();

                // After the replacement the dialog's Model carries the clone's values and renewed
                // signature, so the user option below reads Model.Signature and not the stock
                // model's.
                SIResourceManager.ReplaceModel(Model, cloneResetModel);

                UserOptions.Model_signature = Model.Signature;

                // Resets the selected movement class to 1, because the class chosen before the
                // reset refers to the replaced data.
                Model.CurrentMCClass = 1;
                // Clearing the flag disables Apply and stops OnClosing from prompting about the
                // reset as if it were an unsaved edit.
                DialogEdited = false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

        }

        private void Costunit_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // A new cost unit changes the text of every cost field, so the unit labels are
            // rebuilt.
            RefreshUnitsStrings();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // A null DialogResult at load means OnClosing treats any close as not accepted until
            // OK or Yes in the close prompt sets it to true.
            ModelDefaultsDialog dlg = sender as ModelDefaultsDialog;

            if (dlg != null)
                dlg.DialogResult = null;

            // Unit labels and the geometry-delay checkbox depend on model values, so they are set
            // once the model is bound.
            RefreshUnitsStrings();
            RefreshCheckboxExcludeGeometryDelay();

            // One checkbox stands for the walk-time flag of both the signalised and the roundabout
            // site. If both sites are true it shows checked, if both are false it shows unchecked,
            // and if they disagree it shows unchecked.
            if (dlg.Model.GetModelSiteByType(enumSIIntersectionTypes.signalised).Is_walk_time_extended == dlg.Model.GetModelSiteByType(enumSIIntersectionTypes.roundabout).Is_walk_time_extended)
                dlg.CheckBoxWalkTimeEx.IsChecked = dlg.Model.GetModelSiteByType(enumSIIntersectionTypes.signalised).Is_walk_time_extended;
            else
                dlg.CheckBoxWalkTimeEx.IsChecked = false;
        }

        private void Hcm_Delay_Formula_Click(object sender, RoutedEventArgs e)
        {
            // Toggling the HCM delay formula changes whether geometric delay may be chosen, so the
            // checkbox state is recomputed.
            RefreshCheckboxExcludeGeometryDelay();        
        }

        /// <summary>
        /// With the HCM delay formula applied, geometric delay is forced to excluded and the
        /// checkbox is locked. Otherwise the checkbox is unlocked and the value is reset to not
        /// excluded. Every call overwrites the stored choice, including the call at load.
        /// </summary>
        private void RefreshCheckboxExcludeGeometryDelay()
        {
            if (Model.ModelSiteParameter.Is_hcm_delay_formula_applied == false)
            {
                CheckboxExcludeGeometryDelay.IsEnabled = true;
                Model.ModelSiteParameter.Is_geometric_delay_excluded = false;
                return;
            }
            CheckboxExcludeGeometryDelay.IsEnabled = false;
            Model.ModelSiteParameter.Is_geometric_delay_excluded = true;
        }

        /// <summary>
        /// Each field's Units string is used as a format pattern whose first placeholder gets the
        /// site's cost unit; a pattern such as "{0}/L" with cost unit "$" becomes "$/L". A null or
        /// empty Units leaves that field untouched.
        /// </summary>
        private void RefreshUnitsStrings()
        {
            try
            {
                string cost = Fuelpumpprice.Units;
                if (!string.IsNullOrEmpty(cost))
                {
                    cost = string.Format(cost, Model.ModelSite.Costunit);
                    Fuelpumpprice.RefreshValueText(cost);
                }

                cost = Averageincome.Units;
                if (!string.IsNullOrEmpty(cost))
                {
                    cost = string.Format(cost, Model.ModelSite.Costunit);
                    Averageincome.RefreshValueText(cost);
                }

                cost = PedAverageincome.Units;
                if (!string.IsNullOrEmpty(cost))
                {
                    cost = string.Format(cost, Model.ModelSite.Costunit);
                    PedAverageincome.RefreshValueText(cost);
                }
            }
            catch { }
        }

        private void Costunit_Loaded(object sender, RoutedEventArgs e)
        {
            // Costunit_SourceUpdated covers later edits, and this handler covers the first display
            // of the control.
            RefreshUnitsStrings();
        }

        private void TextBox_MC_Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Name edits change the radio button captions for the current user class.
            RefreshUserClassNames();
        }

        private void TextBox_MC_ID_TextChanged(object sender, TextChangedEventArgs e)
        {
            // ID edits change the same captions as name edits.
            RefreshUserClassNames();
        }

        /// <summary>
        /// CurrentMCClass values 7 to 12 map to user classes 1 to 6. Each mapped class has five
        /// radio buttons, and all five get "Name (Display_id)" of the current class; class 9 named
        /// "Bus" with id "B" sets RadioButton_UserClass3 and _1 to _4 to "Bus (B)". Any other class
        /// value changes nothing.
        /// </summary>
        private void RefreshUserClassNames()
        {
            if (dialog.Model.CurrentMCClass == 7)
            {
                RadioButton_UserClass1.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass1_1.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass1_2.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass1_3.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass1_4.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
            }
            else if (dialog.Model.CurrentMCClass == 8)
            {
                RadioButton_UserClass2.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass2_1.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass2_2.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass2_3.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass2_4.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
            }
            else if (dialog.Model.CurrentMCClass == 9)
            {
                RadioButton_UserClass3.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass3_1.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass3_2.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass3_3.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass3_4.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
            }
            else if (dialog.Model.CurrentMCClass == 10)
            {
                RadioButton_UserClass4.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass4_1.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass4_2.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass4_3.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass4_4.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
            }
            else if (dialog.Model.CurrentMCClass == 11)
            {
                RadioButton_UserClass5.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass5_1.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass5_2.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass5_3.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass5_4.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
            }
            else if (dialog.Model.CurrentMCClass == 12)
            {
                RadioButton_UserClass6.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass6_1.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass6_2.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass6_3.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
                RadioButton_UserClass6_4.Content = dialog.Model.ModelCurrentMC.Name + " (" + dialog.Model.ModelCurrentMC.Display_id + ")";
            }
        }

        private void TextBox_ModelName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// A selection counts as an edit only when an item was deselected, so the first selection
        /// set by binding, which removes nothing, leaves the flag clear.
        /// </summary>
        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                    DialogEdited = true;
            }

            // Focus moves on only when the user is working the combobox by keyboard. Choosing
            // index 1 passes focus to the next control, and changes made without keyboard focus
            // leave focus where it is.
            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                if ((sender as ComboBox).SelectedIndex == 1)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Follows the same edit rule as the other combobox handlers, but here index 0 is the
        /// choice that moves focus to the next control.
        /// </summary>
        private void dataComboboxInputYellowIntergreen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                    DialogEdited = true;
            }

            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                if ((sender as ComboBox).SelectedIndex == 0)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Index 1 moves focus to the next control, under the same keyboard-focus condition.
        /// </summary>
        private void dataComboboxNegoRadius_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                    DialogEdited = true;
            }

            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                if ((sender as ComboBox).SelectedIndex == 1)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Index 1 or 2 moves focus to the next control; index 0 and other indexes keep it in the
        /// combobox.
        /// </summary>
        private void dataComboboxSignalCoordination_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                    DialogEdited = true;
            }

            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                if ((sender as ComboBox).SelectedIndex == 1 || (sender as ComboBox).SelectedIndex == 2)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Marks the dialog edited on a real change of selection and never moves focus. SetValue
        /// has the same effect as the DialogEdited setter.
        /// </summary>
        private void dataCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!DialogEdited)
            {
                if (e.RemovedItems.Count > 0)
                    SetValue(DialogEditedProperty, true);
            }
        }

        /// <summary>
        /// Index 1 moves focus to the next control, under the same keyboard-focus condition.
        /// </summary>
        private void dataComboboxTurnVehEffect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                    DialogEdited = true;
            }

            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                if ((sender as ComboBox).SelectedIndex == 1)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Every way of closing ends here, so validation, saving and the save prompt all live in
        /// this method. The base handler runs first, and the logic below follows it even if the
        /// base cancelled.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            bool? result = DialogResult;

            // Accepted close, from OK or Yes: invalid input cancels the close. Valid input saves
            // only if something is still unsaved, so after Apply with no later edit OK just
            // closes.
            if (result.GetValueOrDefault())
            {
                if (!DoValidateChanges())
                {
                    e.Cancel = true;
                    return;
                }

                if (DialogEdited)
                {
                    setGapAcceptanceParameters();
                    setPracDegreeOfSaturation();
                    AcceptChanges();
                    Model.NotifyDisplayNameChanged();
                }
                return;
            }

            // Nothing pending: the dialog closes without a prompt and without touching the
            // context.
            if (!DialogEdited)
                return;

            bool showMsg = true;
            // The returned showMsg value is not read, because the do-not-show-again checkbox is
            // hidden in the prompt.
            var userClicked = showConfirmMessage("msgboxtextSaveChanges", out showMsg);

            if (userClicked == GeneralPurposeModelDialog.DlgResults.YES)
            {
                if (!DoValidateChanges())
                {
                    e.Cancel = true;
                    return;
                }

                // The result is set to true so that the caller of ShowDialog sees the edits as
                // accepted.
                DialogResult = true;

                if (DialogEdited)
                {
                    setGapAcceptanceParameters();
                    setPracDegreeOfSaturation();
                    AcceptChanges();
                    Model.NotifyDisplayNameChanged();
                }
                return;
            }

            // Cancel keeps the dialog open with all edits pending.
            if (userClicked == GeneralPurposeModelDialog.DlgResults.CANCEL)
            {
                e.Cancel = true;
                return;
            }

            // Any other answer, such as No, closes the dialog and rolls the context back to its
            // stored values.
            if (DialogEdited)
                RejectChanges();
        }

        /// <summary>
        /// Copies the calibration factor and the entry circulating adjustment from ModelLegRouHCM6
        /// to ModelLegRouHCM6Extended1.
        /// </summary>
        private void setRoundaboutModelCalibration()
        {
            Model.ModelLegRouHCM6Extended1.Model_calib_factor = Model.ModelLegRouHCM6.Model_calib_factor;
            Model.ModelLegRouHCM6Extended1.Entry_circ_adj = Model.ModelLegRouHCM6.Entry_circ_adj;
        }

        private void setPracDegreeOfSaturation()
        {

        }

        /// <summary>
        /// Runs before each save. Each block takes the movements listed in a listbox as sources and
        /// overwrites matching movements of the whole model: an L2 source copies to L1 and L3, and
        /// an R2 source copies to R1 and R3. Sources with any other turn copy nothing. Items of
        /// another type in a listbox are skipped by OfType.
        /// </summary>
        private void setGapAcceptanceParameters()
        {
            foreach (Model_movement_vehicle_od_signalised source in listbox_CriticalGap.Items.OfType<Model_movement_vehicle_od_signalised>())
            {
                if (source.Mov_type != enumSIModelMovVehODMovTypes.Primary)
                    continue;

                // Targets are matched only by movement type and turn, not by leg. With several L2
                // primary sources, the last one listed sets the values of every primary L1 and L3
                // movement.
                foreach (Model_movement_vehicle_od_signalised target in Model.Model_movement_vehicle_od_signaliseds)
                {
                    if (target == source || target.Mov_type != enumSIModelMovVehODMovTypes.Primary)
                        continue;

                    if ((source.Local_dest == enumSILocalTurns.L2 && (target.Local_dest == enumSILocalTurns.L3 || target.Local_dest == enumSILocalTurns.L1)) ||
                        (source.Local_dest == enumSILocalTurns.R2 && (target.Local_dest == enumSILocalTurns.R1 || target.Local_dest == enumSILocalTurns.R3)))
                    {
                        // A primary L2 source with critical gap 4.0 leaves every other primary L1
                        // and L3 movement with critical gap 4.0, along with the four values that
                        // follow.
                        target.Critical_gap = source.Critical_gap;
                        target.Followup_headway = source.Followup_headway;
                        target.End_departures = source.End_departures;
                        target.Exit_flow_effect = source.Exit_flow_effect;
                        target.Percent_opposed_by_nearest = source.Percent_opposed_by_nearest;
                    }
                }
            }

            // Roundabout movements also carry the user-given gap acceptance flag, and they copy
            // Minimum_departures instead of End_departures.
            foreach (Model_movement_vehicle_od_roundabout source in listbox_CriticalGapRou.Items.OfType<Model_movement_vehicle_od_roundabout>())
            {
                if (source.Mov_type != enumSIModelMovVehODMovTypes.Primary)
                    continue;

                foreach (Model_movement_vehicle_od_roundabout target in Model.Model_movement_vehicle_od_roundabouts)
                {
                    if (target == source || target.Mov_type != enumSIModelMovVehODMovTypes.Primary)
                        continue;

                    if ((source.Local_dest == enumSILocalTurns.L2 && (target.Local_dest == enumSILocalTurns.L3 || target.Local_dest == enumSILocalTurns.L1)) ||
                        (source.Local_dest == enumSILocalTurns.R2 && (target.Local_dest == enumSILocalTurns.R1 || target.Local_dest == enumSILocalTurns.R3)))
                    {
                        target.Is_gap_acceptance_usergiven = source.Is_gap_acceptance_usergiven;
                        target.Critical_gap = source.Critical_gap;
                        target.Followup_headway = source.Followup_headway;
                        target.Minimum_departures = source.Minimum_departures;
                        target.Exit_flow_effect = source.Exit_flow_effect;
                        target.Percent_opposed_by_nearest = source.Percent_opposed_by_nearest;
                    }
                }
            }

            foreach (Model_movement_vehicle_od_signcontrolled source in listbox_CriticalGapTWSC.Items.OfType<Model_movement_vehicle_od_signcontrolled>())
            {
                // Sign-controlled movements copy for both primary and secondary types. A target
                // must have the same type as its source, so secondary values reach only secondary
                // movements.
                if (source.Mov_type != enumSIModelMovVehODMovTypes.Primary && source.Mov_type != enumSIModelMovVehODMovTypes.Secondary)
                    continue;

                foreach (Model_movement_vehicle_od_signcontrolled target in Model.Model_movement_vehicle_od_signcontrolleds)
                {
                    if (target == source || target.Mov_type != source.Mov_type)
                        continue;

                    if ((source.Local_dest == enumSILocalTurns.L2 && (target.Local_dest == enumSILocalTurns.L3 || target.Local_dest == enumSILocalTurns.L1)) ||
                        (source.Local_dest == enumSILocalTurns.R2 && (target.Local_dest == enumSILocalTurns.R1 || target.Local_dest == enumSILocalTurns.R3)))
                    {
                        target.Is_TWSC_adj_applied = source.Is_TWSC_adj_applied;
                        target.Critical_gap = source.Critical_gap;
                        target.Followup_headway = source.Followup_headway;
                        target.Minimum_departures = source.Minimum_departures;
                        target.Exit_flow_effect = source.Exit_flow_effect;
                        target.Percent_opposed_by_nearest = source.Percent_opposed_by_nearest;
                    }
                }
            }

            // The signalised records are the source for each movement class. Their zebra gap
            // factors and merge-type 1 parameters overwrite those of the roundabout and
            // sign-controlled records of the same class. Each class needs records for all three
            // control types, because a null from FirstOrDefault makes the assignments throw.
            foreach (Model_Network_mc networkMc in Model.SortedModelNetworkMCs)
            {
                int mcClass = networkMc.MC_class;

                Model_movement_class_sitecontroltype mcSignalised = Model.Model_movement_class_sitecontroltypes.FirstOrDefault(m => m.Sitecontroltype == enumSISiteControlTypes.signalised && m.MC_class == mcClass);
                Model_movement_class_sitecontroltype mcRoundabout = Model.Model_movement_class_sitecontroltypes.FirstOrDefault(m => m.Sitecontroltype == enumSISiteControlTypes.roundabout && m.MC_class == mcClass);
                Model_movement_class_sitecontroltype mcSigncontrolled = Model.Model_movement_class_sitecontroltypes.FirstOrDefault(m => m.Sitecontroltype == enumSISiteControlTypes.signcontrolled && m.MC_class == mcClass);

                mcRoundabout.Gap_acceptance_factor_sliplane_zebra = mcSignalised.Gap_acceptance_factor_sliplane_zebra;
                mcRoundabout.Gap_acceptance_factor_midblock_zebra = mcSignalised.Gap_acceptance_factor_midblock_zebra;
                mcSigncontrolled.Gap_acceptance_factor_sliplane_zebra = mcSignalised.Gap_acceptance_factor_sliplane_zebra;
                mcSigncontrolled.Gap_acceptance_factor_midblock_zebra = mcSignalised.Gap_acceptance_factor_midblock_zebra;

                // Only merge type 1 is synchronised, and records with other merge types keep their
                // own values.
                Model_MC_merge_param_sitecontroltype mergeSignalised = Model.Model_MC_merge_param_sitecontroltypes.FirstOrDefault(m => m.Sitecontroltype == enumSISiteControlTypes.signalised && m.Merge_type == 1 && m.MC_class == mcClass);
                Model_MC_merge_param_sitecontroltype mergeRoundabout = Model.Model_MC_merge_param_sitecontroltypes.FirstOrDefault(m => m.Sitecontroltype == enumSISiteControlTypes.roundabout && m.Merge_type == 1 && m.MC_class == mcClass);
                Model_MC_merge_param_sitecontroltype mergeSigncontrolled = Model.Model_MC_merge_param_sitecontroltypes.FirstOrDefault(m => m.Sitecontroltype == enumSISiteControlTypes.signcontrolled && m.Merge_type == 1 && m.MC_class == mcClass);

                mergeRoundabout.Gap_acceptance_factor_mergelane = mergeSignalised.Gap_acceptance_factor_mergelane;
                mergeRoundabout.Gap_acceptance_factor_shortlane = mergeSignalised.Gap_acceptance_factor_shortlane;
                mergeRoundabout.Opposing_veh_factor_mergelane = mergeSignalised.Opposing_veh_factor_mergelane;
                mergeRoundabout.Opposing_veh_factor_shortlane = mergeSignalised.Opposing_veh_factor_shortlane;
                mergeRoundabout.Contlane_cap_mergelane = mergeSignalised.Contlane_cap_mergelane;
                mergeRoundabout.Contlane_cap_shortlane = mergeSignalised.Contlane_cap_shortlane;

                mergeSigncontrolled.Gap_acceptance_factor_mergelane = mergeSignalised.Gap_acceptance_factor_mergelane;
                mergeSigncontrolled.Gap_acceptance_factor_shortlane = mergeSignalised.Gap_acceptance_factor_shortlane;
                mergeSigncontrolled.Opposing_veh_factor_mergelane = mergeSignalised.Opposing_veh_factor_mergelane;
                mergeSigncontrolled.Opposing_veh_factor_shortlane = mergeSignalised.Opposing_veh_factor_shortlane;
                mergeSigncontrolled.Contlane_cap_mergelane = mergeSignalised.Contlane_cap_mergelane;
                mergeSigncontrolled.Contlane_cap_shortlane = mergeSignalised.Contlane_cap_shortlane;
            }
        }

        /// <summary>
        /// Displays 'doNotShowAgain' message dialog. 
        /// </summary>
        /// <param name="msg">Message displayed in body of 'doNotShowAgain' message dialog</param>
        /// <param name="showMsg">Receives whether the confirmation message should be shown again.</param>
        /// <returns>The button the user clicked.</returns>
        private GeneralPurposeModelDialog.DlgResults showConfirmMessage(string msg, out bool showMsg)
        {
            DoNotShowAgainMsgDialog showConfirmMsgDlg;
            // The message text is an application resource looked up by key. OK is hidden and the
            // do-not-show-again checkbox is hidden, so only the remaining buttons decide the
            // answer.
            showConfirmMsgDlg = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource(msg) as string);
            showConfirmMsgDlg.Owner = this;
            showConfirmMsgDlg.ShowOKButton = false;
            showConfirmMsgDlg.checkboxDoNotShowAgain.Visibility = System.Windows.Visibility.Hidden;
            showConfirmMsgDlg.ShowDialog();
            // showMsg reports the dialog's ShowConfirmationMsg after it has closed.
            showMsg = showConfirmMsgDlg.ShowConfirmationMsg;
            return showConfirmMsgDlg.ButtonClicked;
        }

        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the tips panel.
            dialogtips_bd.Visibility = System.Windows.Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the tips panel's layout space, unlike Collapsed, so the dialog does not
            // resize when tips are turned off.
            dialogtips_bd.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Writes the same walk-time value to both sites, which keeps them consistent with the
        /// single checkbox set up at load. A null IsChecked matches neither case, so nothing
        /// changes and the flag stays as it was.
        /// </summary>
        private void CheckBoxWalkTimeEx_Click(object sender, RoutedEventArgs e)
        {
            switch (CheckBoxWalkTimeEx.IsChecked)
            {
                case (true):
                    Model.GetModelSiteByType(enumSIIntersectionTypes.signalised).Is_walk_time_extended = true;
                    Model.GetModelSiteByType(enumSIIntersectionTypes.roundabout).Is_walk_time_extended = true;
                    DialogEdited = true;
                    break;

                case (false):
                    Model.GetModelSiteByType(enumSIIntersectionTypes.signalised).Is_walk_time_extended = false;
                    Model.GetModelSiteByType(enumSIIntersectionTypes.roundabout).Is_walk_time_extended = false;
                    DialogEdited = true;
                    break;
            }
        }

        private void mcBaseClassCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only while the drop-down is open, that is, when the user picks from the list.
            // Closing the drop-down first makes any further SelectionChanged raised during this
            // handler fail the test and be ignored.
            if ((sender as ComboBox).IsDropDownOpen)
            {
                (sender as ComboBox).IsDropDownOpen = false;
                DialogEdited = true;


                Model_movement_class mc = (sender as ComboBox).DataContext as Model_movement_class;
                // The prompt names the class and its new base class through resources keyed
                // "mc_name_" plus the class number. Yes resets the class to the defaults of the
                // new base class, and No restores the previous base.
                if (
                    MessageBox.Show(
                        string.Format(Application.Current.TryFindResource("stringMovementClassBaseClassMessage") as string, Application.Current.TryFindResource("mc_name_" + mc.MC_class.ToString()) as string, Application.Current.TryFindResource("mc_name_" + mc.Base_class.ToString()) as string),
                        Application.Current.TryFindResource("stringMovementClassBaseClassMessageBoxTitle") as string,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Exclamation,
                        MessageBoxResult.Yes) == MessageBoxResult.Yes)

                    mc.ResetDefaultOnMCBaseClassChanged();
                else
                    mc.Base_class = int.Parse(((e.RemovedItems[0] as ComboBoxItem).Tag).ToString());
            }
        }

        private void dataComboboxProgFactor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only moves focus, on index 2, and does not set DialogEdited itself.
            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                if ((sender as ComboBox).SelectedIndex == 2)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Index 2 moves focus to the next control, and a real change of selection marks the dialog
        /// edited.
        /// </summary>
        private void dataComboboxApplyPhaseSkipping_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                    DialogEdited = true;
            }

            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                if ((sender as ComboBox).SelectedIndex == 2)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Index 0 moves focus to the next control, and a real change of selection marks the dialog
        /// edited.
        /// </summary>
        private void dataComboboxYesNo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                    DialogEdited = true;
            }

            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                if ((sender as ComboBox).SelectedIndex == 0)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        private void Radio_Button_Mimevia_Std_Checked(object sender, RoutedEventArgs e)
        {
        }

        //End of private
    }
}
