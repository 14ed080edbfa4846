/*
 * Captures the network's sites, sequences and phases before editing so that Cancel can restore
 * them, and exposes the selected control group and included classes as dependency properties.
 * initiateCachedDataForCancel first snapshots the existing sequences per site and the phases per
 * sequence. It then prepares empty lists for removed sequences and for added or removed phases. A
 * change of the selected control group refreshes the view through UpdateSelectedCCG.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using System.Windows.Controls;
using AlroVex.SI.UI;

// Dialog for common control, phasings and timings
namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog
    {
        private void initiateCachedDataForCancel()
        {
            // Without a network nothing is cached.
            if (Network is null)
                return;

            foreach (var ns in Network.SortedNetworkSites)
            {
                _initialSequenceLists.Add(ns.Site, new List<(NetworkCCG, Sequence)>());
                // ToList copies the sequences so the snapshot keeps the original order and members
                // after later edits to the site. Each gets its first phase as current, as the site's
                // phasing dialog does on open, since Cancel dereferences it.
                foreach (var s in ns.Site.Sequences.ToList())
                {
                    s.CurrentPhase = s.SortedPhases.FirstOrDefault();
                    _initialSequenceLists[ns.Site].Add((s.NetworkCCG, s));
                }
            }

            // Phases are copied one by one into a new list, so later edits to a sequence's phase
            // collection leave the snapshot unchanged.
            foreach (var controller in _initialSequenceLists.Values)
            {
                foreach (var (ccg, sequence) in controller)
                {
                    _initialPhaseLists.Add(sequence, new List<Phase>());
                    foreach (var p in sequence.Phases)
                    {
                        _initialPhaseLists[sequence].Add(p);
                    }
                }
            }

            // Only sites that belong to a control group get a list for removed sequences.
            foreach (var nws in Network.SortedNetworkSites.Where(nws => nws.NetworkCCG is not null))
            {
                _removedSequenceLists.Add(nws.Site, new List<Sequence>());
            }
            // Each sequence of every control group starts with empty added and removed phase
            // lists.
            foreach (var s in Network.SortedNetworkCCGs.SelectMany(ccg => ccg.Sequences.OrderBy(s => s.Position)))
            {
                _addedPhaseLists.Add(s, new List<Phase>());
                _removedPhaseLists.Add(s, new List<Phase>());
            }
        }


        public NetworkCCG SelectedControlGroup
        {
            get { return (NetworkCCG)GetValue(SelectedControlGroupProperty); }
            set { SetValue(SelectedControlGroupProperty, value); }
        }

        public IEnumerable<int> IncludedMCClasses
        {
            get { return (IEnumerable<int>)GetValue(IncludedMCClassesProperty); }
            set { SetValue(IncludedMCClassesProperty, value); }
        }

        private void SelectedControlGroupChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateSelectedCCG();
        }
    }
}
