using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_sequence
    {
        public int Output_sequence_id { get; set; }
        public float Adjusted_flow_ratio_total { get; set; }
        public int Adjusted_lost_time_total { get; set; }
        public int Cmaxsl_flag { get; set; }
        public int Critical_in_network { get; set; }
        public int Cycle_time { get; set; }
        public int Cycle_time_maximum { get; set; }
        public int Cycle_time_maximum_flag { get; set; }
        public int Cycle_time_minimum { get; set; }
        public int Cycle_time_minimum_flag { get; set; }
        public int Cycle_time_option { get; set; }
        public int Cycle_time_option_flag { get; set; }
        public int Cycle_time_practical { get; set; }
        public int Largeyu_flag { get; set; }
        public float Max_green_percent { get; set; }
        public int Outputset_id { get; set; }
        public int Position { get; set; }
        public float Reqd_green_time_ratio_total { get; set; }
        public float Reqd_movement_time_total { get; set; }
        public int Warning_flag { get; set; }
        public int? Sequence_id { get; set; }
        public bool IsGreenSplitPriorityApplied { get; set; }
        public int RoundaboutMeteringBlankPhase { get; set; }
        public int RoundaboutMeteringRedPhase { get; set; }
        public virtual Outputset Outputset { get; set; }
        public virtual ICollection<Output_phase> Output_phases { get; set; } = new HashSet<Output_phase>();
    }
}
