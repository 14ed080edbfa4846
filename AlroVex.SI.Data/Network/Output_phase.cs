using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_phase : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_phase>
    {
        public Output_phase()
            : this(null)
        {
        }

        public Output_phase(AlroVex.SI.Entities.ProjectDB.Output_phase entity)
            : base(entity)
        {
        }

        public int All_red_time { get => Entity.All_red_time; set => Set(Entity.All_red_time, value, v => Entity.All_red_time = v, nameof(All_red_time)); }
        public int Change_time { get => Entity.Change_time; set => Set(Entity.Change_time, value, v => Entity.Change_time = v, nameof(Change_time)); }
        public int Critical_dummy_mov_flag { get => Entity.Critical_dummy_mov_flag; set => Set(Entity.Critical_dummy_mov_flag, value, v => Entity.Critical_dummy_mov_flag = v, nameof(Critical_dummy_mov_flag)); }
        public int Displayed_green_time { get => Entity.Displayed_green_time; set => Set(Entity.Displayed_green_time, value, v => Entity.Displayed_green_time = v, nameof(Displayed_green_time)); }
        public float Dummy_adj_lost_time { get => Entity.Dummy_adj_lost_time; set => Set(Entity.Dummy_adj_lost_time, value, v => Entity.Dummy_adj_lost_time = v, nameof(Dummy_adj_lost_time)); }
        public int Dummy_min_max_flag { get => Entity.Dummy_min_max_flag; set => Set(Entity.Dummy_min_max_flag, value, v => Entity.Dummy_min_max_flag = v, nameof(Dummy_min_max_flag)); }
        public float Dummy_reqd_time { get => Entity.Dummy_reqd_time; set => Set(Entity.Dummy_reqd_time, value, v => Entity.Dummy_reqd_time = v, nameof(Dummy_reqd_time)); }
        public int Green_end { get => Entity.Green_end; set => Set(Entity.Green_end, value, v => Entity.Green_end = v, nameof(Green_end)); }
        public int Green_start { get => Entity.Green_start; set => Set(Entity.Green_start, value, v => Entity.Green_start = v, nameof(Green_start)); }
        public bool Has_dummy { get => Entity.Has_dummy; set => Set(Entity.Has_dummy, value, v => Entity.Has_dummy = v, nameof(Has_dummy)); }
        public bool IsReferencePhase { get => Entity.IsReferencePhase; set => Set(Entity.IsReferencePhase, value, v => Entity.IsReferencePhase = v, nameof(IsReferencePhase)); }
        public float Phase_frequency { get => Entity.Phase_frequency; set => Set(Entity.Phase_frequency, value, v => Entity.Phase_frequency = v, nameof(Phase_frequency)); }
        public int Phase_frequency_option { get => Entity.Phase_frequency_option; set => Set(Entity.Phase_frequency_option, value, v => Entity.Phase_frequency_option = v, nameof(Phase_frequency_option)); }
        public float Phase_split_percent { get => Entity.Phase_split_percent; set => Set(Entity.Phase_split_percent, value, v => Entity.Phase_split_percent = v, nameof(Phase_split_percent)); }
        public int Phase_time { get => Entity.Phase_time; set => Set(Entity.Phase_time, value, v => Entity.Phase_time = v, nameof(Phase_time)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int Start_intergreen { get => Entity.Start_intergreen; set => Set(Entity.Start_intergreen, value, v => Entity.Start_intergreen = v, nameof(Start_intergreen)); }
        public int Terminating_intergreen { get => Entity.Terminating_intergreen; set => Set(Entity.Terminating_intergreen, value, v => Entity.Terminating_intergreen = v, nameof(Terminating_intergreen)); }
        public int Yellow_time { get => Entity.Yellow_time; set => Set(Entity.Yellow_time, value, v => Entity.Yellow_time = v, nameof(Yellow_time)); }
        public int Output_phase_id { get => Entity.Output_phase_id; set => Set(Entity.Output_phase_id, value, v => Entity.Output_phase_id = v, nameof(Output_phase_id)); }
        public float Dummy_adj_flow_ratio { get => Entity.Dummy_adj_flow_ratio; set => Set(Entity.Dummy_adj_flow_ratio, value, v => Entity.Dummy_adj_flow_ratio = v, nameof(Dummy_adj_flow_ratio)); }
        public int Dummy_eff_green { get => Entity.Dummy_eff_green; set => Set(Entity.Dummy_eff_green, value, v => Entity.Dummy_eff_green = v, nameof(Dummy_eff_green)); }
        public int Dummy_lost_time { get => Entity.Dummy_lost_time; set => Set(Entity.Dummy_lost_time, value, v => Entity.Dummy_lost_time = v, nameof(Dummy_lost_time)); }
        public float Dummy_reqd_green_time_ratio { get => Entity.Dummy_reqd_green_time_ratio; set => Set(Entity.Dummy_reqd_green_time_ratio, value, v => Entity.Dummy_reqd_green_time_ratio = v, nameof(Dummy_reqd_green_time_ratio)); }
        public float Dummy_tmax { get => Entity.Dummy_tmax; set => Set(Entity.Dummy_tmax, value, v => Entity.Dummy_tmax = v, nameof(Dummy_tmax)); }
        public float Dummy_tmin { get => Entity.Dummy_tmin; set => Set(Entity.Dummy_tmin, value, v => Entity.Dummy_tmin = v, nameof(Dummy_tmin)); }
        public int Offset_change_time { get => Entity.Offset_change_time; set => Set(Entity.Offset_change_time, value, v => Entity.Offset_change_time = v, nameof(Offset_change_time)); }
        public int Output_sequence_id { get => Entity.Output_sequence_id; set => Set(Entity.Output_sequence_id, value, v => Entity.Output_sequence_id = v, nameof(Output_sequence_id)); }
        public int? Phase_id { get => Entity.Phase_id; set => Set(Entity.Phase_id, value, v => Entity.Phase_id = v, nameof(Phase_id)); }

        internal Output_sequence _Output_sequence;

        public Output_sequence Output_sequence
        {
            get => _Output_sequence;
            set
            {
                if (_Output_sequence == value)
                    return;
                SendPropertyChanging();
                if (_Output_sequence != null)
                {
                    _Output_sequence.Entity.Output_phases.Remove(Entity);
                    _Output_sequence.Output_phases.Remove(this);
                }
                _Output_sequence = value;
                Entity.Output_sequence = value?.Entity;
                if (value != null)
                {
                    value.Output_phases.Add(this);
                    if (!value.Entity.Output_phases.Contains(Entity))
                        value.Entity.Output_phases.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_sequence));
            }
        }
    }
}
