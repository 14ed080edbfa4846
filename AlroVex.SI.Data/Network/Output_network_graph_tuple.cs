using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_network_graph_tuple : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_network_graph_tuple>
    {
        public Output_network_graph_tuple()
            : this(null)
        {
        }

        public Output_network_graph_tuple(AlroVex.SI.Entities.ProjectDB.Output_network_graph_tuple entity)
            : base(entity)
        {
        }

        public float Arrival_flow_total { get => Entity.Arrival_flow_total; set => Set(Entity.Arrival_flow_total, value, v => Entity.Arrival_flow_total = v, nameof(Arrival_flow_total)); }
        public float Carbon_dioxide_total { get => Entity.Carbon_dioxide_total; set => Set(Entity.Carbon_dioxide_total, value, v => Entity.Carbon_dioxide_total = v, nameof(Carbon_dioxide_total)); }
        public float Carbon_monoxide_total { get => Entity.Carbon_monoxide_total; set => Set(Entity.Carbon_monoxide_total, value, v => Entity.Carbon_monoxide_total = v, nameof(Carbon_monoxide_total)); }
        public float Cycle_time { get => Entity.Cycle_time; set => Set(Entity.Cycle_time, value, v => Entity.Cycle_time = v, nameof(Cycle_time)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Delay_control_average_worstmov { get => Entity.Delay_control_average_worstmov; set => Set(Entity.Delay_control_average_worstmov, value, v => Entity.Delay_control_average_worstmov = v, nameof(Delay_control_average_worstmov)); }
        public float Delay_control_total_ped { get => Entity.Delay_control_total_ped; set => Set(Entity.Delay_control_total_ped, value, v => Entity.Delay_control_total_ped = v, nameof(Delay_control_total_ped)); }
        public float Delay_control_total_person { get => Entity.Delay_control_total_person; set => Set(Entity.Delay_control_total_person, value, v => Entity.Delay_control_total_person = v, nameof(Delay_control_total_person)); }
        public float Delay_control_total_veh { get => Entity.Delay_control_total_veh; set => Set(Entity.Delay_control_total_veh, value, v => Entity.Delay_control_total_veh = v, nameof(Delay_control_total_veh)); }
        public float Demand_flow_total { get => Entity.Demand_flow_total; set => Set(Entity.Demand_flow_total, value, v => Entity.Demand_flow_total = v, nameof(Demand_flow_total)); }
        public float Fuel_consumption_total { get => Entity.Fuel_consumption_total; set => Set(Entity.Fuel_consumption_total, value, v => Entity.Fuel_consumption_total = v, nameof(Fuel_consumption_total)); }
        public float Hydrocarbons_total { get => Entity.Hydrocarbons_total; set => Set(Entity.Hydrocarbons_total, value, v => Entity.Hydrocarbons_total = v, nameof(Hydrocarbons_total)); }
        public int Level_of_service_veh { get => Entity.Level_of_service_veh; set => Set(Entity.Level_of_service_veh, value, v => Entity.Level_of_service_veh = v, nameof(Level_of_service_veh)); }
        public float Nox_total { get => Entity.Nox_total; set => Set(Entity.Nox_total, value, v => Entity.Nox_total = v, nameof(Nox_total)); }
        public float Operating_cost_total { get => Entity.Operating_cost_total; set => Set(Entity.Operating_cost_total, value, v => Entity.Operating_cost_total = v, nameof(Operating_cost_total)); }
        public float Performance_index { get => Entity.Performance_index; set => Set(Entity.Performance_index, value, v => Entity.Performance_index = v, nameof(Performance_index)); }
        public float Queue_dist_maxback_percentile { get => Entity.Queue_dist_maxback_percentile; set => Set(Entity.Queue_dist_maxback_percentile, value, v => Entity.Queue_dist_maxback_percentile = v, nameof(Queue_dist_maxback_percentile)); }
        public float Queue_maxback_percentile { get => Entity.Queue_maxback_percentile; set => Set(Entity.Queue_maxback_percentile, value, v => Entity.Queue_maxback_percentile = v, nameof(Queue_maxback_percentile)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Total_stops_ped { get => Entity.Total_stops_ped; set => Set(Entity.Total_stops_ped, value, v => Entity.Total_stops_ped = v, nameof(Total_stops_ped)); }
        public float Total_stops_person { get => Entity.Total_stops_person; set => Set(Entity.Total_stops_person, value, v => Entity.Total_stops_person = v, nameof(Total_stops_person)); }
        public float Total_stops_veh { get => Entity.Total_stops_veh; set => Set(Entity.Total_stops_veh, value, v => Entity.Total_stops_veh = v, nameof(Total_stops_veh)); }
        public float Travel_dist_total_ped { get => Entity.Travel_dist_total_ped; set => Set(Entity.Travel_dist_total_ped, value, v => Entity.Travel_dist_total_ped = v, nameof(Travel_dist_total_ped)); }
        public float Travel_dist_total_person { get => Entity.Travel_dist_total_person; set => Set(Entity.Travel_dist_total_person, value, v => Entity.Travel_dist_total_person = v, nameof(Travel_dist_total_person)); }
        public float Travel_dist_total_veh { get => Entity.Travel_dist_total_veh; set => Set(Entity.Travel_dist_total_veh, value, v => Entity.Travel_dist_total_veh = v, nameof(Travel_dist_total_veh)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_total_ped { get => Entity.Travel_time_total_ped; set => Set(Entity.Travel_time_total_ped, value, v => Entity.Travel_time_total_ped = v, nameof(Travel_time_total_ped)); }
        public float Travel_time_total_person { get => Entity.Travel_time_total_person; set => Set(Entity.Travel_time_total_person, value, v => Entity.Travel_time_total_person = v, nameof(Travel_time_total_person)); }
        public float Travel_time_total_veh { get => Entity.Travel_time_total_veh; set => Set(Entity.Travel_time_total_veh, value, v => Entity.Travel_time_total_veh = v, nameof(Travel_time_total_veh)); }
        public float X_value { get => Entity.X_value; set => Set(Entity.X_value, value, v => Entity.X_value = v, nameof(X_value)); }
        public int Output_network_graph_tuple_id { get => Entity.Output_network_graph_tuple_id; set => Set(Entity.Output_network_graph_tuple_id, value, v => Entity.Output_network_graph_tuple_id = v, nameof(Output_network_graph_tuple_id)); }
        public float Arrival_flow_total_person { get => Entity.Arrival_flow_total_person; set => Set(Entity.Arrival_flow_total_person, value, v => Entity.Arrival_flow_total_person = v, nameof(Arrival_flow_total_person)); }
        public float Capacity_effective { get => Entity.Capacity_effective; set => Set(Entity.Capacity_effective, value, v => Entity.Capacity_effective = v, nameof(Capacity_effective)); }
        public float Deg_satn_ped { get => Entity.Deg_satn_ped; set => Set(Entity.Deg_satn_ped, value, v => Entity.Deg_satn_ped = v, nameof(Deg_satn_ped)); }
        public float Delay_control_average_ped { get => Entity.Delay_control_average_ped; set => Set(Entity.Delay_control_average_ped, value, v => Entity.Delay_control_average_ped = v, nameof(Delay_control_average_ped)); }
        public float Delay_control_average_veh { get => Entity.Delay_control_average_veh; set => Set(Entity.Delay_control_average_veh, value, v => Entity.Delay_control_average_veh = v, nameof(Delay_control_average_veh)); }
        public float Delay_control_average_worstlane { get => Entity.Delay_control_average_worstlane; set => Set(Entity.Delay_control_average_worstlane, value, v => Entity.Delay_control_average_worstlane = v, nameof(Delay_control_average_worstlane)); }
        public float Delay_control_average_worstmov_ped { get => Entity.Delay_control_average_worstmov_ped; set => Set(Entity.Delay_control_average_worstmov_ped, value, v => Entity.Delay_control_average_worstmov_ped = v, nameof(Delay_control_average_worstmov_ped)); }
        public float Delay_control_average_worstmov_person { get => Entity.Delay_control_average_worstmov_person; set => Set(Entity.Delay_control_average_worstmov_person, value, v => Entity.Delay_control_average_worstmov_person = v, nameof(Delay_control_average_worstmov_person)); }
        public float Delay_geometric_average { get => Entity.Delay_geometric_average; set => Set(Entity.Delay_geometric_average, value, v => Entity.Delay_geometric_average = v, nameof(Delay_geometric_average)); }
        public float Delay_stopline_average { get => Entity.Delay_stopline_average; set => Set(Entity.Delay_stopline_average, value, v => Entity.Delay_stopline_average = v, nameof(Delay_stopline_average)); }
        public float Demand_flow_total_ped { get => Entity.Demand_flow_total_ped; set => Set(Entity.Demand_flow_total_ped, value, v => Entity.Demand_flow_total_ped = v, nameof(Demand_flow_total_ped)); }
        public float Demand_flow_total_person { get => Entity.Demand_flow_total_person; set => Set(Entity.Demand_flow_total_person, value, v => Entity.Demand_flow_total_person = v, nameof(Demand_flow_total_person)); }
        public int Level_of_service { get => Entity.Level_of_service; set => Set(Entity.Level_of_service, value, v => Entity.Level_of_service = v, nameof(Level_of_service)); }
        public int Level_of_service_ped { get => Entity.Level_of_service_ped; set => Set(Entity.Level_of_service_ped, value, v => Entity.Level_of_service_ped = v, nameof(Level_of_service_ped)); }
        public int NetworkOutput_id { get => Entity.NetworkOutput_id; set => Set(Entity.NetworkOutput_id, value, v => Entity.NetworkOutput_id = v, nameof(NetworkOutput_id)); }
        public float Operating_cost_total_ped { get => Entity.Operating_cost_total_ped; set => Set(Entity.Operating_cost_total_ped, value, v => Entity.Operating_cost_total_ped = v, nameof(Operating_cost_total_ped)); }
        public float Operating_cost_total_veh { get => Entity.Operating_cost_total_veh; set => Set(Entity.Operating_cost_total_veh, value, v => Entity.Operating_cost_total_veh = v, nameof(Operating_cost_total_veh)); }
        public float Perc_heavy_veh { get => Entity.Perc_heavy_veh; set => Set(Entity.Perc_heavy_veh, value, v => Entity.Perc_heavy_veh = v, nameof(Perc_heavy_veh)); }
        public float Performance_index_ped { get => Entity.Performance_index_ped; set => Set(Entity.Performance_index_ped, value, v => Entity.Performance_index_ped = v, nameof(Performance_index_ped)); }
        public float Performance_index_veh { get => Entity.Performance_index_veh; set => Set(Entity.Performance_index_veh, value, v => Entity.Performance_index_veh = v, nameof(Performance_index_veh)); }
        public float Practical_spare_capacity { get => Entity.Practical_spare_capacity; set => Set(Entity.Practical_spare_capacity, value, v => Entity.Practical_spare_capacity = v, nameof(Practical_spare_capacity)); }
        public float Prop_queued_ped { get => Entity.Prop_queued_ped; set => Set(Entity.Prop_queued_ped, value, v => Entity.Prop_queued_ped = v, nameof(Prop_queued_ped)); }
        public float Prop_queued_person { get => Entity.Prop_queued_person; set => Set(Entity.Prop_queued_person, value, v => Entity.Prop_queued_person = v, nameof(Prop_queued_person)); }
        public float Prop_queued_veh { get => Entity.Prop_queued_veh; set => Set(Entity.Prop_queued_veh, value, v => Entity.Prop_queued_veh = v, nameof(Prop_queued_veh)); }
        public float Stop_rate_ped { get => Entity.Stop_rate_ped; set => Set(Entity.Stop_rate_ped, value, v => Entity.Stop_rate_ped = v, nameof(Stop_rate_ped)); }
        public float Stop_rate_veh { get => Entity.Stop_rate_veh; set => Set(Entity.Stop_rate_veh, value, v => Entity.Stop_rate_veh = v, nameof(Stop_rate_veh)); }
        public float Travel_dist_av_ped { get => Entity.Travel_dist_av_ped; set => Set(Entity.Travel_dist_av_ped, value, v => Entity.Travel_dist_av_ped = v, nameof(Travel_dist_av_ped)); }
        public float Travel_dist_av_person { get => Entity.Travel_dist_av_person; set => Set(Entity.Travel_dist_av_person, value, v => Entity.Travel_dist_av_person = v, nameof(Travel_dist_av_person)); }
        public float Travel_dist_av_veh { get => Entity.Travel_dist_av_veh; set => Set(Entity.Travel_dist_av_veh, value, v => Entity.Travel_dist_av_veh = v, nameof(Travel_dist_av_veh)); }
        public float Travel_speed_ped { get => Entity.Travel_speed_ped; set => Set(Entity.Travel_speed_ped, value, v => Entity.Travel_speed_ped = v, nameof(Travel_speed_ped)); }
        public float Travel_speed_person { get => Entity.Travel_speed_person; set => Set(Entity.Travel_speed_person, value, v => Entity.Travel_speed_person = v, nameof(Travel_speed_person)); }
        public float Travel_time_av_ped { get => Entity.Travel_time_av_ped; set => Set(Entity.Travel_time_av_ped, value, v => Entity.Travel_time_av_ped = v, nameof(Travel_time_av_ped)); }
        public float Travel_time_av_person { get => Entity.Travel_time_av_person; set => Set(Entity.Travel_time_av_person, value, v => Entity.Travel_time_av_person = v, nameof(Travel_time_av_person)); }
        public float Travel_time_av_veh { get => Entity.Travel_time_av_veh; set => Set(Entity.Travel_time_av_veh, value, v => Entity.Travel_time_av_veh = v, nameof(Travel_time_av_veh)); }
        public bool Unsettled { get => Entity.Unsettled; set => Set(Entity.Unsettled, value, v => Entity.Unsettled = v, nameof(Unsettled)); }

        internal NetworkOutput _NetworkOutput;

        public NetworkOutput NetworkOutput
        {
            get => _NetworkOutput;
            set
            {
                if (_NetworkOutput == value)
                    return;
                SendPropertyChanging();
                if (_NetworkOutput != null)
                {
                    _NetworkOutput.Entity.Output_network_graph_tuples.Remove(Entity);
                    _NetworkOutput.Output_network_graph_tuples.Remove(this);
                }
                _NetworkOutput = value;
                Entity.NetworkOutput = value?.Entity;
                if (value != null)
                {
                    value.Output_network_graph_tuples.Add(this);
                    if (!value.Entity.Output_network_graph_tuples.Contains(Entity))
                        value.Entity.Output_network_graph_tuples.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkOutput));
            }
        }
    }
}
