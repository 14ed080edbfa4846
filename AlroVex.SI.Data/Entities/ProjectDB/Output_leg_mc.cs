using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_leg_mc
    {
        public int Output_leg_mc_id { get; set; }
        public int Arrival_flow_flag { get; set; }
        public float Avg_num_of_cycles_to_depart { get; set; }
        public bool Calc_exists { get; set; }
        public int Capacity_adj_flag_worstlane { get; set; }
        public float Capacity_adj_worstlane { get; set; }
        public float Circulating_flow { get; set; }
        public float Circulating_flow_pcu { get; set; }
        public float CongestionCoefficient { get; set; }
        public float Deg_satn { get; set; }
        public float Delay_control_average { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public float DesiredSpeedProgram { get; set; }
        public bool Exist_in_nw_upstream_only { get; set; }
        public float Exiting_flow { get; set; }
        public float Exiting_flow_capconstr { get; set; }
        public float Flow { get; set; }
        public float Flow_capconstr { get; set; }
        public int Level_of_service { get; set; }
        public int MC_class { get; set; }
        public float Net_inflow { get; set; }
        public float Net_inflow_capconstr { get; set; }
        public float Net_outflow { get; set; }
        public float Net_outflow_capconstr { get; set; }
        public int Output_leg_id { get; set; }
        public float Prob_blockage { get; set; }
        public float Proportion_queued { get; set; }
        public float Queue_dist_maxback_mean { get; set; }
        public float Queue_dist_maxback_percentile { get; set; }
        public float Queue_maxback_mean { get; set; }
        public float Queue_maxback_percentile { get; set; }
        public float Queue_storage_ratio_avg { get; set; }
        public float Queue_storage_ratio_percentile { get; set; }
        public float SpeedEfficiency { get; set; }
        public int SpeedEfficiencyFlag { get; set; }
        public float Stop_rate { get; set; }
        public float Total_lane_changes { get; set; }
        public float TravelTimeIndex { get; set; }
        public float Travel_speed { get; set; }
        public virtual Output_leg Output_leg { get; set; }
    }
}
