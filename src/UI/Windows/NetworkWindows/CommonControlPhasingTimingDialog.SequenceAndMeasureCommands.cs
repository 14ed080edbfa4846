/*
 * Holds the dialog's WPF command handlers for editing the selected control group's sequences and
 * reordering its five performance measures. Adding or cloning a sequence puts it in Sequences and
 * records its site sequences in _addedSequenceList. Deleting one drops those entries again, or
 * files them in _removedSequenceLists under their key. The CanExecute handlers allow at most 20
 * sequences and keep at least one, and most Executed handlers set DialogEdited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog
    {
        private void NewSequenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // AddDefaultSequence returns keyed site sequences; the first one's name labels the new
            // row, and all of them are recorded as added.
            var sequences = SelectedControlGroup.AddDefaultSequence();
            Sequences.Add(new SingleControllerSequence(this, sequences.First().Value.Name, sequences));
            // Recording these as added lets a later delete in the same dialog session drop them
            // instead of listing them as removed.
            _addedSequenceList.AddRange(sequences.Values);
            DialogEdited = true;
            RefreshSeqSelection();
        }

        private void NewSequenceCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when fewer than 20 sequences exist, so the cap is reached at exactly
            // 20.
            e.CanExecute = (SelectedControlGroup != null) && (Sequences.Count < 20);
        }

        private void CloneSequenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var clone = SelectedSequence.Clone(UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option);
            Sequences.Add(clone);
            _addedSequenceList.AddRange(clone.SiteSequences.Values);
            DialogEdited = true;
            RefreshSeqSelection();
        }

        private void CloneSequenceCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (SelectedControlGroup != null) && (Sequences.Count < 20);
        }

        private void DeleteSequenceExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the first site entry is used, to reach the network CCG that deletes every site
            // sequence at the selected position and returns them as key/value pairs.
            var extraSequences = SelectedSequence.SiteSequences.First();
            foreach ( var removedSite in extraSequences.Value.NetworkCCG.DeleteSequence(SelectedSequence.Position))
            {
                // A sequence created in this session only needs to be forgotten, not recorded as
                // removed.
                if (_addedSequenceList.Contains(removedSite.Value))
                {
                    _addedSequenceList.Remove(removedSite.Value);
                    continue;
                }
                // Removals whose key has no list in _removedSequenceLists are skipped and not
                // recorded.
                if (!_removedSequenceLists.ContainsKey(removedSite.Key))
                {
                    continue;
                }
                _removedSequenceLists[removedSite.Key].Add(removedSite.Value);
            }

            SelectedSequence.SiteSequences.Clear();
            Sequences.Remove(SelectedSequence);
            // Selection falls back to the lowest position, and DeleteSequenceCanExecute's count
            // above one ensures a sequence remains.
            SelectedSequence = SortedSequences.FirstOrDefault();
            DialogEdited = true;
            RefreshSeqSelection();
        }

        private void DeleteSequenceCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedControlGroup != null && Sequences.Count > 1;
        }

        private void MoveSequenceDownExecuted(object sender, ExecutedRoutedEventArgs e) { if (SelectedSequence != null) MoveCCGSequence(SelectedSequence, true); }

        private void MoveSequenceDownCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The last valid position is Count - 1, matching the 0-based numbering from
            // ResetCCGSequencePositions.
            e.CanExecute = SelectedControlGroup != null && SelectedSequence != null && SelectedSequence.Position < Sequences.Count - 1;
        }

        private void MoveSequenceUpExecuted(object sender, ExecutedRoutedEventArgs e) { if (SelectedSequence != null) MoveCCGSequence(SelectedSequence, false); }

        private void MoveSequenceUpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedControlGroup != null && SelectedSequence != null && SelectedSequence.Position > 0;
        }

        /// <summary>
        /// Move Sequence up or down.  
        /// The sequence swaps positions with its neighbour and the collection is re-sorted.
        /// </summary>
        private void MoveCCGSequence(SingleControllerSequence sequence, bool toNext)
        {
            int position = sequence.Position;
            if (position >= 0)
            {
                // Example: a sequence at position 2 moving down gives i = 3, so it trades
                // positions with the fourth sequence in sorted order.
                int i = toNext ? position + 1 : position - 1;
                if (i >= 0 && i < Sequences.Count)
                {
                    // ElementAt indexes by sorted order, so index i is the neighbour only while
                    // positions run 0..Count-1 without gaps.
                    int neighbourPosition = SortedSequences.ElementAt(i).Position;
                    SortedSequences.ElementAt(i).Position = sequence.Position;
                    sequence.Position = neighbourPosition;
                    // This rebuilds only the sorted view, and Sequences keeps its old order until
                    // RefreshCCGSequences runs.
                    SortedSequences = Sequences.OrderBy(s => s.Position);
                }
            }

            // The dialog is marked edited even when no swap happened.
            DialogEdited = true;
        }

        private void ResetCCGSequencePositions()
        {
            var sortedSequences = Sequences.OrderBy(s => s.Position).ToList();

            int position = 0;
            // Renumbers in the current order, so positions 0, 2, 5 become 0, 1, 2.
            foreach (var seq in sortedSequences) { seq.Position = position++; }
        }

        private void RefreshCCGSequences()
        {
            // ToList takes a copy first, because the Clear that follows would otherwise empty the
            // source of the ordering query.
            var sortedSequences = Sequences.OrderBy(s => s.Position).ToList();

            Sequences.Clear();
            sortedSequences.ForEach(s => Sequences.Add(s));
        }

        private void ResetDefaultMeasureExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The model's first network CCG supplies the default measure order.
            var defaultCCG = SelectedControlGroup.Network.Model.Model_NetworkCCGs.FirstOrDefault();
            ObservablePerfMeasures[0] = defaultCCG.Variable_seq_perf_measure_1;
            ObservablePerfMeasures[1] = defaultCCG.Variable_seq_perf_measure_2;
            ObservablePerfMeasures[2] = defaultCCG.Variable_seq_perf_measure_3;
            ObservablePerfMeasures[3] = defaultCCG.Variable_seq_perf_measure_4;
            ObservablePerfMeasures[4] = defaultCCG.Variable_seq_perf_measure_5;
            // Selecting the first measure keeps the move commands working on a valid index.
            listbox_Measure.SelectedIndex = 0;
            DialogEdited = true;
        }

        private void ResetDefaultMeasureCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ObservablePerfMeasures == null || SelectedControlGroup == null)
            {
                e.CanExecute = false;
                return;
            }
            var defaultCCG = SelectedControlGroup.Network.Model.Model_NetworkCCGs.FirstOrDefault();
            // Enabled only when at least one of the five slots differs from the default CCG's
            // matching measure.
            e.CanExecute = !(ObservablePerfMeasures[0] == defaultCCG.Variable_seq_perf_measure_1
                && ObservablePerfMeasures[1] == defaultCCG.Variable_seq_perf_measure_2
                && ObservablePerfMeasures[2] == defaultCCG.Variable_seq_perf_measure_3
                && ObservablePerfMeasures[3] == defaultCCG.Variable_seq_perf_measure_4
                && ObservablePerfMeasures[4] == defaultCCG.Variable_seq_perf_measure_5);
        }

        // Change the order of the performance measures dependent on the direction
        private void MoveMeasureDownExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Down passes false and up passes true as MovePerfMeasure's direction flag.
            MovePerfMeasure(listbox_Measure.SelectedIndex, false);
            DialogEdited = true;
        }

        private void MoveMeasureDownCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only with a selection that is not already the last measure.
            e.CanExecute = listbox_Measure != null && listbox_Measure.SelectedIndex >= 0 && listbox_Measure.SelectedIndex < ObservablePerfMeasures.Count() - 1;
        }

        private void MoveMeasureUpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            MovePerfMeasure(listbox_Measure.SelectedIndex, true);
            DialogEdited = true;
        }
    }
}
