/*
 * Command handlers that clone, delete and shift right the phases selected in the phase list box.
 * Each handler reads the selection and edits the Phases collection, whose list order the clone and
 * delete paths treat as matching each phase's Position, then sets DialogEdited. The per-sequence
 * _addedPhaseLists and _removedPhaseLists record which site phases were created or dropped during
 * the edit. Clone adds to the first list, and delete either cancels that entry or adds to the
 * second. Clone and delete then call ResetCCGPhasePositions and RefreshCCGPhases and notify
 * SelectedSequence that its phase names changed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Input;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    using UI.Controls;

    /// <summary>
    /// Interaction logic for CommonControlPhasingTimingDialog.xaml
    /// </summary>
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog, IComponentConnector, INotifyPropertyChanged
    {
        private void ClonePhaseRightExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Clones are inserted directly after the right-most selected phase, and indexing with
            // Count - 1 relies on CanExecute requiring a non-empty selection. Example: with phases
            // at 0..4 and phases 1 and 3 selected, the insert point is 4.
            int position = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().OrderBy(p => p.Position).ToList()[listbox_Phases.SelectedItems.Count - 1].Position + 1;

            // Use a new List to avoid A "Collection was modified" exception.
            List<SingleControllerPhase> toClone = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().OrderBy(p => p.Position).ToList();
            List<SingleControllerPhase> clones = new List<SingleControllerPhase>();
            listbox_Phases.SelectedItems.Clear();

            foreach (SingleControllerPhase phase in toClone)
            {
                SingleControllerPhase clone = phase.Clone();
                // Insert uses position as a list index, so it relies on list index and Position
                // being equal. In the example, the clone of 1 lands at 4 and the old phase 4 moves
                // to 5, then the clone of 3 lands at 5, so the clones keep the order of the
                // originals.
                Phases.Insert(position, clone);

                clone.Position = position;

                // Align the remaining phases to account for the cloned element.
                int count = position + 1;
                // Every phase after the inserted clone is shifted one place right, which keeps
                // Position in step with list index for the next insert.
                while (count < Phases.Count)
                {
                    Phases[count].Position++;
                    count++;
                }

                position++;

                listbox_Phases.SelectedItems.Add(clone);
                clones.Add(clone);
            }

            DialogEdited = true;

            foreach (SingleControllerPhase clone in clones)
            {
                // Register the cloned DB objects as added phases.
                foreach (Phase sitePhase in clone.SitePhases.Values)
                {
                    Sequence sequence = sitePhase.Sequence;
                    // A new site phase is recorded only for sequences that already have an entry
                    // in _addedPhaseLists; the others are skipped.
                    if (_addedPhaseLists.ContainsKey(sequence))
                    {
                        _addedPhaseLists[sequence].Add(sitePhase);
                    }
                }
            }

            ResetCCGPhasePositions();
            RefreshCCGPhases();
            SelectedSequence.NotifyPhaseNamesStringChanged();
        }


        private void ClonePhaseRightCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (SelectedSequence != null)
            {
                // The command is enabled only when a sequence is selected, at least one phase is
                // selected, and the total after cloning stays at or below 20. For example, 18
                // phases with 2 selected is allowed, but 3 selected is not. With no sequence
                // selected, CanExecute keeps its default of false.
                e.CanExecute = listbox_Phases.SelectedItems.Count > 0 && Phases.Count + listbox_Phases.SelectedItems.Count <= 20;
            }
        }


        private void DeletePhaseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            int positionBeforeDelete = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().Min(p => p.Position);
            int maxPositionBeforeDelete = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().Max(p => p.Position);

            List<SingleControllerPhase> selectedItems = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().ToList();
            List<SingleControllerPhase> originalList = listbox_Phases.Items.Cast<SingleControllerPhase>().ToList();

            foreach (SingleControllerPhase phase in selectedItems)
            {
                if (originalList.Contains(phase))
                {
                    originalList.Remove(phase);
                }
            }

            // If every phase left after the delete would be variable, an error is shown and the
            // selected reference phase is taken out of the deletion, so a non-variable phase
            // remains.
            if (originalList.All(p => p.Is_variable))
            {
                showErrorMessage("Phase " + selectedItems.FirstOrDefault(s => s.IsReferencePhase).Name + " cannot be deleted. All other phases are specified as Variable Phases.");
                selectedItems.Remove(selectedItems.FirstOrDefault(s => s.IsReferencePhase));
            }

            // Nothing is left to delete when the spared reference phase was the only selected
            // phase.
            if (!selectedItems.Any())
            {
                return;
            }

            bool anySelectedPhasesAreReferencePhase = false;

            if (selectedItems.Any(p => p.IsReferencePhase))
            {
                anySelectedPhasesAreReferencePhase = true;
            }

            // Before deleting, we must unselect the items, so that the coordinator graphic refreshes.
            listbox_Phases.SelectedItems.Clear();

            // The next selection is the phase just before the deleted range. When the range starts
            // at position 0, the first phase that is not deleted is chosen instead. These positions are
            // read before any removal, so they index into the list as it was before the delete.
            if (positionBeforeDelete == 0)
            {
                listbox_Phases.SelectedItems.Add(Phases.First(p => !selectedItems.Contains(p)));
            }
            else
            {
                listbox_Phases.SelectedItems.Add(Phases[positionBeforeDelete - 1]);
            }

            SelectedPhase = listbox_Phases.SelectedItems[0] as SingleControllerPhase;

            foreach (SingleControllerPhase phase in selectedItems)
            {
                // Delete the cloned DB objects.
                foreach (Phase sitePhase in phase.SitePhases.Values)
                {
                    Sequence sequence = sitePhase.Sequence;
                    // Each site phase is removed from its sequence temporarily. The bookkeeping
                    // below decides whether this cancels an earlier addition or is recorded as a
                    // removal.
                    sequence.DeletePhaseTemporary(sitePhase);

                    if (!_addedPhaseLists.ContainsKey(sequence))
                    {
                        continue;
                    }

                    // A site phase that was recorded as added, for example by a clone, is dropped
                    // from the added list instead of being recorded as removed.
                    if (_addedPhaseLists[sequence].Contains(sitePhase))
                    {
                        _addedPhaseLists[sequence].Remove(sitePhase);
                    }
                    else if (_removedPhaseLists.ContainsKey(sequence))
                    {
                        // If the addedPhase does not contain this phase (i.e. has not been added for edits, add it to the removed phase list).
                        _removedPhaseLists[sequence].Add(sitePhase);
                    }
                }

                // SitePhases is cleared before the phase leaves Phases, so the removed phase keeps
                // no site phases.
                phase.SitePhases.Clear();
                Phases.Remove(phase);
            }

            ResetCCGPhasePositions();
            RefreshCCGPhases();

            // When the reference phase was deleted, the first non-variable phase by position takes
            // over the role. The variable check above ensures that such a phase remains.
            if (anySelectedPhasesAreReferencePhase && Phases.Any())
            {
                Phases.OrderBy(p => p.Position).FirstOrDefault(m => !m.Is_variable).IsReferencePhase = true;
            }

            DialogEdited = true;
            SelectedSequence.NotifyPhaseNamesStringChanged();
        }


        private void DeletePhaseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (SelectedSequence != null)
            {
                // At least one phase must stay unselected, so the whole list can never be deleted.
                // For example, 5 items with 5 selected disables the command.
                e.CanExecute = listbox_Phases.Items.Count > listbox_Phases.SelectedItems.Count;
            }
        }


        private void MovePhaseRightExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (SelectedPhase == null)
            {
                return;
            }

            int minPosition = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().Min(p => p.Position);
            int maxPosition = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().Max(p => p.Position);

            // The phase just after the selected range (max + 1) is passed to MoveCCGPhaseTo with
            // the range's first position. For example, with 2 and 3 selected, the phase at 4 is
            // moved to position 2.
            SingleControllerPhase phase = Phases.FirstOrDefault(p => p.Position == maxPosition + 1);

            MoveCCGPhaseTo(phase, minPosition);

            DialogEdited = true;

            listbox_Sequence.Items.Refresh();

            // The last item in the selection becomes SelectedPhase after the move.
            SelectedPhase = (SingleControllerPhase)listbox_Phases.SelectedItems[listbox_Phases.SelectedItems.Count - 1];
        }
    }
}
