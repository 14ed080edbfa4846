/*
 * Handles the phase and sequence inputs of the phasing and timing dialog. It keeps sequence
 * selection in line with the control group's multi-sequence setting, marks the dialog edited when
 * a combo box selection replaces an earlier one, and stops a phase from being both the reference
 * phase and a variable phase. The checkbox and radio button handlers act only while the
 * phase/sequence tab holds keyboard focus. The radio handler records the last valid reference
 * phase so that a rejected choice can be rolled back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog, INotifyPropertyChanged
    {
        private void radiobuttonCurrentSequence_Checked(object sender, RoutedEventArgs e)
        {
            // In single-sequence mode every other selected sequence is cleared first, so only the
            // current one stays selected. In multi-sequence mode the check leaves existing
            // selections alone.
            if (!SelectedControlGroup.Is_multi_sequence_enabled)
            {
                foreach (var s in Sequences.Where(s => s.Is_selected))
                    s.Is_selected = false;

                SelectedSequence.Is_selected = true;
            }
        }

        private void bdSeqName_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SelectedControlGroup != null)
                SelectedControlGroup.NotifyNetworkCCGSelectedSequenceVariablePhaseChanged();
        }

        private void txtboxSequenceName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing a sequence's name box makes the sequence bound to that box the selected
            // one.
            SelectedSequence = (sender as TextBox).DataContext as SingleControllerSequence;
        }

        private void dataComboboxProgInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both lists must be non-empty. The first selection made on load removes nothing, so
            // it does not mark the dialog edited, while a switch from one item to another does.
            if (!DialogEdited && e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
            {
                DialogEdited = true;
            }
            //Assure that when the combobox selected item changes, the combobox does not retain focus. If it retains focus,
            //it doesn't seem possible to prevent it from reacting to subsequent mousewheel events to scroll through
            //the item selected. (Like a scrolling listbox.)
            if ((sender as ComboBox).IsKeyboardFocusWithin &&
                (sender as ComboBox).SelectedIndex == 1)
            {
                (sender as ComboBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void VariableCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            // Changes made while the phase/sequence tab lacks keyboard focus are ignored here.
            if (sender is CheckBox && (sender as CheckBox).DataContext is SingleControllerPhase && tabitemPhaseSequenceData.IsKeyboardFocusWithin)
            {
                var s = (sender as CheckBox).DataContext as SingleControllerPhase;

                if (s.Is_variable)
                {
                    if (s.IsReferencePhase)
                    {
                        showErrorMessage("The Reference Phase cannot be a Variable Phase.");
                        // The flag is cleared again so that the reference phase never stays marked
                        // as variable.
                        s.Is_variable = false;
                        return;
                    }
                }

                // The note is shown when any sequence's phase-name string contains an asterisk,
                // and it is collapsed otherwise.
                if (Sequences.Any(o => o.PhaseNamesString.Contains("*")))
                {
                    txtBlockNoteHasVariablePhase.Visibility = Visibility.Visible;
                }
                else
                {
                    txtBlockNoteHasVariablePhase.Visibility = Visibility.Collapsed;
                }

                listbox_Sequence.Items.Refresh();
                SelectedControlGroup.NotifyNetworkCCGSelectedSequenceVariablePhaseChanged();
                SelectedSequence.NotifyPhaseNamesStringChanged();
            }
        }

        private void radioButtonRefPhase_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton && (sender as RadioButton).DataContext is SingleControllerPhase && tabitemPhaseSequenceData.IsKeyboardFocusWithin)
            {
                var s = (sender as RadioButton).DataContext as SingleControllerPhase;

                if (s.IsReferencePhase)
                {
                    if (s.Is_variable)
                    {
                        showErrorMessage("The Reference Phase cannot be a Variable Phase");
                        s.IsReferencePhase = false;

                        // The previously recorded reference phase is restored. If none was
                        // recorded, the first non-variable phase is used instead. If every phase
                        // is variable, no phase is left as the reference.
                        if (PreviousReferencePhase != null)
                        {
                            PreviousReferencePhase.IsReferencePhase = true;
                        }
                        else
                        {
                            var firstFixedPhase = Phases.FirstOrDefault(p => !p.Is_variable);
                            if (firstFixedPhase != null)
                            {
                                firstFixedPhase.IsReferencePhase = true;
                            }
                        }
                        return;
                    }
                }

                // The reference phase is recorded only after an accepted change. A later rejected
                // choice can then be rolled back to it.
                PreviousReferencePhase = Phases.FirstOrDefault(p => p.IsReferencePhase && !p.Is_variable);
            }
        }

        private void buttonPhaseAdv_Click(object sender, RoutedEventArgs e)
        {

        }

        private void SelectedVehicleMovement_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
