/*
 * Implements the accept, reject and validate steps of a dialog that edits sequences and phases per
 * site for the network's control groups. Accepting makes the selected group current, deletes
 * removed sequences and phases, then refreshes the cancel snapshot if the dialog stays open.
 * Rejecting, only after edits, empties every site's sequences and rebuilds them and their phases
 * from the initial snapshot.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog
    {
        #region Methods

        protected override void DoAcceptChanges()
        {
            Network.CurrentNetworkCCG = SelectedControlGroup;
            List<Sequence> keptSequences = new List<Sequence>();
            foreach (KeyValuePair<Site, List<Sequence>> kvp in _removedSequenceLists)
            {
                if (kvp.Value.Any())
                {
                    keptSequences.AddRange(kvp.Value);
                    // Each removed sequence needs an entry in _removedPhaseLists, since the
                    // indexer is used directly; its removed phases are put back before the
                    // sequence itself is deleted.
                    foreach (Sequence seq in kvp.Value)
                    {
                        foreach (Phase phase in _removedPhaseLists[seq])
                            seq.AddPhase(phase);
                    }
                }
                kvp.Key.DeleteSequences(kvp.Value);
            }

            foreach (var kvp in _removedPhaseLists)
            {
                // Sequences deleted above are skipped, so phases just restored to them are not
                // deleted separately.
                if (kvp.Value.Any() && !keptSequences.Contains(kvp.Key))
                    kvp.Key.DeletePhases(kvp.Value);
            }
            base.DoAcceptChanges();
            // When the base step leaves the dialog open rather than closing with true, the
            // snapshot is cleared and then rebuilt so a later cancel returns to the state just
            // accepted.
            if (DialogResult != true)
            {
                clearCachedDataForCancel();
                initiateCachedDataForCancel();
            }
        }

        protected override void DoRejectChanges()
        {
            if (DialogEdited)
            {
                foreach (NetworkSite loopSite in Network.SortedNetworkSites)
                {
                    Site loopSiteData = loopSite.Site;
                    foreach (Sequence seq in loopSiteData.Sequences)
                    {
                        // Back-references are cleared so sequences dropped from the site no longer
                        // point at it or a group.
                        seq.Site = null;
                        seq.NetworkCCG = null;
                    }
                    loopSiteData.Sequences.Clear();
                    loopSiteData.Sequences.TrimExcess();
                }
                foreach (var kvp in _initialSequenceLists)
                {
                    Site site = kvp.Key;
                    foreach (var tup in kvp.Value)
                    {
                        NetworkCCG ctrl = tup.Item1;
                        Sequence seq = tup.Item2;
                        seq.NetworkCCG = ctrl;
                        site.AddSequence(seq);
                        // Only phases whose back-reference is this sequence are detached before
                        // the list is replaced.
                        var q = seq.Phases.Where(x => x.Sequence == seq);
                        foreach (Phase phase in q)
                            phase.Sequence = null;
                        // CurrentPhase is dereferenced here; the cancel snapshot gave each
                        // restored sequence its first phase as current.
                        seq.CurrentPhase.Sequence = null;
                        seq.CurrentPhase = null;
                        seq.Phases.Clear();
                        seq.Phases.TrimExcess();
                        // Phases are re-added in their snapshot order.
                        foreach (Phase phase in _initialPhaseLists[seq])
                            seq.AddPhase(phase);
                    }
                }

                if (Network.HasValidCCGs)
                {
                    foreach (NetworkCCG networkSignalController in Network.SortedNetworkCCGs)
                        networkSignalController.NotifyChangesRejected();
                }
            }

            base.DoRejectChanges();
        }

        protected override bool DoValidateChanges()
        {
            // Evaluation stops at the first failing check, so the group tab is validated only
            // after the options tab passes.
            if (HasInputError(this) || !ValidateOptionsTab())
                return false;

            return ValidateCCGTab();
        }

        #endregion
    }
}
