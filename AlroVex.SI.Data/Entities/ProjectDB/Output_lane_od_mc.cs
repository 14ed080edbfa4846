using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_lane_od_mc
    {
        public int Output_lane_od_mc_id { get; set; }
        public int Arrival_flow_flag { get; set; }
        public bool Calc_exists { get; set; }
        public float Flow { get; set; }
        public float Flow_capconstr { get; set; }
        public float Gap_accept_blocked_time { get; set; }
        public float Gap_accept_cycle_time { get; set; }
        public float Gap_accept_unblocked_time { get; set; }
        public int MC_class { get; set; }
        public float Minimum_delay { get; set; }
        public int Output_lane_od_id { get; set; }
        public bool Shortlane_overflow { get; set; }
        public float Sl_overflow { get; set; }
        public float Unblocked_time_ratio { get; set; }
        public virtual Output_lane_od Output_lane_od { get; set; }
    }
}
