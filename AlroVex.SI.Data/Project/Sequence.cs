using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A phase sequence of a signalised site (or of the common control group of a network): its
    /// phases in order and its cycle time and actuation settings.
    /// </summary>
    public partial class Sequence : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sequence>
    {
        public Sequence()
            : this(null)
        {
        }

        public Sequence(AlroVex.SI.Entities.ProjectDB.Sequence entity)
            : base(entity)
        {
        }

        /// <summary>
        /// A new sequence of the name with the model's sequence defaults.
        /// </summary>
        public Sequence(AlroVex.SI.Resources.Model_sequence model, string name)
            : this()
        {
            if (model != null)
                AlroVex.SI.Resources.ObjectReflector.CopySIDataClassToClass(model, this, false, new string[] { "Sequence_id", "Site_id", "NetworkCCG_id", "Name", "Position" });
            Name = name;
        }

        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public bool Is_selected { get => Entity.Is_selected; set => Set(Entity.Is_selected, value, v => Entity.Is_selected = v, nameof(Is_selected)); }
        public bool Is_selected_for_editing { get => Entity.Is_selected_for_editing; set => Set(Entity.Is_selected_for_editing, value, v => Entity.Is_selected_for_editing = v, nameof(Is_selected_for_editing)); }
        public int Cycle_time_option { get => Entity.Cycle_time_option; set => Set(Entity.Cycle_time_option, value, v => Entity.Cycle_time_option = v, nameof(Cycle_time_option)); }
        public int Green_split_priority_option { get => Entity.Green_split_priority_option; set => Set(Entity.Green_split_priority_option, value, v => Entity.Green_split_priority_option = v, nameof(Green_split_priority_option)); }
        public int Lane_blockage_effect_option { get => Entity.Lane_blockage_effect_option; set => Set(Entity.Lane_blockage_effect_option, value, v => Entity.Lane_blockage_effect_option = v, nameof(Lane_blockage_effect_option)); }
        public int Optimum_cycle_time_increment { get => Entity.Optimum_cycle_time_increment; set => Set(Entity.Optimum_cycle_time_increment, value, v => Entity.Optimum_cycle_time_increment = v, nameof(Optimum_cycle_time_increment)); }
        public int Optimum_cycle_time_lower { get => Entity.Optimum_cycle_time_lower; set => Set(Entity.Optimum_cycle_time_lower, value, v => Entity.Optimum_cycle_time_lower = v, nameof(Optimum_cycle_time_lower)); }
        public bool Optimum_cycle_time_lower_user { get => Entity.Optimum_cycle_time_lower_user; set => Set(Entity.Optimum_cycle_time_lower_user, value, v => Entity.Optimum_cycle_time_lower_user = v, nameof(Optimum_cycle_time_lower_user)); }
        public int Optimum_cycle_time_upper { get => Entity.Optimum_cycle_time_upper; set => Set(Entity.Optimum_cycle_time_upper, value, v => Entity.Optimum_cycle_time_upper = v, nameof(Optimum_cycle_time_upper)); }
        public int Optimum_max_green_percent_increment { get => Entity.Optimum_max_green_percent_increment; set => Set(Entity.Optimum_max_green_percent_increment, value, v => Entity.Optimum_max_green_percent_increment = v, nameof(Optimum_max_green_percent_increment)); }
        public int Optimum_max_green_percent_lower { get => Entity.Optimum_max_green_percent_lower; set => Set(Entity.Optimum_max_green_percent_lower, value, v => Entity.Optimum_max_green_percent_lower = v, nameof(Optimum_max_green_percent_lower)); }
        public int Optimum_max_green_percent_upper { get => Entity.Optimum_max_green_percent_upper; set => Set(Entity.Optimum_max_green_percent_upper, value, v => Entity.Optimum_max_green_percent_upper = v, nameof(Optimum_max_green_percent_upper)); }
        public int Practical_cycle_rounding { get => Entity.Practical_cycle_rounding; set => Set(Entity.Practical_cycle_rounding, value, v => Entity.Practical_cycle_rounding = v, nameof(Practical_cycle_rounding)); }
        public bool Practical_cycle_rounding_applied { get => Entity.Practical_cycle_rounding_applied; set => Set(Entity.Practical_cycle_rounding_applied, value, v => Entity.Practical_cycle_rounding_applied = v, nameof(Practical_cycle_rounding_applied)); }
        public float Practical_max_cycle_time { get => Entity.Practical_max_cycle_time; set => Set(Entity.Practical_max_cycle_time, (int)value, v => Entity.Practical_max_cycle_time = v, nameof(Practical_max_cycle_time)); }
        public float Practical_min_cycle_time { get => Entity.Practical_min_cycle_time; set => Set(Entity.Practical_min_cycle_time, (int)value, v => Entity.Practical_min_cycle_time = v, nameof(Practical_min_cycle_time)); }
        public bool Practical_min_cycle_time_user { get => Entity.Practical_min_cycle_time_user; set => Set(Entity.Practical_min_cycle_time_user, value, v => Entity.Practical_min_cycle_time_user = v, nameof(Practical_min_cycle_time_user)); }
        public float Usergiven_cycle_time { get => Entity.Usergiven_cycle_time; set => Set(Entity.Usergiven_cycle_time, (int)value, v => Entity.Usergiven_cycle_time = v, nameof(Usergiven_cycle_time)); }
        public float Actuated_gap_major_mov { get => Entity.Actuated_gap_major_mov; set => Set(Entity.Actuated_gap_major_mov, value, v => Entity.Actuated_gap_major_mov = v, nameof(Actuated_gap_major_mov)); }
        public float Actuated_gap_minor_mov { get => Entity.Actuated_gap_minor_mov; set => Set(Entity.Actuated_gap_minor_mov, value, v => Entity.Actuated_gap_minor_mov = v, nameof(Actuated_gap_minor_mov)); }
        public float Actuated_max_green_major_mov { get => Entity.Actuated_max_green_major_mov; set => Set(Entity.Actuated_max_green_major_mov, value, v => Entity.Actuated_max_green_major_mov = v, nameof(Actuated_max_green_major_mov)); }
        public float Actuated_max_green_minor_mov { get => Entity.Actuated_max_green_minor_mov; set => Set(Entity.Actuated_max_green_minor_mov, value, v => Entity.Actuated_max_green_minor_mov = v, nameof(Actuated_max_green_minor_mov)); }
        public float Eff_det_zone_len_major_mov { get => Entity.Eff_det_zone_len_major_mov; set => Set(Entity.Eff_det_zone_len_major_mov, value, v => Entity.Eff_det_zone_len_major_mov = v, nameof(Eff_det_zone_len_major_mov)); }
        public float Eff_det_zone_len_minor_mov { get => Entity.Eff_det_zone_len_minor_mov; set => Set(Entity.Eff_det_zone_len_minor_mov, value, v => Entity.Eff_det_zone_len_minor_mov = v, nameof(Eff_det_zone_len_minor_mov)); }

        internal Site _Site;

        public Site Site
        {
            get { return _Site; }
            set
            {
                if (_Site == value)
                    return;
                _Site?.RemoveSequence(this);
                value?.AddSequence(this);
            }
        }

        private NetworkCCG _NetworkCCG;

        /// <summary>
        /// The common control group whose sequence this is (null for a sequence of a site).
        /// </summary>
        public NetworkCCG NetworkCCG
        {
            get
            {
                if (_NetworkCCG == null && Entity.NetworkCCG != null)
                    _NetworkCCG = Site?.NetworkSites.Select(ns => ns.NetworkCCG).FirstOrDefault(c => c != null && c.Entity == Entity.NetworkCCG);
                return _NetworkCCG;
            }
            set
            {
                SendPropertyChanging();
                _NetworkCCG = value;
                Entity.NetworkCCG = value?.Entity;
                SendPropertyChanged(nameof(NetworkCCG));
            }
        }

        #region Phases

        private HashSet<Phase> _Phases;

        public HashSet<Phase> Phases
        {
            get { return LoadChildren(ref _Phases, Entity.Phases, e => new Phase(e) { _Sequence = this }); }
        }

        public void AddPhase(Phase phase)
        {
            phase._Sequence?.RemovePhase(phase);
            phase._Sequence = this;
            AddChild(Phases, Entity.Phases, phase, phase.Entity);
        }

        private void RemovePhase(Phase phase)
        {
            RemoveChild(Phases, Entity.Phases, phase, phase.Entity);
            phase._Sequence = null;
            if (CurrentPhase == phase)
                CurrentPhase = null;
        }

        public IEnumerable<Phase> SortedPhases
        {
            get { return Phases.OrderBy(p => p.Position).ToList(); }
        }

        /// <summary>
        /// The phase selected in the phasing dialog.
        /// </summary>
        public Phase CurrentPhase
        {
            get { return _CurrentPhase; }
            set { _CurrentPhase = value; SendPropertyChanged(nameof(CurrentPhase)); }
        }

        private Phase _CurrentPhase;

        /// <summary>
        /// The names of the phases in order, as "A, B, C".
        /// </summary>
        public string PhaseNamesString
        {
            get { return string.Join(", ", SortedPhases.Select(p => p.Name)); }
        }

        private void Renumber(IEnumerable<Phase> phases)
        {
            int position = 0;
            foreach (Phase phase in phases.ToList())
                phase.Position = position++;
        }

        /// <summary>
        /// The next free phase name: "A", "B", ... "Z", then "AA".
        /// </summary>
        private string NextPhaseName()
        {
            var names = new HashSet<string>(Phases.Select(p => p.Name));
            for (int index = 0; ; index++)
            {
                string name = string.Empty;
                for (int i = index; i >= 0; i = i / 26 - 1)
                    name = (char)('A' + i % 26) + name;
                if (!names.Contains(name))
                    return name;
            }
        }

        /// <summary>
        /// A new phase (with the model's phase defaults and a record for each movement) inserted at
        /// the position.
        /// </summary>
        public Phase AddEmptyPhaseTo(int position, string name = null)
        {
            var phase = Phase.NewPhase(Site, name ?? NextPhaseName());
            List<Phase> sorted = SortedPhases.ToList();
            AddPhase(phase);
            sorted.Insert(System.Math.Max(0, System.Math.Min(position, sorted.Count)), phase);
            Renumber(sorted);
            CheckReferencePhase();
            NotifySortedPhasesChanged();
            // The new phase is the current one, which the phasing dialog selects and names.
            CurrentPhase = phase;
            return phase;
        }

        public Phase AddEmptyPhase(string name = null)
        {
            return AddEmptyPhaseTo(Phases.Count, name);
        }

        /// <summary>
        /// A new phase with the defaults of the given model phase, inserted at the position.
        /// </summary>
        public Phase AddEmptyPhaseTo(int position, AlroVex.SI.Resources.Model_phase modelPhase)
        {
            var phase = AddEmptyPhaseTo(position);
            if (modelPhase != null)
                AlroVex.SI.Resources.ObjectReflector.CopySIDataClassToClass(modelPhase, phase, false, new string[] { "Phase_id", "Sequence_id", "Name", "Position", "IsReferencePhase" });
            return phase;
        }

        public Phase AddEmptyPhase(AlroVex.SI.Resources.Model_phase modelPhase)
        {
            return AddEmptyPhaseTo(Phases.Count, modelPhase);
        }

        /// <summary>
        /// A copy of the phase (with its movements) inserted at the position.
        /// </summary>
        public Phase ClonePhaseTo(int position, Phase phase)
        {
            var clone = new Phase(RecordCloner.Clone(phase.Entity)) { Name = NextPhaseName(), IsReferencePhase = false };
            List<Phase> sorted = SortedPhases.ToList();
            AddPhase(clone);
            sorted.Insert(System.Math.Max(0, System.Math.Min(position, sorted.Count)), clone);
            Renumber(sorted);
            NotifySortedPhasesChanged();
            return clone;
        }

        public Phase ClonePhase(Phase phase)
        {
            return ClonePhaseTo(phase.Position + 1, phase);
        }

        /// <summary>
        /// Moves the phase to the position, the phases between moving one place along.
        /// </summary>
        public void MovePhaseTo(Phase phase, int position)
        {
            if (phase == null)
                return;
            List<Phase> sorted = SortedPhases.Where(p => p != phase).ToList();
            sorted.Insert(System.Math.Max(0, System.Math.Min(position, sorted.Count)), phase);
            Renumber(sorted);
            NotifySortedPhasesChanged();
        }

        /// <summary>
        /// True when a phase of the sequence is a variable phase.
        /// </summary>
        public bool HasVariablePhase
        {
            get { return Phases.Any(p => p.Is_variable); }
        }

        public void NotifyHasVariablePhaseChanged()
        {
            SendPropertyChanged(nameof(HasVariablePhase));
        }

        public void NotifyPhaseNamesStringChanged()
        {
            SendPropertyChanged(nameof(PhaseNamesString));
        }

        /// <summary>
        /// The phases were added, removed or renumbered: the lists of the sorted phases and the
        /// phase names are read again.
        /// </summary>
        public void NotifySortedPhasesChanged()
        {
            SendPropertyChanged(nameof(SortedPhases));
            SendPropertyChanged(nameof(PhaseNamesString));
        }

        public void DeletePhases(List<Phase> phases)
        {
            foreach (Phase phase in phases)
                RemovePhase(phase);
            Renumber(SortedPhases);
            CheckReferencePhase();
            NotifySortedPhasesChanged();
        }

        /// <summary>
        /// Takes the phase out of the sequence while a dialog edits it; the dialog puts it back
        /// when its edits are cancelled. The rest close up, and when the phase was the current one
        /// the phase before it (or the first) becomes current.
        /// </summary>
        public void DeletePhaseTemporary(Phase phase)
        {
            Phases.Remove(phase);
            Entity.Phases.Remove(phase.Entity);
            Renumber(SortedPhases);
            if (CurrentPhase == phase)
                CurrentPhase = SortedPhases.ElementAtOrDefault(System.Math.Max(0, phase.Position - 1));
            NotifySortedPhasesChanged();
        }

        /// <summary>
        /// Keeps exactly one reference phase: the first phase when none (or more than one) is.
        /// </summary>
        public void CheckReferencePhase()
        {
            List<Phase> references = SortedPhases.Where(p => p.IsReferencePhase).ToList();
            if (references.Count == 1)
                return;
            foreach (Phase phase in references.Skip(1))
                phase.IsReferencePhase = false;
            if (references.Count == 0 && SortedPhases.FirstOrDefault() is Phase first)
                first.IsReferencePhase = true;
        }

        #endregion
    }
}
