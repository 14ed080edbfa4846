using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A common control group: signalised sites of a network run by one controller, with common
    /// sequences (the sites' sequences that belong to the group).
    /// </summary>
    public partial class NetworkCCG
    {
        public event EventHandler ChangesSubmitted;
        public event EventHandler ChangesRejected;
        public event EventHandler NameChanged;

        public IEnumerable<NetworkSite> SortedNetworkSites
        {
            get { return NetworkSites.OrderBy(ns => ns.Site == null ? string.Empty : ns.Site.Name, StringComparer.CurrentCultureIgnoreCase).ToList(); }
        }

        public void AddNetworkSite(NetworkSite networkSite)
        {
            networkSite.NetworkCCG = this;
        }

        /// <summary>
        /// Takes the site out of the group, with the sequences it had for the group (see
        /// DeleteSequencesTemporary).
        /// </summary>
        public void DeleteNetworkSite(NetworkSite networkSite)
        {
            if (networkSite.Site != null)
                DeleteSequencesTemporary(networkSite.Site.Sequences.Where(s => s.NetworkCCG == this).ToList());
            networkSite.NetworkCCG = null;
        }

        public string LongName_ForDisplay
        {
            get { return string.IsNullOrEmpty(Name) || Name == NetworkCCGID ? NetworkCCGID : string.Format("{0} ({1})", NetworkCCGID, Name); }
        }

        /// <summary>
        /// True when the group runs coordinated and holds a signalised site.
        /// </summary>
        public bool IsEffectiveCoordinated
        {
            get { return CoordinatedOption == (int)enumSignalCoordination.MSignal && NetworkSites.Any(ns => ns.IsSignalised); }
        }

        public IEnumerable<int> IncludedMCClassesWithAllMC
        {
            get
            {
                return NetworkSites.Where(ns => ns.Site != null)
                    .SelectMany(ns => ns.Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class))
                    .Distinct().OrderBy(c => c).ToList();
            }
        }

        /// <summary>
        /// True when every site of the group can be reached from every other through leg
        /// connections between sites of the group.
        /// </summary>
        public bool IsAllSitesConnected
        {
            get
            {
                List<NetworkSite> sites = NetworkSites.ToList();
                if (sites.Count <= 1)
                    return true;
                HashSet<NetworkSite> reached = new HashSet<NetworkSite> { sites[0] };
                Queue<NetworkSite> queue = new Queue<NetworkSite>(reached);
                while (queue.Count > 0)
                {
                    NetworkSite site = queue.Dequeue();
                    foreach (NetworkSite next in site.NetworkLegs.SelectMany(l => l.ConnectedLegs).Select(l => l.NetworkSite))
                    {
                        if (next != null && next.NetworkCCG == this && reached.Add(next))
                            queue.Enqueue(next);
                    }
                }
                return reached.Count == sites.Count;
            }
        }

        /// <summary>
        /// True when a site of the group is joined to a site outside it.
        /// </summary>
        public bool HasOutsideConnection
        {
            get
            {
                return NetworkSites.SelectMany(ns => ns.NetworkLegs).SelectMany(l => l.ConnectedLegs)
                    .Any(l => l.NetworkSite != null && l.NetworkSite.NetworkCCG != this);
            }
        }

        /// <summary>
        /// The first site of the group.
        /// </summary>
        public Site Site
        {
            get { return SortedNetworkSites.Select(ns => ns.Site).FirstOrDefault(); }
        }

        public NetworkSite GetNetworkSite(Site site)
        {
            return NetworkSites.FirstOrDefault(ns => ns.Site == site);
        }

        /// <summary>
        /// True when the site's selected sequence looks for the optimum cycle time (option 4).
        /// </summary>
        public bool GetOptimalCycleTime(NetworkSite networkSite)
        {
            Sequence sequence = networkSite?.Site?.Sequences.FirstOrDefault(s => s.NetworkCCG == this && s.Is_selected)
                ?? networkSite?.Site?.Sequences.FirstOrDefault(s => s.Is_selected);
            return sequence != null && sequence.Cycle_time_option == 4;
        }

        /// <summary>
        /// The group's sequences of the first site: the one marked selected, else the first.
        /// </summary>
        public Sequence SelectedSequenceForEditing
        {
            get
            {
                List<Sequence> sequences = GroupSequences(Site).ToList();
                return sequences.FirstOrDefault(s => s.Is_selected) ?? sequences.FirstOrDefault();
            }
        }

        private IEnumerable<Sequence> GroupSequences(Site site)
        {
            if (site == null)
                return Enumerable.Empty<Sequence>();
            return site.Sequences.Where(s => s.NetworkCCG == this).OrderBy(s => s.Position).ToList();
        }

        /// <summary>
        /// A new sequence of the group: every site of the group gets a new sequence (with two
        /// phases) under one name, placed after the group's other sequences; returns them by site.
        /// </summary>
        public IDictionary<Site, Sequence> AddDefaultSequence()
        {
            var sequences = new Dictionary<Site, Sequence>();
            List<Site> sites = SortedNetworkSites.Where(ns => ns.Site != null).Select(ns => ns.Site).Distinct().ToList();
            if (!sites.Any())
                return sequences;
            string name = Project.GetNewUniqueName("Sequence 1", sites.SelectMany(s => GroupSequences(s)).Select(s => s.Name));
            int position = sites.Max(s => GroupSequences(s).Count());
            foreach (Site site in sites)
            {
                Sequence sequence = site.AddNewSequence(true);
                sequence.NetworkCCG = this;
                sequence.Name = name;
                sequence.Position = position;
                sequences.Add(site, sequence);
            }
            return sequences;
        }

        /// <summary>
        /// Copies the group's sequence at the position in every site of the group (named by the
        /// naming option, placed after it with placement option 0, else at the end); returns the
        /// copies by site.
        /// </summary>
        public IDictionary<Site, Sequence> CloneSequence(int position, int namingSuffixOption, int newItemPlacementOption)
        {
            var clones = new Dictionary<Site, Sequence>();
            List<Site> sites = SortedNetworkSites.Where(ns => ns.Site != null).Select(ns => ns.Site).Distinct().ToList();
            string name = null;
            foreach (Site site in sites)
            {
                List<Sequence> group = GroupSequences(site).OrderBy(s => s.Position).ToList();
                Sequence source = group.FirstOrDefault(s => s.Position == position);
                if (source == null)
                    continue;
                Sequence clone = site.CloneSequence(source, namingSuffixOption, newItemPlacementOption);
                clone.NetworkCCG = this;
                if (name == null)
                    name = Project.GetCopyName(source.Name, group.Select(s => s.Name), System.Math.Max(1, namingSuffixOption));
                clone.Name = name;
                int index = newItemPlacementOption == 0 ? group.IndexOf(source) + 1 : group.Count;
                group.Insert(index, clone);
                for (int i = 0; i < group.Count; i++)
                    group[i].Position = i;
                clones.Add(site, clone);
            }
            return clones;
        }

        /// <summary>
        /// Takes the group's sequence at the position out of every site of the group while the
        /// phasing dialog edits (the dialog deletes them for good when its edits are accepted);
        /// returns them by site.
        /// </summary>
        public IDictionary<Site, Sequence> DeleteSequence(int position)
        {
            var removed = new Dictionary<Site, Sequence>();
            foreach (Site site in SortedNetworkSites.Where(ns => ns.Site != null).Select(ns => ns.Site).Distinct().ToList())
            {
                List<Sequence> group = GroupSequences(site).OrderBy(s => s.Position).ToList();
                Sequence sequence = group.FirstOrDefault(s => s.Position == position);
                if (sequence == null)
                    continue;
                site.DeleteSequenceTemporary(sequence);
                group.Remove(sequence);
                for (int i = 0; i < group.Count; i++)
                    group[i].Position = i;
                removed.Add(site, sequence);
            }
            return removed;
        }

        /// <summary>
        /// Gives each signalised site of the group the group's sequences it lacks (see
        /// AddSequencesToNetworkSite), so that the phasing dialog finds them at every site; a group
        /// with no sequences yet gets them only with addMissing.
        /// </summary>
        public void CheckAllSiteSequenceAndPhase(bool addMissing)
        {
            if (!addMissing && !Sequences.Any())
                return;
            foreach (NetworkSite networkSite in NetworkSites.Where(ns => ns.IsSignalised && ns.Site != null).ToList())
                AddSequencesToNetworkSite(networkSite);
        }

        /// <summary>
        /// Takes the sequences out of the group (see DeleteSequencesTemporary).
        /// </summary>
        public void DeleteSequences(IEnumerable<Sequence> sequences)
        {
            DeleteSequencesTemporary(sequences);
            NotifyNetworkCCGSelectedSequenceVariablePhaseChanged();
        }

        /// <summary>
        /// Takes the group's sequences off their sites, which keep their own sequences; a site with
        /// none of its own keeps them as its own, so that it has a sequence to run. A sequence taken
        /// off goes back by setting its site again (as Define CCGs' Cancel does).
        /// </summary>
        public void DeleteSequencesTemporary(IEnumerable<Sequence> sequences)
        {
            List<Sequence> group = sequences.Where(s => s.NetworkCCG == this).ToList();
            foreach (Sequence sequence in group)
            {
                if (sequence.Site != null && sequence.Site.SiteSequences.Except(group).Any())
                    sequence.Site = null;
                else
                    sequence.NetworkCCG = null;
            }
        }

        /// <summary>
        /// Takes the group settings of the model.
        /// </summary>
        public void SetDefaultValuesFromModel(Model model)
        {
            var modelCCG = model?.Model_NetworkCCGs.FirstOrDefault();
            if (modelCCG == null)
                return;
            ObjectReflector.CopySIDataClassToClass(modelCCG, this, false, new string[] { "NetworkCCG_id", "Network_id", "Name", "NetworkCCGID", "Position" });
        }

        public void NotifyNameChanged()
        {
            SendPropertyChanged(nameof(LongName_ForDisplay));
            NameChanged?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyNetworkCCGIDChanged()
        {
            SendPropertyChanged(nameof(LongName_ForDisplay));
        }

        public void NotifyChangesRejected()
        {
            ChangesRejected?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyNetworkCCGSelectedSequenceVariablePhaseChanged()
        {
            SendPropertyChanged(nameof(SelectedSequenceForEditing));
        }

        /// <summary>
        /// The sequences of the group's sites that belong to the group.
        /// </summary>
        public IEnumerable<Sequence> Sequences
        {
            get { return SortedNetworkSites.SelectMany(ns => GroupSequences(ns.Site)).ToList(); }
        }

        /// <summary>
        /// The number of the group in its network (1 for the first).
        /// </summary>
        public int NumericalID
        {
            get { return Position + 1; }
        }

        /// <summary>
        /// Gives the site the group's sequences it lacks, as the site holding the most of them has
        /// them: each a copy of the site's own selected sequence (else its first), which stays the
        /// site's own, with the group sequence's settings and its phases' names and times, the
        /// phases added or dropped to as many. A group with no sequences yet gets the one copy.
        /// </summary>
        public void AddSequencesToNetworkSite(NetworkSite networkSite)
        {
            Site site = networkSite?.Site;
            Sequence sequence = site?.SiteSequences.FirstOrDefault(s => s.Is_selected) ?? site?.SiteSequences.FirstOrDefault();
            if (sequence == null)
                return;
            List<Sequence> held = GroupSequences(site).ToList();
            List<Sequence> group = NetworkSites.Select(ns => GroupSequences(ns.Site).ToList()).OrderByDescending(g => g.Count).FirstOrDefault() ?? held;
            Sequence AddCopy()
            {
                Sequence copy = new Sequence(RecordCloner.Clone(sequence.Entity, new[] { nameof(sequence.Entity.NetworkCCG) }));
                site.AddSequence(copy);
                copy.NetworkCCG = this;
                return copy;
            }
            if (!group.Any())
                AddCopy();
            foreach (Sequence source in group.Where(g => !held.Any(h => h.Position == g.Position)))
            {
                Sequence copy = AddCopy();
                ObjectReflector.CopySIDataClassToClass(source, copy, false);
                List<Phase> phases = source.SortedPhases.ToList();
                while (copy.Phases.Count < phases.Count)
                    copy.AddEmptyPhase();
                copy.DeletePhases(copy.SortedPhases.Skip(phases.Count).ToList());
                foreach (var pair in phases.Zip(copy.SortedPhases, (phase, copied) => (phase, copied)))
                    ObjectReflector.CopySIDataClassToClass(pair.phase, pair.copied, false);
            }
        }

        /// <summary>
        /// Makes the group's sequence of every other site run the cycle time of the site's
        /// selected group sequence.
        /// </summary>
        public void CopySequenceAndPhaseDataToAllSites(NetworkSite networkSite)
        {
            Sequence source = GroupSequences(networkSite?.Site).FirstOrDefault(s => s.Is_selected) ?? GroupSequences(networkSite?.Site).FirstOrDefault();
            if (source == null)
                return;
            foreach (NetworkSite other in NetworkSites.Where(ns => ns != networkSite))
            {
                foreach (Sequence sequence in GroupSequences(other.Site))
                    sequence.Cycle_time_option = source.Cycle_time_option;
            }
        }
    }
}
