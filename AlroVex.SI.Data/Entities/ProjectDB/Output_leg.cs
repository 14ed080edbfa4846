using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_leg
    {
        public int Output_leg_id { get; set; }
        public int Arrival_flow_flag { get; set; }
        public float Average_entry_lane_width { get; set; }
        public float Avg_num_of_cycles_to_depart { get; set; }
        public float Avg_veh_length { get; set; }
        public int Capacity_adj_flag_worstlane { get; set; }
        public float Capacity_adj_worstlane { get; set; }
        public float Capacity_effective { get; set; }
        public float Capacity_lane_total { get; set; }
        public float Capacity_mov_total { get; set; }
        public float Carbon_dioxide_rate { get; set; }
        public float Carbon_dioxide_total { get; set; }
        public float Carbon_monoxide_rate { get; set; }
        public float Carbon_monoxide_total { get; set; }
        public float Circulating_flow { get; set; }
        public float Circulating_flow_pcu { get; set; }
        public float CongestionCoefficient { get; set; }
        public float Deg_satn { get; set; }
        public float Delay_control_average { get; set; }
        public float Delay_control_average_worstlane { get; set; }
        public float Delay_control_average_worstmov { get; set; }
        public float Delay_control_total { get; set; }
        public float Delay_geometric { get; set; }
        public float Delay_stopline_average { get; set; }
        public float Density { get; set; }
        public float Density_pcu { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public float DesiredSpeedProgram { get; set; }
        public float Exiting_flow { get; set; }
        public float Exiting_flow_capconstr { get; set; }
        public float Extra_bunching { get; set; }
        public int Extra_bunching_flag { get; set; }
        public float FHWA_capacity_zero_circ_flow { get; set; }
        public float Flow_HV { get; set; }
        public float Flow_HV_capconstr { get; set; }
        public float Flow_HV_pct { get; set; }
        public float Flow_HV_pct_capconstr { get; set; }
        public float Flow_LV { get; set; }
        public float Flow_LV_capconstr { get; set; }
        public float Flow_total { get; set; }
        public float Flow_total_capconstr { get; set; }
        public float Fuel_consumption_rate { get; set; }
        public float Fuel_consumption_total { get; set; }
        public float Headway { get; set; }
        public float Hydrocarbons_rate { get; set; }
        public float Hydrocarbons_total { get; set; }
        public float Idling_time_average { get; set; }
        public float Inscribed_diameter { get; set; }
        public int LOS_density { get; set; }
        public int Level_of_service { get; set; }
        public int Level_of_service_worstlane { get; set; }
        public int Level_of_service_worstmov { get; set; }
        public float Net_inflow { get; set; }
        public float Net_inflow_capconstr { get; set; }
        public float Net_outflow { get; set; }
        public float Net_outflow_capconstr { get; set; }
        public float Nox_rate { get; set; }
        public float Nox_total { get; set; }
        public int Num_entry_lanes { get; set; }
        public float Occupancy_time { get; set; }
        public float Operating_cost_rate { get; set; }
        public float Operating_cost_total { get; set; }
        public int Orientation { get; set; }
        public int Outputset_id { get; set; }
        public float Performance_index { get; set; }
        public int Platoonmode_type { get; set; }
        public float Prob_blockage { get; set; }
        public float Prop_queued_upstr_signal { get; set; }
        public int Prop_queued_upstr_signal_flag { get; set; }
        public float Proportion_queued { get; set; }
        public float Queue_cycav_mean { get; set; }
        public float Queue_cycav_percentile { get; set; }
        public float Queue_dist_cycav_mean { get; set; }
        public float Queue_dist_cycav_percentile { get; set; }
        public float Queue_dist_greenstart_mean { get; set; }
        public float Queue_dist_greenstart_percentile { get; set; }
        public float Queue_dist_maxback_mean { get; set; }
        public float Queue_dist_maxback_percentile { get; set; }
        public float Queue_greenstart_mean { get; set; }
        public float Queue_greenstart_percentile { get; set; }
        public float Queue_maxback_mean { get; set; }
        public float Queue_maxback_percentile { get; set; }
        public float Queue_storage_ratio_avg { get; set; }
        public float Queue_storage_ratio_percentile { get; set; }
        public float Space_occupancy_ratio { get; set; }
        public float Space_time { get; set; }
        public float Spacing { get; set; }
        public float SpeedEfficiency { get; set; }
        public int SpeedEfficiencyFlag { get; set; }
        public float Stop_rate { get; set; }
        public float Stops_total { get; set; }
        public float Time_occupancy_ratio { get; set; }
        public float Total_lane_changes { get; set; }
        public float TravelTimeIndex { get; set; }
        public float Travel_distance_average { get; set; }
        public float Travel_distance_total { get; set; }
        public float Travel_speed { get; set; }
        public float Travel_time_average { get; set; }
        public float Travel_time_total { get; set; }
        public float Uninterrupted_speed { get; set; }
        public float Uninterrupted_travel_delay { get; set; }
        public int X1_flag { get; set; }
        public float Rou_exit_peds_conflict_zone_len { get; set; }
        public float Rou_exit_peds_crit_gap { get; set; }
        public float Rou_exit_peds_followup_hdwy { get; set; }
        public float Rou_exit_peds_lane_capacity { get; set; }
        public virtual Outputset Outputset { get; set; }
        public virtual ICollection<Output_circulating_lane> Output_circulating_lanes { get; set; } = new HashSet<Output_circulating_lane>();
        public virtual ICollection<Output_lane_exit> Output_lane_exits { get; set; } = new HashSet<Output_lane_exit>();
        public virtual ICollection<Output_lane> Output_lanes { get; set; } = new HashSet<Output_lane>();
        public virtual ICollection<Output_leg_mc> Output_leg_mcs { get; set; } = new HashSet<Output_leg_mc>();
    }
}
