/*
 * Keeps a snapshot of the site's sequences and phases so that edits in the dialog can be undone.
 * Each time the site is assigned, the old snapshot is emptied and the new site's sequences and
 * phase lists are copied. When changes are rejected, that snapshot is put back. Both methods share
 * the initial, added and removed collections, so a reject only restores what was captured at the
 * last site assignment.
 */
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class PhasingTimingDialog : MasterSiteBasedDialog
    {
        #region Site property updating

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Emptying these on every site change stops entries from a previous site from mixing
            // with those of the new one.
            _addedSequenceList.Clear();
            _initialSequenceList.Clear();
            _removedSequenceList.Clear();

            foreach (var plist in _initialPhaseLists.Values)
                plist.Clear();

            _initialPhaseLists.Clear();

            foreach (var plist in _addedPhaseLists.Values)
                plist.Clear();

            _addedPhaseLists.Clear();

            foreach (var plist in _removedPhaseLists.Values)
                plist.Clear();

            _removedPhaseLists.Clear();

            if (Site == null)
            {
                // Handlers are detached only when a site was actually replaced by null. Exceptions
                // from RemoveEventHandlers are discarded so the teardown can go on.
                if (args.OldValue == null)
                    return;

                if (AggregatePhase != null)
                {
                    try
                    {
                        AggregatePhase.RemoveEventHandlers();
                    }
                    catch
                    {
                    }
                }

                if (ObservablePerfMeasures == null)
                    return;

                ObservablePerfMeasures.CollectionChanged -= ObservablePerfMeasures_CollectionChanged;

                return;
            }

            Site.CurrentMC_forSequence = Movement_class.All;

            // In single-sequence mode, if the sequence being edited is not selected but some other
            // sequence is, editing moves to the first selected one in sorted order.
            if (Site.Is_multi_sequence_enabled is false
                && Site.SelectedSequenceForEditing is not null
                && Site.SelectedSequenceForEditing.Is_selected is false
                && Site.SortedSequences.Any(s => s.Is_selected))
            {
                Site.SelectedSequenceForEditing = Site.SortedSequences.FirstOrDefault(s => s.Is_selected);
            }

            foreach (var seq in Site.SiteSequences)
            {
                // Each sequence starts at its phase at position 0, or at null if it has none.
                seq.CurrentPhase = seq.Phases.FirstOrDefault(p => p.Position == 0);

                // Dictionary.Add throws on a duplicate key, so each sequence must appear only once
                // in SiteSequences.
                _addedPhaseLists.Add(seq, []);
                _removedPhaseLists.Add(seq, []);
            }

            foreach (var seq in Site.Sequences)
            {
                _initialSequenceList.Add(seq);

                _initialPhaseLists.Add(seq, []);

                // Phase references are copied into a new list, so later changes to seq.Phases
                // leave the snapshot list unchanged.
                foreach (var phase in seq.Phases)
                    _initialPhaseLists[seq].Add(phase);
            }

            if (Site.SelectedSequenceForEditing is not null)
            {
                // The reference phase is the first phase that is both non-variable and flagged as
                // the reference.
                PreviousReferencePhase = Site.SelectedSequenceForEditing.Phases.FirstOrDefault(p => !p.Is_variable && p.IsReferencePhase);
            }

            ObservablePerfMeasures.Add(Site.Variable_seq_perf_measure_1);
            ObservablePerfMeasures.Add(Site.Variable_seq_perf_measure_2);
            ObservablePerfMeasures.Add(Site.Variable_seq_perf_measure_3);
            ObservablePerfMeasures.Add(Site.Variable_seq_perf_measure_4);
            ObservablePerfMeasures.Add(Site.Variable_seq_perf_measure_5);
        }

        #endregion


        #region Reject changes

        protected override void DoRejectChanges()
        {
            if (ProjectContext is null)
                throw new InvalidOperationException();

            if (DialogEdited)
            {
                // Every current sequence is detached from the site, with the one being edited
                // detached last.
                foreach (var seq in Site.Sequences.Where(s => s != Site.SelectedSequenceForEditing))
                    seq.Site = null;

                if (Site.SelectedSequenceForEditing is not null)
                    Site.SelectedSequenceForEditing.Site = null;

                Site.Sequences.Clear();
                Site.Sequences.TrimExcess();

                // Each original sequence is added back. Its current phases are then detached and
                // replaced by the snapshot phases, in their original order.
                foreach (var seq in _initialSequenceList)
                {
                    Site.AddSequence(seq);

                    foreach (var phase in seq.Phases)
                        phase.Sequence = null;

                    seq.Phases.Clear();
                    seq.Phases.TrimExcess();

                    foreach (var phase in _initialPhaseLists[seq])
                        seq.AddPhase(phase);
                }
            }

            // A selection that is missing or no longer among the sorted sequences falls back to
            // the first sorted sequence, or to null if there are none.
            if (Site.SelectedSequenceForEditing is null
                || Site.SortedSequences.Contains(Site.SelectedSequenceForEditing) is false)
            {
                Site.SelectedSequenceForEditing = Site.SortedSequences.FirstOrDefault();
            }

            base.DoRejectChanges();
        }

        #endregion
    }
}
