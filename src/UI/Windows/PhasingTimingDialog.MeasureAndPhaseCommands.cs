/*
 * Handles the phasing/timing dialog's commands for its performance-measure list and its phase
 * list. For each command, WPF calls a CanExecute handler to decide whether it is enabled and an
 * Executed handler to run it. The phase handlers change Site.SelectedSequenceForEditing through
 * Sequence methods, set DialogEdited, and add each new phase to _addedPhaseLists when that
 * sequence already has an entry there. The CanExecute checks keep a sequence at 20 phases or
 * fewer. Measure moves pass the measure list box's selected index to MovePerfMeasure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;


namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for PhasingTimingDialog.
    /// </summary>
    public partial class PhasingTimingDialog : MasterSiteBasedDialog
    {
        #region Commands from Phase Editor

        // WPF commands can be handled or passed on (bubbled) to the parent container in the app's visual tree.
        #region Method: ResetDefaultMeasureCanExecute (from PhasingTimingDialog.xaml.cs)

        private void ResetDefaultMeasureCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Returning early leaves e.CanExecute at its default of false, so the command stays
            // disabled until the site and the measure list exist.
            if (Site is null) return;
            var model = Site.Model.ModelSite;
            if (ObservablePerfMeasures is null) return;
            // Compares the first five entries, in order, with the model site's five default
            // measures, so reordering the defaults alone is enough to enable the reset.
            if (ObservablePerfMeasures[0] != model.Variable_seq_perf_measure_1
                || ObservablePerfMeasures[1] != model.Variable_seq_perf_measure_2
                || ObservablePerfMeasures[2] != model.Variable_seq_perf_measure_3
                || ObservablePerfMeasures[3] != model.Variable_seq_perf_measure_4
                || ObservablePerfMeasures[4] != model.Variable_seq_perf_measure_5)
            {
                e.CanExecute = true;
                return;
            }
            e.CanExecute = false;
        }

        #endregion
        #region Commands: MoveMeasureDown

        private void MoveMeasureDownExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            int index = listbox_Measure.SelectedIndex;
            // The bool picks the direction: false here, true in MoveMeasureUpExecuted.
            MovePerfMeasure(index, false);
            DialogEdited = true;
        }

        private void MoveMeasureDownCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (listbox_Measure is null) return;
            int index = listbox_Measure.SelectedIndex;
            // The last entry cannot move down, and -1 (no selection) also fails this test.
            e.CanExecute = index >= 0 && index < ObservablePerfMeasures.Count() - 1;
        }

        #endregion
        #region Commands: MoveMeasureUp

        private void MoveMeasureUpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            int index = listbox_Measure.SelectedIndex;
            MovePerfMeasure(index, true);
            DialogEdited = true;
        }

        private void MoveMeasureUpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (listbox_Measure is null) return;
            int index = listbox_Measure.SelectedIndex;
            // Index 0 cannot move up, and -1 (no selection) also fails this test.
            e.CanExecute = index > 0;
        }

        #endregion
        #region Command: NewPhase (from PhasingTimingDialog.xaml.cs)

        private void NewPhaseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Sequence mySeq = Site.SelectedSequenceForEditing;
            // AddEmptyPhase takes no position, unlike AddEmptyPhaseTo in the left and right
            // variants.
            Phase myPhase = mySeq.AddEmptyPhase(Site.Model.ModelPhase);
            // Focusing the name box and selecting its text lets the user type a name for the new
            // phase straight away.
            txtBoxPhaseName.Focus();
            txtBoxPhaseName.SelectAll();
            DialogEdited = true;
            // Only sequences already keyed in _addedPhaseLists record their added phases; for
            // other sequences the new phase is not tracked here.
            if (_addedPhaseLists.Keys.Contains(mySeq)) _addedPhaseLists[mySeq].Add(myPhase);
        }

        private void NewPhaseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires a phase selection and fewer than 20 phases, so one added phase keeps the
            // sequence at 20 or fewer.
            if (Site is null || listbox_Phases.SelectedItems.Count <= 0 || Site.SelectedSequenceForEditing.Phases.Count >= 20) 
                e.CanExecute = false;
            else e.CanExecute = true;
        }

        #endregion
        #region Command: NewPhaseLeft (from PhasingTimingDialog.xaml.cs)

        private void NewPhaseLeftExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Sequence mySeq = Site.SelectedSequenceForEditing;
            // Inserts at the smallest Position among the selected phases. For example, with
            // positions 3 and 5 selected, the empty phase goes to position 3, left of the leftmost
            // selected phase.
            Phase p = mySeq.AddEmptyPhaseTo(listbox_Phases.SelectedItems.Cast<Phase>().Min(p => p.Position), Site.Model.ModelPhase);
            listbox_Phases.SelectedItems.Clear();
            // The selection is replaced with just the sequence's CurrentPhase.
            listbox_Phases.SelectedItems.Add(mySeq.CurrentPhase);
            txtBoxPhaseName.Focus();
            txtBoxPhaseName.SelectAll();
            DialogEdited = true;
            if (_addedPhaseLists.Keys.Contains(mySeq)) _addedPhaseLists[mySeq].Add(p);
        }

        private void NewPhaseLeftCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (Site is null || listbox_Phases.SelectedItems.Count <= 0 || Site.SelectedSequenceForEditing.Phases.Count >= 20)
                e.CanExecute = false;
            else e.CanExecute = true;
        }

        #endregion
        #region Command: NewPhaseRight (from PhasingTimingDialog.xaml.cs)

        private void NewPhaseRightExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Sequence mySeq = Site.SelectedSequenceForEditing;
            // Inserts one past the largest selected Position. For example, with positions 3 and 5
            // selected, the empty phase goes to position 6, right of the rightmost selected phase.
            Phase p = mySeq.AddEmptyPhaseTo(listbox_Phases.SelectedItems.Cast<Phase>().Max(p => p.Position) + 1, Site.Model.ModelPhase);
            listbox_Phases.SelectedItems.Clear();
            listbox_Phases.SelectedItems.Add(mySeq.CurrentPhase);
            txtBoxPhaseName.Focus();
            txtBoxPhaseName.SelectAll();
            DialogEdited = true;
            if (_addedPhaseLists.Keys.Contains(mySeq)) _addedPhaseLists[mySeq].Add(p);
        }

        private void NewPhaseRightCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (Site is null || listbox_Phases.SelectedItems.Count <= 0 || Site.SelectedSequenceForEditing.Phases.Count >= 20)
                e.CanExecute = false;
            else e.CanExecute = true;
        }

        #endregion
        #region Command: ClonePhase (from PhasingTimingDialog.xaml.cs)

        private void ClonePhaseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Sequence mySeq = Site.SelectedSequenceForEditing;
            // Clones the sequence's CurrentPhase rather than the list box selection; the selection
            // only enables the command.
            Phase p = mySeq.ClonePhase(mySeq.CurrentPhase);
            DialogEdited = true;
            if (_addedPhaseLists.Keys.Contains(mySeq)) _addedPhaseLists[mySeq].Add(p);
        }

        private void ClonePhaseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs at least one selected phase and fewer than 20 phases, matching the
            // single-phase add commands.
            if (Site is null || listbox_Phases.SelectedItems.Count <= 0 || Site.SelectedSequenceForEditing.Phases.Count >= 20)
                e.CanExecute = false;
            else e.CanExecute = true;
        }

        #endregion
        #region Command: ClonePhaseLeft (from PhasingTimingDialog.xaml.cs)

        private void ClonePhaseLeftExecuted(object sender, ExecutedRoutedEventArgs e)
        {

            Sequence mySeq = Site.SelectedSequenceForEditing;

            // Find the position for the leftmost phase
            int newPos = (from Phase p in listbox_Phases.SelectedItems orderby p.Position select p).ToList()[0].Position;
            var newPhases = new List<Phase>();
            // Clones the selected phases in ascending position order, putting each clone at newPos
            // and then incrementing it. For example, with positions 2 and 4 selected, the clones
            // go to 2 and 3, in the same order, ahead of the originals.
            foreach (Phase p in from Phase p in listbox_Phases.SelectedItems orderby p.Position select p)
            {
                newPhases.Add(mySeq.ClonePhaseTo(newPos, p));
                newPos++;
            }

            // Now display them - this has to be done after cloning, not during, to get display correct
            listbox_Phases.SelectedItems.Clear();
            foreach (Phase p in newPhases)
            {
                listbox_Phases.SelectedItems.Add(p);                // this will trigger update
                // Each clone is tracked for this sequence only when the sequence already has an
                // entry in _addedPhaseLists.
                if (_addedPhaseLists.Keys.Contains(mySeq)) _addedPhaseLists[mySeq].Add(p);
            }
            DialogEdited = true;
        }

        private void ClonePhaseLeftCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (Site is null || listbox_Phases.SelectedItems.Count <= 0)                                    // if any selected
                e.CanExecute = false;
            else
            {
                // Checks room for every clone, not just one. For example, 18 phases plus 2
                // selected gives 20 and is allowed, while 3 selected gives 21 and is refused.
                e.CanExecute = Site.SelectedSequenceForEditing.Phases.Count + listbox_Phases.SelectedItems.Count <= 20;
            }
        }

        #endregion

        #endregion
    }
}
