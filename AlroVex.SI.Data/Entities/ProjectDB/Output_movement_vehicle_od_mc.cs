using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_movement_vehicle_od_mc
    {
        public int Output_movement_vehicle_od_mc_id { get; set; }
        public float Approach_negotiation_speed { get; set; }
        public int Arrival_flow_flag { get; set; }
        public float Avg_num_of_cycles_to_depart { get; set; }
        public bool Calc_exists { get; set; }
        public float Capacity_mov { get; set; }
        public float Carbon_dioxide_rate { get; set; }
        public float Carbon_dioxide_total { get; set; }
        public float Carbon_monoxide_rate { get; set; }
        public float Carbon_monoxide_total { get; set; }
        public float CongestionCoefficient { get; set; }
        public float Cruise_speed { get; set; }
        public float Deg_satn { get; set; }
        public float Delay_control_average { get; set; }
        public float Delay_control_total_persons { get; set; }
        public float Delay_control_total_veh { get; set; }
        public float Delay_geometric { get; set; }
        public float Delay_stopline_average { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public float DesiredSpeedProgram { get; set; }
        public int Effective_control { get; set; }
        public int Equivalent_AT { get; set; }
        public float Exit_cruise_speed { get; set; }
        public float Exit_negotiation_speed { get; set; }
        public float Flow { get; set; }
        public float Flow_capconstr { get; set; }
        public float Fuel_consumption_rate { get; set; }
        public float Fuel_consumption_total { get; set; }
        public float Gap_accept_blocked_time { get; set; }
        public float Gap_accept_cycle_time { get; set; }
        public float Gap_accept_unblocked_time { get; set; }
        public int Green_periods { get; set; }
        public float Green_time_ratio { get; set; }
        public bool Has_continuous_control { get; set; }
        public bool Has_giveway_control { get; set; }
        public bool Has_highangle_slip { get; set; }
        public bool Has_lowangle_slip { get; set; }
        public bool Has_signals_control { get; set; }
        public bool Has_stop_control { get; set; }
        public float Hydrocarbons_rate { get; set; }
        public float Hydrocarbons_total { get; set; }
        public float Initial_demand_vol { get; set; }
        public int Level_of_service { get; set; }
        public int MC_class { get; set; }
        public float Minimum_delay { get; set; }
        public float Negotiation_distance { get; set; }
        public bool Non_actuated { get; set; }
        public float Nox_rate { get; set; }
        public float Nox_total { get; set; }
        public float Operating_cost_rate { get; set; }
        public float Operating_cost_total { get; set; }
        public int Output_movement_vehicle_od_id { get; set; }
        public float Oversatn_duration { get; set; }
        public float Perc_arriving_during_green { get; set; }
        public float Performance_index { get; set; }
        public float Platoon_ratio { get; set; }
        public float Practical_degree_of_saturation { get; set; }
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
        public float Residual_demand_vol { get; set; }
        public float Residual_demand_vol_clear_time { get; set; }
        public float Running_speed { get; set; }
        public int Signal_coordination { get; set; }
        public float SpeedEfficiency { get; set; }
        public int SpeedEfficiencyFlag { get; set; }
        public float Stop_rate { get; set; }
        public float Stops_total { get; set; }
        public float TravelTimeIndex { get; set; }
        public float Travel_distance_average { get; set; }
        public float Travel_distance_stopline_average { get; set; }
        public float Travel_distance_stopline_total { get; set; }
        public float Travel_distance_total { get; set; }
        public float Travel_speed { get; set; }
        public float Travel_time_average { get; set; }
        public float Travel_time_stopline_average { get; set; }
        public float Travel_time_stopline_total { get; set; }
        public float Travel_time_total { get; set; }
        public float Unblocked_time_ratio { get; set; }
        public int X1_flag { get; set; }
        public float Flow_capconstr_no_initial { get; set; }
        public virtual Output_movement_vehicle_od Output_movement_vehicle_od { get; set; }
        public virtual ICollection<Output_movement_vehicle_od_mc_gp> Output_movement_vehicle_od_mc_gps { get; set; } = new HashSet<Output_movement_vehicle_od_mc_gp>();
    }
}
