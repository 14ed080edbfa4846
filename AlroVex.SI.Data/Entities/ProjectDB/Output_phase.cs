using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_phase
    {
        public int Output_phase_id { get; set; }
        public int All_red_time { get; set; }
        public int Change_time { get; set; }
        public int Critical_dummy_mov_flag { get; set; }
        public int Displayed_green_time { get; set; }
        public float Dummy_adj_flow_ratio { get; set; }
        public float Dummy_adj_lost_time { get; set; }
        public int Dummy_eff_green { get; set; }
        public int Dummy_lost_time { get; set; }
        public int Dummy_min_max_flag { get; set; }
        public float Dummy_reqd_green_time_ratio { get; set; }
        public float Dummy_reqd_time { get; set; }
        public float Dummy_tmax { get; set; }
        public float Dummy_tmin { get; set; }
        public int Green_end { get; set; }
        public int Green_start { get; set; }
        public bool Has_dummy { get; set; }
        public bool IsReferencePhase { get; set; }
        public int Offset_change_time { get; set; }
        public int Output_sequence_id { get; set; }
        public float Phase_frequency { get; set; }
        public int Phase_frequency_option { get; set; }
        public float Phase_split_percent { get; set; }
        public int Phase_time { get; set; }
        public int Position { get; set; }
        public int Start_intergreen { get; set; }
        public int Terminating_intergreen { get; set; }
        public int Yellow_time { get; set; }
        public int? Phase_id { get; set; }
        public virtual Output_sequence Output_sequence { get; set; }
    }
}
