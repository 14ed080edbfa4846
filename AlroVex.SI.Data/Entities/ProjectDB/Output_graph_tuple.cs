using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_graph_tuple
    {
        public int Output_graph_tuple_id { get; set; }
        public float Arrival_flow_total { get; set; }
        public float Arrival_flow_total_person { get; set; }
        public float Capacity_effective { get; set; }
        public float Carbon_dioxide_total { get; set; }
        public float Carbon_monoxide_total { get; set; }
        public float Cycle_time { get; set; }
        public float Deg_satn { get; set; }
        public float Deg_satn_ped { get; set; }
        public float Delay_control_average { get; set; }
        public float Delay_control_average_ped { get; set; }
        public float Delay_control_average_veh { get; set; }
        public float Delay_control_average_worstlane { get; set; }
        public float Delay_control_average_worstmov { get; set; }
        public float Delay_control_average_worstmov_ped { get; set; }
        public float Delay_control_average_worstmov_person { get; set; }
        public float Delay_control_total_ped { get; set; }
        public float Delay_control_total_person { get; set; }
        public float Delay_control_total_veh { get; set; }
        public float Delay_geometric_average { get; set; }
        public float Delay_stopline_average { get; set; }
        public float Demand_flow_total { get; set; }
        public float Demand_flow_total_ped { get; set; }
        public float Demand_flow_total_person { get; set; }
        public float Fuel_consumption_total { get; set; }
        public float Hydrocarbons_total { get; set; }
        public int Level_of_service { get; set; }
        public int Level_of_service_ped { get; set; }
        public int Level_of_service_veh { get; set; }
        public float Nox_total { get; set; }
        public float Operating_cost_total { get; set; }
        public float Operating_cost_total_ped { get; set; }
        public float Operating_cost_total_veh { get; set; }
        public int Outputset_id { get; set; }
        public float Perc_heavy_veh { get; set; }
        public float Performance_index { get; set; }
        public float Performance_index_ped { get; set; }
        public float Performance_index_veh { get; set; }
        public float Practical_spare_capacity { get; set; }
        public float Prop_queued_ped { get; set; }
        public float Prop_queued_person { get; set; }
        public float Prop_queued_veh { get; set; }
        public float Queue_dist_maxback_percentile { get; set; }
        public float Queue_maxback_percentile { get; set; }
        public float SpeedEfficiency { get; set; }
        public float Stop_rate { get; set; }
        public float Stop_rate_ped { get; set; }
        public float Stop_rate_veh { get; set; }
        public float Total_stops_ped { get; set; }
        public float Total_stops_person { get; set; }
        public float Total_stops_veh { get; set; }
        public float Travel_dist_av_ped { get; set; }
        public float Travel_dist_av_person { get; set; }
        public float Travel_dist_av_veh { get; set; }
        public float Travel_dist_total_ped { get; set; }
        public float Travel_dist_total_person { get; set; }
        public float Travel_dist_total_veh { get; set; }
        public float Travel_speed { get; set; }
        public float Travel_speed_ped { get; set; }
        public float Travel_speed_person { get; set; }
        public float Travel_time_av_ped { get; set; }
        public float Travel_time_av_person { get; set; }
        public float Travel_time_av_veh { get; set; }
        public float Travel_time_total_ped { get; set; }
        public float Travel_time_total_person { get; set; }
        public float Travel_time_total_veh { get; set; }
        public bool Unsettled { get; set; }
        public float X_value { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
