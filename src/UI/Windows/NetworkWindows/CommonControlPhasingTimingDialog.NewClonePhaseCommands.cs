/*
 * Handles the dialog's routed commands for moving a measure up and for adding new or cloned
 * phases. Each CanExecute handler leaves the command disabled when its listbox or SelectedSequence
 * is null, and otherwise gates it on the selection and a cap of 20 phases. The Executed handlers
 * build one Phase per site of SelectedSequence and wrap them in a SingleControllerPhase. They
 * record each site phase in _addedPhaseLists when its sequence is a key there, set DialogEdited,
 * then call ResetCCGPhasePositions and RefreshCCGPhases, and finish with
 * NotifyPhaseNamesStringChanged on the selected sequence.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Dialog window for editing controller specifications.
    /// </summary>
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog
    {

        #region Methods related to MoveMeasureUp (but not the other measures)

        /// <summary>
        /// Enabled only when a measure below the first is selected, so SelectedIndex 0 or -1
        /// (nothing selected) both give false.
        /// </summary>
        private void MoveMeasureUpCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (listbox_Measure == null)
            {
                // Returning without setting CanExecute leaves it at its default of false, so the
                // command stays disabled.
                return;
            }

            var index = listbox_Measure.SelectedIndex;

            e.CanExecute = index > 0;
        }

        #endregion

        #region Methods related to NewPhase

        /// <summary>
        /// Appends an empty phase to the end of every site sequence of SelectedSequence, based on
        /// that site's model phase.
        /// </summary>
        private void NewPhaseExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Add a new phase (after the last)

            var sitePhases = new Dictionary<Site, Phase>();

            // Each site gets its own Phase, keyed by Site, so the SingleControllerPhase built
            // below spans all sites at once.
            foreach (Sequence sequence in SelectedSequence.SiteSequences.Values)
            {
                var modelPhase = sequence.Site.Model.ModelPhase;
                var newPhase = sequence.AddEmptyPhase(modelPhase);
                sitePhases[sequence.Site] = newPhase;

                // Sequences that are not keys in _addedPhaseLists are skipped here, though their
                // phase has already been added through AddEmptyPhase.
                if (_addedPhaseLists.ContainsKey(sequence))
                {
                    _addedPhaseLists[sequence].Add(newPhase); // Defer the actual addition until 'Commit' executed in case user cancels the operation
                }
            }

            var p = new SingleControllerPhase(this, sitePhases);
            DialogEdited = true;
            Phases.Add(p);

            // The new phase becomes the selected one before positions are reset and the CCG phases
            // refreshed.
            SelectedPhase = p;

            ResetCCGPhasePositions();

            RefreshCCGPhases();

            // The name editor gets focus with its text selected, so the user can type a name for
            // the new phase right away.
            phaseNameEditor.Focus();
            phaseNameEditor.SelectAll();
            SelectedSequence.NotifyPhaseNamesStringChanged();
        }

        private void NewPhaseCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (SelectedSequence == null)
            {
                return;
            }

            // Twenty is the cap on phases, and this command adds exactly one.
            e.CanExecute = Phases.Count < 20;
        }

        #region Methods related to NewPhaseLeft

        private void NewPhaseLeftExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Add a new phase (to left of selected phases)

            var sitePhases = new Dictionary<Site, Phase>();

            // Takes the smallest Position among the selected phases, e.g. selected positions 2 and
            // 4 give 2. NewPhaseLeftCanExecute requires a selection, so Min has items to work on.
            var leftmostPosition = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().Min(p => p.Position);

            foreach (Sequence sequence in SelectedSequence.SiteSequences.Values)
            {
                var modelPhase = sequence.Site.Model.ModelPhase;
                var newPhase = sequence.AddEmptyPhaseTo(leftmostPosition, modelPhase);
                sitePhases[sequence.Site] = newPhase;

                if (_addedPhaseLists.ContainsKey(sequence))
                {
                    _addedPhaseLists[sequence].Add(newPhase); // Defer the actual addition until 'Commit' executed in case user cancels the operation
                }
            }

            var p = new SingleControllerPhase(this, sitePhases);
            DialogEdited = true;
            // Phases.Add appends to the collection whatever position was passed to the sequences,
            // and ResetCCGPhasePositions is then called.
            Phases.Add(p);

            SelectedPhase = p;

            ResetCCGPhasePositions();

            RefreshCCGPhases();

            phaseNameEditor.Focus();
            phaseNameEditor.SelectAll();

            // The selection is narrowed to the new phase alone.
            listbox_Phases.SelectedItems.Clear();
            listbox_Phases.SelectedItems.Add(p);
            SelectedSequence.NotifyPhaseNamesStringChanged();
        }

        private void NewPhaseLeftCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (SelectedSequence == null)
            {
                return;
            }

            // Needs at least one selected phase to anchor the insert, as well as room under the
            // 20-phase cap.
            e.CanExecute = Phases.Count < 20 && listbox_Phases.SelectedItems.Count > 0;
        }

        #endregion Methods related to NewPhaseLeft

        #region Methods related to NewPhaseRight

        private void NewPhaseRightExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Add a new phase (to right of selected phases)

            var sitePhases = new Dictionary<Site, Phase>();

            // The largest selected Position plus one puts the new phase just after the rightmost
            // selection, e.g. positions 2 and 4 give 5.
            var rightMostPosition = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().Max(p => p.Position);

            foreach (Sequence sequence in SelectedSequence.SiteSequences.Values)
            {
                var modelPhase = sequence.Site.Model.ModelPhase;
                var newPhase = sequence.AddEmptyPhaseTo(rightMostPosition + 1, modelPhase);
                sitePhases[sequence.Site] = newPhase;

                if (_addedPhaseLists.ContainsKey(sequence))
                {
                    _addedPhaseLists[sequence].Add(newPhase); // Defer the actual addition until 'Commit' executed in case user cancels the operation
                }
            }

            var p = new SingleControllerPhase(this, sitePhases);
            DialogEdited = true;
            Phases.Add(p);

            SelectedPhase = p;

            ResetCCGPhasePositions();

            RefreshCCGPhases();

            phaseNameEditor.Focus();
            phaseNameEditor.SelectAll();

            listbox_Phases.SelectedItems.Clear();
            listbox_Phases.SelectedItems.Add(p);
            SelectedSequence.NotifyPhaseNamesStringChanged();
        }

        private void NewPhaseRightCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (SelectedSequence == null)
            {
                return;
            }

            // Same gate as NewPhaseLeftCanExecute: at least one selection and fewer than 20
            // phases.
            e.CanExecute = Phases.Count < 20 && listbox_Phases.SelectedItems.Count > 0;
        }

        #endregion Methods related to NewPhaseRight

        #endregion Methods related to NewPhase

        #region Methods related to ClonePhase

        /// <summary>
        /// Clones SelectedPhase, appends the clone to Phases and makes it the selection.
        /// </summary>
        private void ClonePhaseExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Clone the selected phase
            var p = SelectedPhase.Clone();
            Phases.Add(p);
            SelectedPhase = p;

            DialogEdited = true;

            // The clone has the same actuations across sites as the original but create the actual actuation
            // data in case user cancels the operation
            foreach (var newPhase in p.SitePhases.Values)
            {
                // Each site phase of the clone carries its Sequence, which is used as the key into
                // _addedPhaseLists.
                var sequence = newPhase.Sequence;
                if (!_addedPhaseLists.ContainsKey(sequence))
                {
                    continue;
                }

                _addedPhaseLists[sequence].Add(newPhase);
            }

            ResetCCGPhasePositions();

            RefreshCCGPhases();

            SelectedSequence.NotifyPhaseNamesStringChanged();
        }

        private void ClonePhaseCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (SelectedSequence == null)
            {
                return;
            }

            // One clone is added, so the cap check matches NewPhaseCanExecute.
            e.CanExecute = Phases.Count < 20;
        }

        #region Methods related to ClonePhaseLeft

        /// <summary>
        /// Clones every selected phase into one block at the leftmost selected position, keeping
        /// the clones in Position order. The code uses Position as the index into Phases.
        /// </summary>
        private void ClonePhaseLeftExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Clone the selected phase(s) (to left of selected phases)

            var selectedPhases = listbox_Phases.SelectedItems.Cast<SingleControllerPhase>().OrderBy(q => q.Position).ToList();
            var position = selectedPhases[0].Position;
            var clonedPhases = new List<SingleControllerPhase>();
            // The selection was copied with ToList first, so clearing it here does not empty the
            // list being looped over.
            listbox_Phases.SelectedItems.Clear();

            foreach (SingleControllerPhase selectedPhase in selectedPhases)
            {
                var clone = selectedPhase.Clone();
                // Example: with positions 0 to 4 and positions 1 and 3 selected, the first clone
                // goes in at 1 and the second at 2, so the originals move to 3 and 5.
                Phases.Insert(position, clone);
                clone.Position = position;
                var i = position + 1;

                // Every entry after the insert point gets its Position raised by one, so each
                // Position still matches its index in Phases.
                while (i < Phases.Count)
                {
                    Phases[i].Position += 1;
                    i += 1;
                }

                position++;
                // Only the clones end up selected, because the original selection was cleared
                // before the loop.
                listbox_Phases.SelectedItems.Add(clone);

                clonedPhases.Add(clone);
            }

            DialogEdited = true;

            // Clones are recorded only after all inserts are done, and only for sequences that are
            // keys in _addedPhaseLists.
            foreach (SingleControllerPhase phase in clonedPhases)
            {
                foreach (var newPhase in phase.SitePhases.Values)
                {
                    var sequence = newPhase.Sequence;
                    if (!_addedPhaseLists.ContainsKey(sequence))
                    {
                        continue;
                    }

                    _addedPhaseLists[sequence].Add(newPhase);
                }
            }

            ResetCCGPhasePositions();

            RefreshCCGPhases();

            SelectedSequence.NotifyPhaseNamesStringChanged();
        }

        private void ClonePhaseLeftCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            if (SelectedSequence == null)
            {
                return;
            }

            // Each selected phase adds one clone, so the total must stay within 20. For example,
            // 18 phases with 2 selected is allowed, but 3 selected disables the command.
            e.CanExecute = listbox_Phases.SelectedItems.Count > 0 && Phases.Count + listbox_Phases.SelectedItems.Count <= 20;
        }

        #endregion Methods related to ClonePhaseLeft

        #endregion Methods related to ClonePhase

    }
}
