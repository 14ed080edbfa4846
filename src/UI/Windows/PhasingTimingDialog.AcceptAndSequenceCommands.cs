/*
 * Commits the dialog's sequence and phase edits and handles the sequence commands. The new, clone
 * and delete commands change the Site at once and record each change in the added or removed
 * sequence lists. DoAcceptChanges reads those lists and the per-sequence removed-phase lists to
 * carry out the deletions. After the base accept, if the dialog result is not true, every tracking
 * collection is rebuilt from the site's current sequences as a new baseline. The CanExecute
 * handlers allow at most 20 sequences and never fewer than one.
 */
using Serilog;
using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Graphics;
using UserSettingsManager = AlroVex.SI.UI.Classes.UserSettingsManager;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for PhasingTimingDialog.xaml
    /// </summary>
    public partial class PhasingTimingDialog : MasterSiteBasedDialog
    {

        #region OLD METODS

        #region OK/CANCEL BUTTONS HANDLERS

        protected override void DoAcceptChanges()
        {
            if (_removedSequenceList.Any())
            {
                foreach (var sequence in _removedSequenceList)
                {
                    // Puts each removed phase back into its deleted sequence before
                    // DeleteSequences runs; the indexer throws if a removed sequence has no entry
                    // in _removedPhaseLists.
                    foreach (Phase phase in _removedPhaseLists[sequence])
                    {
                        sequence.AddPhase(phase);
                    }
                }
                Site.DeleteSequences(_removedSequenceList);
            }

            foreach (var pair in _removedPhaseLists)
            {
                // Removed sequences were handled as a whole above, so their phase lists are
                // skipped here rather than deleted a second time.
                if (_removedSequenceList.Contains(pair.Key)) continue;

                if (pair.Value.Any())
                {
                    pair.Key.DeletePhases(pair.Value);
                }
            }

            base.DoAcceptChanges();

            // A false or unset DialogResult means the dialog stays in use, so the tracking state
            // is reset to match the site as it now stands.
            if (Site != null && !DialogResult.GetValueOrDefault())
            {
                _addedSequenceList.Clear();
                _removedSequenceList.Clear();
                _initialSequenceList.Clear();

                // The inner lists are emptied before their dictionary, so any other holder of
                // those list references sees them empty too.
                foreach (var phases in _initialPhaseLists.Values)
                {
                    phases.Clear();
                }
                _initialPhaseLists.Clear();

                foreach (var phases in _addedPhaseLists.Values)
                {
                    phases.Clear();
                }
                _addedPhaseLists.Clear();

                foreach (var phases in _removedPhaseLists.Values)
                {
                    phases.Clear();
                }
                _removedPhaseLists.Clear();

                // Each current site sequence gets empty added and removed phase lists plus a
                // snapshot of its phases, giving the next accept a fresh baseline to compare
                // against.
                foreach (var sequence in Site.SiteSequences)
                {
                    _addedPhaseLists.Add(sequence, new List<Phase>());
                    _removedPhaseLists.Add(sequence, new List<Phase>());
                    _initialSequenceList.Add(sequence);
                    _initialPhaseLists.Add(sequence, new List<Phase>());

                    foreach (Phase phase in sequence.Phases)
                    {
                        _initialPhaseLists[sequence].Add(phase);
                    }
                }
            }
        }

        #endregion

        #region COMMANDS HANDLERS

        private void showErrorMessage(string msg)
        {
            MessageBox.Show(msg, "Phase Data Error", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        // NEW SEQUENCE

        private void NewSequenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Sequence sequence = Site.AddNewSequence(true);
            DialogEdited = true;
            _addedSequenceList.Add(sequence);

            RefreshSeqSelection();
        }

        private void NewSequenceCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Caps the site at 20 sequences: with 20 present, 20 < 20 is false and the command is
            // disabled.
            e.CanExecute = Site != null && Site.SiteSequences.Count() < 20;
        }

        // CLONE SEQUENCE

        private void CloneSequenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var s = Site.SelectedSequenceForEditing;

            Sequence clonedSequence = Site.CloneSequence(s, UserSettingsManager.UserOptions.Naming_suffix_option,
                UserSettingsManager.UserOptions.New_item_placement_option);
            Site.SelectedSequenceForEditing = clonedSequence;

            // With multi-sequence selection off, every other selection is cleared so that only the
            // clone stays selected.
            if (Site.Is_multi_sequence_enabled == false)
            {
                // Deselect everything
                foreach (Sequence oneS in Site.SiteSequences.Where(s => s.Is_selected))
                {
                    oneS.Is_selected = false;
                }
                Site.SelectedSequenceForEditing.Is_selected = true;
            }

            DialogEdited = true;
            _addedSequenceList.Add(clonedSequence);

            RefreshSeqSelection();
        }


        private void CloneSequenceCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Site != null && Site.SiteSequences.Count() < 20;
        }


        // DELETE SEQUENCE

        private void DeleteSequenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The movement class is captured before the temporary delete and set back afterwards,
            // so the one in effect before the deletion stays in effect.
            Movement_class mc = Site.CurrentMC_forSequence;
            Sequence oldSequence = Site.SelectedSequenceForEditing;

            Site.DeleteSequenceTemporary(oldSequence);

            Site.CurrentMC_forSequence = mc;
            Site.SelectedSequenceForEditing = Site.SortedSequences.FirstOrDefault();

            DialogEdited = true;
            // A sequence created in this session is simply dropped from the added list; only
            // sequences that existed before go to the removed list for DoAcceptChanges to delete.
            if (_addedSequenceList.Contains(oldSequence))
            {
                _addedSequenceList.Remove(oldSequence);
            }
            else
            {
                _removedSequenceList.Add(oldSequence);
            }

            RefreshSeqSelection();
        }


        private void DeleteSequenceCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Keeps at least one sequence: with a single sequence, 1 > 1 is false.
            e.CanExecute = Site != null && Site.SiteSequences.Count() > 1;
        }

        // MOVE SEQUENCE DOWN

        private void MoveSequenceDownExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Site.MoveSequenceDown(listbox_Sequence.SelectedItem as Sequence);
            DialogEdited = true;
        }

        private void MoveSequenceDownCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (Site != null)
            {
                var s = (listbox_Sequence.SelectedItem as Sequence);
                // With nothing selected, the method returns early and CanExecute stays at its
                // default of false.
                if (s is null)
                {
                    return;
                }
                // Positions are treated as zero-based here: with 5 sequences the last position is
                // 4, and 4 < 4 disables moving it down.
                e.CanExecute = s.Position < Site.SiteSequences.Count() - 1;
            }
        }

        // MOVE SEQUENCE UP

        private void MoveSequenceUpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Site.MoveSequenceUp(listbox_Sequence.SelectedItem as Sequence);
            DialogEdited = true;
        }

        private void MoveSequenceUpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (Site != null)
            {
                var s = (listbox_Sequence.SelectedItem as Sequence);
                if (s is null)
                {
                    return;
                }
                // The sequence at position 0 is already first, so the command is disabled for it.
                e.CanExecute = s.Position > 0;
            }
        }

        private void ResetDefaultMeasureExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Model_site defaultV = Site.Model.ModelSite;

            // Slots 0 to 4 are overwritten with the five measures stored on the model's site.
            ObservablePerfMeasures[0] = defaultV.Variable_seq_perf_measure_1;
            ObservablePerfMeasures[1] = defaultV.Variable_seq_perf_measure_2;
            ObservablePerfMeasures[2] = defaultV.Variable_seq_perf_measure_3;
            ObservablePerfMeasures[3] = defaultV.Variable_seq_perf_measure_4;
            ObservablePerfMeasures[4] = defaultV.Variable_seq_perf_measure_5;

            listbox_Measure.SelectedIndex = 0;
            DialogEdited = true;
        }

        #endregion

        #endregion

    }
}
