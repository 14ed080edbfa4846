using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_lane_mc
    {
        public int Output_lane_mc_id { get; set; }
        public int Arrival_flow_flag { get; set; }
        public bool Calc_exists { get; set; }
        public bool Exist_in_nw_upstream_only { get; set; }
        public float Flow_total { get; set; }
        public float Flow_total_capconstr { get; set; }
        public float Lane_change_from_left { get; set; }
        public float Lane_change_from_right { get; set; }
        public float Lane_change_to_left { get; set; }
        public float Lane_change_to_right { get; set; }
        public int MC_class { get; set; }
        public float Net_inflow { get; set; }
        public float Net_inflow_capconstr { get; set; }
        public int Output_lane_id { get; set; }
        public float Upstr_flow_after_exit_sl { get; set; }
        public virtual Output_lane Output_lane { get; set; }
    }
}
