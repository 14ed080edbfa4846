using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_lane_exit
    {
        public int Output_lane_exit_id { get; set; }
        public float Capacity_ml { get; set; }
        public float Capacity_sl { get; set; }
        public float Critical_gap_ml { get; set; }
        public float Critical_gap_sl { get; set; }
        public float Deg_satn_ml { get; set; }
        public float Deg_satn_sl { get; set; }
        public float Flow { get; set; }
        public float Flow_capconstr { get; set; }
        public float Followup_headway_ml { get; set; }
        public float Followup_headway_sl { get; set; }
        public float Lane_flow_rate_ml { get; set; }
        public float Lane_flow_rate_sl { get; set; }
        public int Laneno { get; set; }
        public bool Merge_analysis_applied { get; set; }
        public float Merge_delay_ml { get; set; }
        public float Merge_delay_sl { get; set; }
        public float Min_delay_ml { get; set; }
        public float Min_delay_sl { get; set; }
        public float Opposing_flow_rate_pcu_ml { get; set; }
        public float Opposing_flow_rate_pcu_sl { get; set; }
        public float Opposing_flow_rate_veh_ml { get; set; }
        public float Opposing_flow_rate_veh_sl { get; set; }
        public int Output_leg_id { get; set; }
        public float Queue_dist_maxback_mean_ml { get; set; }
        public float Queue_dist_maxback_mean_sl { get; set; }
        public float Queue_maxback_mean_ml { get; set; }
        public float Queue_maxback_mean_sl { get; set; }
        public virtual Output_leg Output_leg { get; set; }
    }
}
