using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for VehicleMovementDataDialog.xaml.
    /// </summary>
    public partial class VehicleMovementDataDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Public parameter used for the XAML to determine the visibility of the calibration list.
        /// </summary>
        public bool HasFullCircle { get; set; }

        /// <summary>
        /// Public parameter used for the XAML to determine the visibility of the calibration list.
        /// </summary>
        public int FullCircle { get; set; }

        /// <summary>
        /// Public parameter used for the XAML to determine the visibility of the calibration list.
        /// </summary>
        public bool HasMultipleLanes { get; set; }

        /// <summary>
        /// Public parameter used for the XAML to determine the visibility of the calibration list.
        /// </summary>
        public int MultipleLanes { get; set; }

        /// <summary>
        /// Initializes a new instance of the VehicleMovementDataDialog class.
        /// </summary>
        public VehicleMovementDataDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Processes key press events for the dialog itself and the child tabitem controls.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void dialog_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Shift+F2 cycles the approaches backwards.
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                if (e.Key == Key.F2)
                {
                    // Moving to another approach while a field holds invalid input is blocked, so
                    // the user has to correct the value before F2 changes the approach.
                    if (HasInputError(this))
                    {
                        // Eat this input error.
                    }
                    else
                    {
                        selectorLeg.MoveToPrevious();
                        ResetFocusAfterUsingF2();
                    }
                }
            }
            // F2 cycles the approaches forwards.
            else if (e.Key == Key.F2)
            {
                // Same rule as Shift+F2: with an input error the key press does nothing and the
                // approach stays put.
                if (HasInputError(this))
                {
                    // Eat this input error.
                }
                else
                {
                    selectorLeg.MoveToNext();
                    ResetFocusAfterUsingF2();
                }
            }
        }


        /// <summary>
        /// Resets the focus to the list box on each tab when F2 is used to 
        /// change the current approach, otherwise it leaves focus
        /// on the difficult to use selector.
        /// </summary>
        private void ResetFocusAfterUsingF2()
        {
            // Reset focus so that it is not trapped in the selector control.
            listbox_AppCruiseSpeed.Focus();
            // MoveCurrentToFirst only moves the list's current item; without it the previous
            // approach's selected row stays current after the approach changes.
            listbox_AppCruiseSpeed.Items.MoveCurrentToFirst();

            // Each list box is focused in turn, so the last one focused,
            // listbox_SignalCoordination, keeps keyboard focus; the earlier calls only reset their
            // current item.
            listbox_QueueSpace.Focus();
            listbox_QueueSpace.Items.MoveCurrentToFirst();

            listbox_SignalCoordination.Focus();
            listbox_SignalCoordination.Items.MoveCurrentToFirst();
        }
        /// <summary>
        /// Checks for any new details that have been added in the dialog and validates them against given criteria.
        /// </summary>
        /// <returns>True if the changes pass validation, or false if changes are invalid.</returns>
        protected override bool DoValidateChanges()
        {
            if (HasInputError(this))
            {
                return false;
            }
            else
            {
                // Stops at the first offending movement class, so only one error message is shown
                // per validation attempt even when several movements break the rules.
                foreach (Leg leg in Site.SortedLegs)
                {
                    foreach (Movement_vehicle_od movVehOD in leg.SortedExistingMovVehODs)
                    {
                        foreach (Movement_vehicle_od_mc movVehODMC in movVehOD.ExistingMovVehODMCs)
                        {
                            // A high priority movement must not be a hook turn.
                            if (movVehODMC.Is_high_priority &&
                                movVehODMC.Hook_turn)
                            {
                                // The message resource receives three arguments in this order: leg
                                // orientation in upper case, movement name, movement class display
                                // id.
                                showErrorMessage(string.Format(Application.Current.TryFindResource("msgboxtextVehMovDataHighPriorityHookTurnError") as string, leg.OrientationName.ToUpper(), movVehOD.ODMovName, movVehODMC.Movement_class.Display_id_ForDisplay));
                                return false;
                            }

                            // Validate the Phase Actuation if the High Priority setting is on
                            if (movVehODMC.Is_high_priority &&
                                movVehODMC.Phase_actuation_option != (int)AlroVex.SI.Resources.enumSICyclePhaseActuationOption.Program)
                            {
                                showErrorMessage(string.Format(Application.Current.TryFindResource("msgboxtextVehMovDataHighPriorityPhaseActuationError") as string, leg.OrientationName.ToUpper(), movVehOD.ODMovName, movVehODMC.Movement_class.Display_id_ForDisplay));
                                return false;
                            }
                        }
                    }
                }

                // Reached only when no input error exists and every existing movement class passes
                // both high priority checks; a site with no legs or movements passes.
                return true;
            }
        }
        /// <summary>
        /// Shows a validation message for the high priority movement settings.
        /// </summary>
        /// <param name="msg">Error message name.</param>
        private void showErrorMessage(string msg)
        {
            System.Windows.MessageBox.Show(msg,
                    TryFindResource("msgboxtextVehMovDataErrorCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        /// <summary>
        /// Event is called if a new base site is assigned to this edit dialog and calls the base to update as per normal.
        /// </summary>
        /// <param name="args">Optional arguments.</param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (Site != null)
            {
                // The dialog shows data for all movement classes, so the site's current class is
                // reset each time a site is assigned; the base update runs first so Site is
                // current.
                Site.CurrentMC = Movement_class.All;
            }
        }
        /// <summary>
        /// Notifies that the movement has been changed to allow the affected combobox data to be changed.
        /// </summary>
        /// <param name="sender">Combobox whose values need changing.</param>
        /// <param name="e">Arguments from the input selection change.</param>
        private void dataCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with no removed items is the initial binding fill rather than a user
            // change, so it must not mark the dialog as edited.
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                {
                    DialogEdited = true;
                }
            }
        }
        /// <summary>
        /// Notifies that the movement has been changed to allow the affected combobox data to be changed.
        /// </summary>
        /// <param name="sender">Combobox whose values need changing.</param>
        /// <param name="e">Arguments from the input selection change.</param>
        private void dataComboboxTurnVehEffect_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                {
                    DialogEdited = true;
                }
            }

            // Focus moves on only when the change came from the focused combobox, so a change made
            // through data binding does not pull focus elsewhere.
            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        /// <summary>
        /// Notifies that the movement has been changed to allow the affected combobox data to be changed.
        /// </summary>
        /// <param name="sender">Combobox whose values need changing.</param>
        /// <param name="e">Arguments from the input selection change.</param>
        private void dataComboboxNegoRadius_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                if (!DialogEdited)
                {
                    DialogEdited = true;
                }
            }

            if ((sender as ComboBox).IsKeyboardFocusWithin)
            {
                // Only the second entry moves focus on; other selections keep focus on the
                // combobox.
                if ((sender as ComboBox).SelectedIndex == 1)
                {
                    (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
    }
}
