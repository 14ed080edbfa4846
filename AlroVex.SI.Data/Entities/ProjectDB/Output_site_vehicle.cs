using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_site_vehicle
    {
        public int Output_site_vehicle_id { get; set; }
        public float Avg_num_of_cycles_to_depart { get; set; }
        public int Capacity_adj_flag_worstlane { get; set; }
        public float Capacity_adj_worstlane { get; set; }
        public float Capacity_effective { get; set; }
        public float Capacity_lane_total { get; set; }
        public float Capacity_mov_total { get; set; }
        public float Carbon_dioxide_rate { get; set; }
        public float Carbon_dioxide_total { get; set; }
        public float Carbon_monoxide_rate { get; set; }
        public float Carbon_monoxide_total { get; set; }
        public float CongestionCoefficient { get; set; }
        public float Deg_satn { get; set; }
        public float Delay_control_average { get; set; }
        public float Delay_control_average_worstlane { get; set; }
        public float Delay_control_average_worstmov { get; set; }
        public float Delay_control_total { get; set; }
        public float Delay_geometric_average { get; set; }
        public float Delay_stopline_average { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public float DesiredSpeedProgram { get; set; }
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
        public float Hydrocarbons_rate { get; set; }
        public float Hydrocarbons_total { get; set; }
        public float Idling_time_average { get; set; }
        public int Level_of_service { get; set; }
        public int Level_of_service_av_int_delay { get; set; }
        public int Level_of_service_worstlane { get; set; }
        public int Level_of_service_worstmov { get; set; }
        public int Max_SubIterations { get; set; }
        public int Max_TimIterations { get; set; }
        public float Max_subit_capacity_diff { get; set; }
        public float Max_subit_capacity_percent { get; set; }
        public float Max_subit_dx_percent { get; set; }
        public float Max_subit_dx_percent_prev { get; set; }
        public float Max_subit_dx_percent_prev2 { get; set; }
        public float Max_timit_dx_percent { get; set; }
        public float Max_timit_dx_percent_prev { get; set; }
        public float Max_timit_dx_percent_prev2 { get; set; }
        public float Model_flowcap_vari_index { get; set; }
        public float Model_timing_vari_index { get; set; }
        public float Nox_rate { get; set; }
        public float Nox_total { get; set; }
        public float Operating_cost_rate { get; set; }
        public float Operating_cost_total { get; set; }
        public int Outputset_id { get; set; }
        public float Performance_index { get; set; }
        public float Practical_spare_capacity { get; set; }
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
        public float SpeedEfficiency { get; set; }
        public int SpeedEfficiencyFlag { get; set; }
        public float Stop_rate { get; set; }
        public float Stops_total { get; set; }
        public int SubIterationsCount { get; set; }
        public int TimIterationsCount { get; set; }
        public float TravelTimeIndex { get; set; }
        public float Travel_distance_average { get; set; }
        public float Travel_distance_total { get; set; }
        public float Travel_speed { get; set; }
        public float Travel_time_average { get; set; }
        public float Travel_time_total { get; set; }
        public float Travel_time_total_at_desired_speed { get; set; }
        public float DiffDelayControlAveragePct { get; set; }
        public float DiffDelayControlAveragePctPrev { get; set; }
        public float DiffDelayControlAveragePctPrev2 { get; set; }
        public float DiffDelayControlAveragePctFinal { get; set; }
        public float DiffSpeedEfficiencyPct { get; set; }
        public float DiffSpeedEfficiencyPctPrev { get; set; }
        public float DiffSpeedEfficiencyPctPrev2 { get; set; }
        public float DiffSpeedEfficiencyPctFinal { get; set; }
        public float MaxDxPct { get; set; }
        public float MaxDxPctPrev { get; set; }
        public float MaxDxPctPrev2 { get; set; }
        public float MaxDxPctFinal { get; set; }
        public virtual Outputset Outputset { get; set; }
        public virtual ICollection<Output_site_vehicle_mc> Output_site_vehicle_mcs { get; set; } = new HashSet<Output_site_vehicle_mc>();
    }
}
