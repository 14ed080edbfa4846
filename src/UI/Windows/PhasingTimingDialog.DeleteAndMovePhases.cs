/*
 * Runs the clone, delete and move-left/right commands on the phases selected in the phase list of
 * the sequence being edited. Each command is a CanExecute/Executed pair that reads the list box
 * selection and changes Site.SelectedSequenceForEditing. Clones and deletions are logged in
 * _addedPhaseLists and _removedPhaseLists, but only for sequences that already have an entry
 * there. Every Executed handler sets DialogEdited.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class PhasingTimingDialog : MasterSiteBasedDialog
    {
        #region " Clone Phase "

        private void ClonePhaseRightExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The first clone goes one past the highest selected position, and the post-increment
            // below gives each later clone the next slot; for example, selected phases at 2 and 5
            // are cloned to 6 and 7, in position order.
            var insertPosition = listbox_Phases.SelectedItems.Cast<Phase>().OrderBy(p => p.Position).ToList()[listbox_Phases.SelectedItems.Cast<Phase>().OrderBy(p => p.Position).ToList().Count - 1].Position + 1;

            var phases = (from Phase p in listbox_Phases.SelectedItems orderby p.Position select p).ToList();

            var clonedPhases = new List<Phase>();
            foreach (var p in phases)
                clonedPhases.Add(Site.SelectedSequenceForEditing.ClonePhaseTo(insertPosition++, p));

            // The selection is replaced by the clones, so the new copies end up selected.
            listbox_Phases.SelectedItems.Clear();

            foreach (var phase in clonedPhases)
            {
                // No added-phase list is created here; a clone is logged only when its sequence
                // already has one.
                if (_addedPhaseLists.Keys.Contains(Site.SelectedSequenceForEditing))
                    _addedPhaseLists[Site.SelectedSequenceForEditing].Add(phase);

                listbox_Phases.SelectedItems.Add(phase);
            }

            DialogEdited = true;
        }

        private void ClonePhaseRightCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Without a selection or a Site, CanExecute keeps its default of false.
            if (listbox_Phases.SelectedItems.Count <= 0 || Site == null) return;

            // The sequence may hold at most 20 phases after cloning; with 18 phases, 2 selected is
            // allowed but 3 is not.
            e.CanExecute = Site.SelectedSequenceForEditing.Phases.Count + listbox_Phases.SelectedItems.Count <= 20;
        }

        #endregion " Clone Phase "

        #region " Delete Phase "

        private void DeletePhaseExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            var sequence = Site.SelectedSequenceForEditing;
            var deletedPhases = new List<Phase>();
            var unDeletedPhases = new List<Phase>();

            foreach (Phase phase in listbox_Phases.SelectedItems)
                deletedPhases.Add(phase);

            foreach (Phase phase in listbox_Phases.Items)
            {
                if (!deletedPhases.Contains(phase))
                    unDeletedPhases.Add(phase);
            }

            // When every phase that would remain is variable, the selected reference phase is
            // taken out of the deletion and an error is shown, so a reference phase survives.
            if (unDeletedPhases.All(p => p.Is_variable == true))
            {
                showErrorMessage("Phase " + deletedPhases.FirstOrDefault(s => s.IsReferencePhase == true).Name + " cannot be deleted. All other phases are specified as Variable Phases.");
                deletedPhases.Remove(deletedPhases.FirstOrDefault(s => s.IsReferencePhase == true));
            }

            if (!deletedPhases.Any()) return;

            foreach (var phase in deletedPhases)
            {
                sequence.DeletePhaseTemporary(phase);
                DialogEdited = true;

                // Without an added-phase list for the sequence, the deletion is not logged in
                // either dictionary.
                if (!_addedPhaseLists.Keys.Contains(sequence)) continue;

                // A phase that was added during this dialog is only dropped from the added list,
                // so it is not also logged as removed.
                if (_addedPhaseLists[sequence].Contains(phase))
                {
                    _addedPhaseLists[sequence].Remove(phase);
                    continue;
                }

                if (_removedPhaseLists.Keys.Contains(sequence))
                    _removedPhaseLists[sequence].Add(phase);
            }

            // After deletion, only the sequence's CurrentPhase is selected.
            listbox_Phases.SelectedItems.Clear();
            listbox_Phases.SelectedItems.Add(sequence.CurrentPhase);

            // If the reference phase was deleted, the first non-variable phase in sorted order
            // becomes the reference.
            if (deletedPhases.Any(p => p.IsReferencePhase == true) && sequence.SortedPhases.Any())
                sequence.SortedPhases.FirstOrDefault(m => m.Is_variable == false).IsReferencePhase = true;
        }

        private void DeletePhaseCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (listbox_Phases.SelectedItems.Count <= 0 || Site == null) return;

            // At least one phase must stay unselected; with 4 phases, selecting all 4 disables
            // delete.
            e.CanExecute = listbox_Phases.Items.Count > listbox_Phases.SelectedItems.Count;
        }

        #endregion " Delete Phase "

        #region " Move Phase "

        private void MovePhaseRightExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            var sequence = Site.SelectedSequenceForEditing;
            (int minPosition, int maxPosition)  = (listbox_Phases.SelectedItems.Cast<Phase>().Min(p => p.Position),
                listbox_Phases.SelectedItems.Cast<Phase>().Max(p => p.Position));
            // Instead of moving each selected phase, the single phase just right of the selection
            // is moved to the lowest selected position; with a selection at 2..3, the phase at 4
            // moves to 2.
            var phaseToMove = listbox_Phases.Items.Cast<Phase>().FirstOrDefault(p => p.Position == maxPosition + 1);

            sequence.MovePhaseTo(phaseToMove, minPosition);
            DialogEdited = true;

            // The sequence list is refreshed so it shows the changed phase order.
            listbox_Sequence.Items.Refresh();
            sequence.CurrentPhase = (Phase)listbox_Phases.SelectedItems[listbox_Phases.SelectedItems.Count - 1];
        }

        private void MovePhaseRightCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (Site != null)
            {
                if (listbox_Phases.SelectedItems.Count > 0)
                {
                    var sequence = Site.SelectedSequenceForEditing;
                    // Enabled only while a phase lies right of the selection; with 5 phases, a
                    // highest selected position of 3 allows the move but 4 does not.
                    e.CanExecute = listbox_Phases.SelectedItems.Cast<Phase>().Max(p => p.Position) < sequence.Phases.Count - 1;
                }
                else
                    e.CanExecute = false;
            }
        }

        private void MovePhaseLeftExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            var sequence = Site.SelectedSequenceForEditing;
            var minPosition = listbox_Phases.SelectedItems.Cast<Phase>().Min(p => p.Position);
            var maxPosition = listbox_Phases.SelectedItems.Cast<Phase>().Max(p => p.Position);
            // This mirrors move right: the phase just left of the selection goes to the highest
            // selected position, so with a selection at 3..4 the phase at 2 moves to 4.
            var phaseToMove = listbox_Phases.Items.Cast<Phase>().FirstOrDefault(p => p.Position == minPosition - 1);

            sequence.MovePhaseTo(phaseToMove, maxPosition);
            DialogEdited = true;

            listbox_Sequence.Items.Refresh();
            sequence.CurrentPhase = (Phase)listbox_Phases.SelectedItems[listbox_Phases.SelectedItems.Count - 1];
        }

        #endregion " Move Phase "
    }
}
