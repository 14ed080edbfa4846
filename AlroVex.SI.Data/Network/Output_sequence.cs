using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_sequence : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_sequence>
    {
        public Output_sequence()
            : this(null)
        {
        }

        public Output_sequence(AlroVex.SI.Entities.ProjectDB.Output_sequence entity)
            : base(entity)
        {
        }

        public int Cycle_time { get => Entity.Cycle_time; set => Set(Entity.Cycle_time, value, v => Entity.Cycle_time = v, nameof(Cycle_time)); }
        public int Cycle_time_maximum { get => Entity.Cycle_time_maximum; set => Set(Entity.Cycle_time_maximum, value, v => Entity.Cycle_time_maximum = v, nameof(Cycle_time_maximum)); }
        public int Cycle_time_maximum_flag { get => Entity.Cycle_time_maximum_flag; set => Set(Entity.Cycle_time_maximum_flag, value, v => Entity.Cycle_time_maximum_flag = v, nameof(Cycle_time_maximum_flag)); }
        public int Cycle_time_minimum { get => Entity.Cycle_time_minimum; set => Set(Entity.Cycle_time_minimum, value, v => Entity.Cycle_time_minimum = v, nameof(Cycle_time_minimum)); }
        public int Cycle_time_minimum_flag { get => Entity.Cycle_time_minimum_flag; set => Set(Entity.Cycle_time_minimum_flag, value, v => Entity.Cycle_time_minimum_flag = v, nameof(Cycle_time_minimum_flag)); }
        public int Cycle_time_option { get => Entity.Cycle_time_option; set => Set(Entity.Cycle_time_option, value, v => Entity.Cycle_time_option = v, nameof(Cycle_time_option)); }
        public int Cycle_time_practical { get => Entity.Cycle_time_practical; set => Set(Entity.Cycle_time_practical, value, v => Entity.Cycle_time_practical = v, nameof(Cycle_time_practical)); }
        public bool IsGreenSplitPriorityApplied { get => Entity.IsGreenSplitPriorityApplied; set => Set(Entity.IsGreenSplitPriorityApplied, value, v => Entity.IsGreenSplitPriorityApplied = v, nameof(IsGreenSplitPriorityApplied)); }
        public int Largeyu_flag { get => Entity.Largeyu_flag; set => Set(Entity.Largeyu_flag, value, v => Entity.Largeyu_flag = v, nameof(Largeyu_flag)); }
        public float Max_green_percent { get => Entity.Max_green_percent; set => Set(Entity.Max_green_percent, value, v => Entity.Max_green_percent = v, nameof(Max_green_percent)); }
        /// <summary>
        /// The output phases of a metered roundabout's blank and red signals: the records hold the
        /// position of each in the sequence.
        /// </summary>
        public Output_phase RoundaboutMeteringBlankPhase => Output_phases.FirstOrDefault(p => p.Position == Entity.RoundaboutMeteringBlankPhase);
        public Output_phase RoundaboutMeteringRedPhase => Output_phases.FirstOrDefault(p => p.Position == Entity.RoundaboutMeteringRedPhase);
        public int Output_sequence_id { get => Entity.Output_sequence_id; set => Set(Entity.Output_sequence_id, value, v => Entity.Output_sequence_id = v, nameof(Output_sequence_id)); }
        public float Adjusted_flow_ratio_total { get => Entity.Adjusted_flow_ratio_total; set => Set(Entity.Adjusted_flow_ratio_total, value, v => Entity.Adjusted_flow_ratio_total = v, nameof(Adjusted_flow_ratio_total)); }
        public int Adjusted_lost_time_total { get => Entity.Adjusted_lost_time_total; set => Set(Entity.Adjusted_lost_time_total, value, v => Entity.Adjusted_lost_time_total = v, nameof(Adjusted_lost_time_total)); }
        public int Cmaxsl_flag { get => Entity.Cmaxsl_flag; set => Set(Entity.Cmaxsl_flag, value, v => Entity.Cmaxsl_flag = v, nameof(Cmaxsl_flag)); }
        public int Critical_in_network { get => Entity.Critical_in_network; set => Set(Entity.Critical_in_network, value, v => Entity.Critical_in_network = v, nameof(Critical_in_network)); }
        public int Cycle_time_option_flag { get => Entity.Cycle_time_option_flag; set => Set(Entity.Cycle_time_option_flag, value, v => Entity.Cycle_time_option_flag = v, nameof(Cycle_time_option_flag)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public float Reqd_green_time_ratio_total { get => Entity.Reqd_green_time_ratio_total; set => Set(Entity.Reqd_green_time_ratio_total, value, v => Entity.Reqd_green_time_ratio_total = v, nameof(Reqd_green_time_ratio_total)); }
        public float Reqd_movement_time_total { get => Entity.Reqd_movement_time_total; set => Set(Entity.Reqd_movement_time_total, value, v => Entity.Reqd_movement_time_total = v, nameof(Reqd_movement_time_total)); }
        public int Warning_flag { get => Entity.Warning_flag; set => Set(Entity.Warning_flag, value, v => Entity.Warning_flag = v, nameof(Warning_flag)); }
        public int? Sequence_id { get => Entity.Sequence_id; set => Set(Entity.Sequence_id, value, v => Entity.Sequence_id = v, nameof(Sequence_id)); }

        internal Outputset _Outputset;

        public Outputset Outputset
        {
            get => _Outputset;
            set
            {
                if (_Outputset == value)
                    return;
                SendPropertyChanging();
                if (_Outputset != null)
                {
                    _Outputset.Entity.Output_sequences.Remove(Entity);
                    _Outputset.Output_sequences.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_sequences.Add(this);
                    if (!value.Entity.Output_sequences.Contains(Entity))
                        value.Entity.Output_sequences.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }

        private HashSet<Output_phase> _Output_phases;

        public HashSet<Output_phase> Output_phases
        {
            get
            {
                if (_Output_phases == null)
                {
                    _Output_phases = new HashSet<Output_phase>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_phase childEntity in Entity.Output_phases.ToList())
                        _Output_phases.Add(new Output_phase(childEntity) { _Output_sequence = this });
                }
                return _Output_phases;
            }
        }
    }
}
