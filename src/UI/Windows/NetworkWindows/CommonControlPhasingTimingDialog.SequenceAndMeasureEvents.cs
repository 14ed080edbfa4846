/*
 * Event handlers for the control group phasing and timing dialog. They push the selected phase
 * into the per-site editors, write the performance-measure order back to the control group,
 * re-sort sequences by position, keep a single selected sequence when multi-sequence is off,
 * switch the network's current control group, record newly added phases and toggle the slide
 * panels. Several handlers set DialogEdited so the dialog knows it holds changes.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.CCG;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for CommonControlPhasingTimingDialog.xaml
    /// </summary>
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog
    {
        /// <summary>
        /// Gives each basic and advanced per-site editor the selected phase's entry for its Site;
        /// editors whose site has no entry in SitePhases keep their previous phase.
        /// </summary>
        private void SelectedPhaseChanged_Editor()
        {
            if (SelectedPhase == null)
                return;

            foreach (var phaseEditor in siteGrid.Children.OfType<PhaseEditor>())
            {
                if (SelectedPhase.SitePhases.ContainsKey(phaseEditor.Site))
                    phaseEditor.CurrentPhase = SelectedPhase.SitePhases[phaseEditor.Site];
            }

            foreach (var phaseEditor in siteAdvancedGrid.Children.OfType<PhaseAdvancedEditor>())
            {
                if (SelectedPhase.SitePhases.ContainsKey(phaseEditor.Site))
                    phaseEditor.CurrentPhase = SelectedPhase.SitePhases[phaseEditor.Site];
            }
        }

        private void ObservablePerfMeasures_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only reorders and replacements are written back; Add, Remove and Reset leave the
                // control group's properties unchanged.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    //update the performance measure variables in sequences
                    var properties = SelectedControlGroup.GetType().GetProperties();
                    // The loop is 1-based, so the item at index i-1 goes to the property ending in
                    // i; for example, the third measure is stored in Variable_seq_perf_measure_3.
                    // A missing property throws, and any properties already written before that
                    // stay set.
                    for (int i =1; i <= ObservablePerfMeasures.Count() ; i++ )
                    {
                        var p = properties.FirstOrDefault(p => p.Name == "Variable_seq_perf_measure_" + i);
                        if (p != null)
                        {
                            p.SetValue(SelectedControlGroup, ObservablePerfMeasures.ElementAt(i-1));
                        }
                        else
                        {
                            throw new Exception(string.Format("Unable to save performance measure priority. Property: {0}, not found", "Variable_seq_perf_measure_" + i));
                        }
                    }

                    break;
            }
        }


        private void Sequences_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The sorted view is rebuilt on every collection change, so it only reflects Position
            // values as they were at that moment.
            SortedSequences = Sequences.OrderBy(s => s.Position);
        }

        private void MovePerfMeasure(int selectedIndex, bool up=true)
        {
            int lowerIndex = selectedIndex +1;
            int upperIndex = selectedIndex -1;
            // Up moves the item to selectedIndex-1 and down to selectedIndex+1; for example, index
            // 2 moved up lands at 1. The caller must keep the target within the collection.
            ObservablePerfMeasures.Move(selectedIndex, up?upperIndex:lowerIndex);

        }
        private void comboSequenceChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marking the event handled stops the selection change from bubbling up to enclosing
            // selectors.
            e.Handled = true;

            if (SelectedControlGroup != null)
            {
                SelectedControlGroup.NotifyNetworkCCGSelectedSequenceVariablePhaseChanged();
            }
        }

        private void checkboxUseMultiSeq_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SelectedControlGroup != null && !SelectedControlGroup.Is_multi_sequence_enabled)
            {
                // Every selected sequence is cleared before SelectedSequence is reselected, so
                // exactly one remains selected. Reversing the order would leave none.
                foreach (var s in Sequences.Where(s => s.Is_selected))
                {
                    s.Is_selected = false;
                }
                SelectedSequence.Is_selected = true;
            }
        }

        private void radioButtonCurrentCCG_Checked(object sender, RoutedEventArgs e)
        {
            var ccg = (sender as RadioButton).DataContext as NetworkCCG;
            if (Network.CurrentNetworkCCG != ccg)
            {
                // A sender with no control group as its DataContext leaves the current one
                // unchanged, but the dialog is still marked edited.
                if (ccg != null)
                    Network.CurrentNetworkCCG = ccg;
            }

            DialogEdited = true;
        }


        #region Drag and drop of phases

        private void listbox_Phases_PreviewDrop(object sender, DragEventArgs e)
        {
            // Forces command CanExecute states to be re-evaluated after a drop.
            CommandManager.InvalidateRequerySuggested();
            base.OnPreviewDrop(e);
        }

        public void markPhaseAsNewlyAdded(Phase phase)
        {
            // Only sequences with a tracked list record the phase, but the dialog is marked edited
            // either way.
            if (_addedPhaseLists.Keys.Contains(phase.Sequence))
            {
                _addedPhaseLists[phase.Sequence].Add(phase);
            }

            DialogEdited = true;
        }

        #endregion


        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            // If a slide panel is showing, all three are closed. Otherwise the phase-sequence
            // panel opens and its view is scaled to fit.
            if (IsSlidePanelVisible)
            {
                ccgmovementIDsSlidePanel.IsSelected = false;
                ccgLayoutSlidePanel.IsSelected = false;
                ccgphaseSequenceSlidePanel.IsSelected = false;
            }
            else
            {
                ccgphaseSequenceSlidePanel.IsSelected = true;
                ccgphaseSequenceSlidePanel.zoomAndPanControl.ScaleToFit();
            }
        }
    }
}
