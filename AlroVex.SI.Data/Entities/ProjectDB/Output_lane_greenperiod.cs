using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_lane_greenperiod
    {
        public int Output_lane_greenperiod_id { get; set; }
        public float Capacity { get; set; }
        public int Depflow_gt_adjsatn { get; set; }
        public int Eff_green_end { get; set; }
        public int Eff_green_start { get; set; }
        public int End_sat_green { get; set; }
        public float Flow_ratio { get; set; }
        public int Green_end_time { get; set; }
        public float Green_ratio { get; set; }
        public float Green_satn_time { get; set; }
        public int Green_start_time { get; set; }
        public int Greenperiod { get; set; }
        public int Output_lane_id { get; set; }
        public float Queclearance_time { get; set; }
        public float Queue_discharge_rate { get; set; }
        public float Residual_queue { get; set; }
        public float Satflow_full { get; set; }
        public float Satflow_laneblock_adj { get; set; }
        public float Satflow_queuecleartime_adj { get; set; }
        public float Satflow_reduced { get; set; }
        public bool Shortlane_effect { get; set; }
        public int Subcycle { get; set; }
        public virtual Output_lane Output_lane { get; set; }
    }
}
