using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Site
    {
        #region Sequences

        private HashSet<Sequence> _Sequences;

        /// <summary>
        /// The sequences of the site, its own and those of the common control groups it is in.
        /// </summary>
        public HashSet<Sequence> Sequences
        {
            get { return LoadChildren(ref _Sequences, Entity.Sequences, e => new Sequence(e) { _Site = this }); }
        }

        public void AddSequence(Sequence sequence)
        {
            sequence._Site = this;
            AddChild(Sequences, Entity.Sequences, sequence, sequence.Entity);
        }

        internal void RemoveSequence(Sequence sequence)
        {
            RemoveChild(Sequences, Entity.Sequences, sequence, sequence.Entity);
            sequence._Site = null;
            if (_SelectedSequenceForEditing == sequence)
                _SelectedSequenceForEditing = null;
        }

        /// <summary>
        /// The sequences of the site itself by position, as its own dialog, reports and
        /// comparisons list them (a network site's SortedSequences give its group's).
        /// </summary>
        public IEnumerable<Sequence> SortedSequences
        {
            get { return SiteSequences; }
        }

        /// <summary>
        /// The sequences of the site itself (not of a common control group), by position.
        /// </summary>
        public IEnumerable<Sequence> SiteSequences
        {
            get { return Sequences.Where(s => s.NetworkCCG == null).OrderBy(s => s.Position).ToList(); }
        }

        private void RenumberSequences(IEnumerable<Sequence> sequences)
        {
            int position = 0;
            foreach (Sequence sequence in sequences.ToList())
                sequence.Position = position++;
        }

        /// <summary>
        /// The site's sequences were added, removed or renumbered: their lists are read again.
        /// </summary>
        public void NotifySiteSequencesChanged()
        {
            SendPropertyChanged(nameof(SiteSequences));
            SendPropertyChanged(nameof(SortedSequences));
        }

        private string NextSequenceName()
        {
            return Project.GetNewUniqueName("Sequence 1", SiteSequences.Select(s => s.Name));
        }

        /// <summary>
        /// A new sequence at the end, with the model's sequence defaults and (when asked) two
        /// phases.
        /// </summary>
        public Sequence AddNewSequence(bool withPhases)
        {
            var sequence = new Sequence(Model?.ModelSequence, NextSequenceName());
            sequence.Position = SiteSequences.Count();
            AddSequence(sequence);
            if (withPhases)
            {
                sequence.AddEmptyPhase();
                sequence.AddEmptyPhase();
            }
            NotifySiteSequencesChanged();
            if (SelectedSequenceForEditing == null)
                SelectedSequenceForEditing = sequence;
            return sequence;
        }

        /// <summary>
        /// A copy of the sequence with its phases, named by the naming option, after the sequence
        /// (placement option 0) or at the end.
        /// </summary>
        public Sequence CloneSequence(Sequence sequence, int namingSuffixOption, int newItemPlacementOption)
        {
            var clone = new Sequence(RecordCloner.Clone(sequence.Entity, new[] { nameof(sequence.Entity.NetworkCCG) }));
            clone.Name = Project.GetCopyName(sequence.Name, SiteSequences.Select(s => s.Name), System.Math.Max(1, namingSuffixOption));
            clone.Is_selected = false;
            clone.Is_selected_for_editing = false;
            List<Sequence> sorted = SiteSequences.ToList();
            AddSequence(clone);
            int index = newItemPlacementOption == 0 && sorted.Contains(sequence) ? sorted.IndexOf(sequence) + 1 : sorted.Count;
            sorted.Insert(index, clone);
            RenumberSequences(sorted);
            NotifySiteSequencesChanged();
            return clone;
        }

        /// <summary>
        /// Copies sequences of another site into this one; their phases keep the rows of this site's
        /// movements and crossings (matched by orientation), drop the others and get not-running
        /// rows for those they lack, as AddLegs gives an added leg.
        /// </summary>
        public IEnumerable<Sequence> ImportSequences(IEnumerable<Sequence> sequences, int namingSuffixOption)
        {
            var imported = new List<Sequence>();
            foreach (Sequence sequence in sequences.ToList())
            {
                var clone = new Sequence(RecordCloner.Clone(sequence.Entity, new[] { nameof(sequence.Entity.NetworkCCG) }));
                if (SiteSequences.Any(s => s.Name == sequence.Name))
                    clone.Name = Project.GetCopyName(sequence.Name, SiteSequences.Select(s => s.Name), System.Math.Max(1, namingSuffixOption));
                clone.Position = SiteSequences.Count();
                clone.Is_selected_for_editing = false;
                AddSequence(clone);
                foreach (Phase phase in clone.Phases)
                {
                    foreach (Phasemovement_vehicle pm in phase.Phasemovement_vehicles.Where(p => p.MovementVehOD_MC == null).ToList())
                        RemoveChild(phase.Phasemovement_vehicles, phase.Entity.Phasemovement_vehicles, pm, pm.Entity);
                    foreach (Phasemovement_ped pm in phase.Phasemovement_peds.Where(p => !CurrentVersionMovementPeds.Any(m => m.Origin == p.Movement_ped_origin && m.Type == p.Movement_ped_type && m.Stage_no == p.Movement_ped_stage_no)).ToList())
                        RemoveChild(phase.Phasemovement_peds, phase.Entity.Phasemovement_peds, pm, pm.Entity);
                    foreach (Movement_vehicle_od od in SortedMovVehODs)
                    {
                        foreach (Movement_vehicle_od_mc mc in od.Movement_vehicle_od_mcs.Where(c => !phase.Phasemovement_vehicles.Any(p => p.MC_class == c.MC_class && p.Movement_vehicle_origin == od.Origin && p.Movement_vehicle_destination == od.Destination)).ToList())
                            phase.AddPhasemovement_vehicle(new Phasemovement_vehicle(mc.MC_class, od, Model?.ModelPhaseMovementVehicle));
                    }
                    foreach (Movement_ped ped in CurrentVersionMovementPeds.Where(m => !phase.Phasemovement_peds.Any(p => p.Movement_ped_origin == m.Origin && p.Movement_ped_type == m.Type && p.Movement_ped_stage_no == m.Stage_no)).ToList())
                        phase.AddPhasemovement_ped(new Phasemovement_ped(ped));
                }
                imported.Add(clone);
            }
            NotifySiteSequencesChanged();
            return imported;
        }

        public void DeleteSequences(List<Sequence> sequences)
        {
            foreach (Sequence sequence in sequences)
                RemoveSequence(sequence);
            RenumberSequences(SiteSequences);
            NotifySiteSequencesChanged();
        }

        /// <summary>
        /// Takes the sequence out of the site while the phasing dialog edits it; the dialog puts it
        /// back when its edits are cancelled. The rest close up.
        /// </summary>
        public void DeleteSequenceTemporary(Sequence sequence)
        {
            Sequences.Remove(sequence);
            Entity.Sequences.Remove(sequence.Entity);
            RenumberSequences(SiteSequences);
            NotifySiteSequencesChanged();
        }

        public void MoveSequenceUp(Sequence sequence)
        {
            MoveSequence(sequence, -1);
        }

        public void MoveSequenceDown(Sequence sequence)
        {
            MoveSequence(sequence, 1);
        }

        private void MoveSequence(Sequence sequence, int step)
        {
            List<Sequence> sorted = SiteSequences.ToList();
            int index = sorted.IndexOf(sequence);
            int other = index + step;
            if (index < 0 || other < 0 || other >= sorted.Count)
                return;
            sorted[index] = sorted[other];
            sorted[other] = sequence;
            RenumberSequences(sorted);
            NotifySiteSequencesChanged();
        }

        private Sequence _SelectedSequenceForEditing;

        /// <summary>
        /// The sequence the phasing dialog edits (flagged in the sequence's record).
        /// </summary>
        public Sequence SelectedSequenceForEditing
        {
            get { return _SelectedSequenceForEditing ?? (_SelectedSequenceForEditing = SiteSequences.FirstOrDefault(s => s.Is_selected_for_editing) ?? SiteSequences.FirstOrDefault()); }
            set
            {
                foreach (Sequence sequence in SiteSequences)
                    sequence.Is_selected_for_editing = sequence == value;
                _SelectedSequenceForEditing = value;
                // The phasing dialog's phase editor draws the current phase: a sequence never edited starts at its first.
                if (value != null && value.CurrentPhase == null)
                    value.CurrentPhase = value.SortedPhases.FirstOrDefault();
                SendPropertyChanged(nameof(SelectedSequenceForEditing));
            }
        }

        #endregion

        #region Roundabout metering

        /// <summary>
        /// The signal sequence of a metered roundabout: its first sequence, made when missing.
        /// </summary>
        public Sequence Rou_MeteredSequence
        {
            get
            {
                if (!IsRoundaboutMetered)
                    return null;
                return SiteSequences.FirstOrDefault() ?? AddNewSequence(true);
            }
        }

        /// <summary>
        /// The phase of the metering signals that shows no signal (blank), and the red phase.
        /// </summary>
        public Phase Rou_MeteredBlankPhase
        {
            get { return Rou_MeteredSequence?.SortedPhases.ElementAtOrDefault(0); }
        }

        public Phase Rou_MeteredRedPhase
        {
            get { return Rou_MeteredSequence?.SortedPhases.ElementAtOrDefault(1); }
        }

        public Leg Rou_ControllingLeg
        {
            get { return SortedLegs.FirstOrDefault(l => l.Leg_roundabouts.Any(r => r.Is_controlling)); }
        }

        public IEnumerable<Leg> SortedRou_MeteredLegs
        {
            get { return SortedLegs.Where(l => l.Leg_roundabouts.Any(r => r.Is_metered)).ToList(); }
        }

        /// <summary>
        /// The metered leg cannot also control the metering: when the given leg has become the
        /// controlling leg, the metering moves to the next leg with an approach.
        /// </summary>
        public void ResetMeteredLeg(Leg leg)
        {
            leg.LegRoundabout.Is_metered = false;
            Leg next = leg.NextLeg;
            while (next != null && next != leg && !next.HasApproachLane)
                next = next.NextLeg;
            if (next != null && next != leg)
                next.LegRoundabout.Is_metered = true;
        }

        /// <summary>
        /// When the given leg has become the metered leg, the detector that controls the metering
        /// moves to the leg before it with an approach.
        /// </summary>
        public void ResetControllingLeg(Leg leg)
        {
            leg.LegRoundabout.Is_controlling = false;
            Leg previous = leg.PreviousLeg;
            while (previous != null && previous != leg && !previous.HasApproachLane)
                previous = previous.PreviousLeg;
            if (previous != null && previous != leg)
                previous.LegRoundabout.Is_controlling = true;
        }

        #endregion
    }
}
