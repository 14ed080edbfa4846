using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_site_vehicle_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_site_vehicle_mc>
    {
        public Output_site_vehicle_mc()
            : this(null)
        {
        }

        public Output_site_vehicle_mc(AlroVex.SI.Entities.ProjectDB.Output_site_vehicle_mc entity)
            : base(entity)
        {
        }

        public float Capacity_effective { get => Entity.Capacity_effective; set => Set(Entity.Capacity_effective, value, v => Entity.Capacity_effective = v, nameof(Capacity_effective)); }
        public float Carbon_dioxide_total { get => Entity.Carbon_dioxide_total; set => Set(Entity.Carbon_dioxide_total, value, v => Entity.Carbon_dioxide_total = v, nameof(Carbon_dioxide_total)); }
        public float Carbon_monoxide_total { get => Entity.Carbon_monoxide_total; set => Set(Entity.Carbon_monoxide_total, value, v => Entity.Carbon_monoxide_total = v, nameof(Carbon_monoxide_total)); }
        public float CongestionCoefficient { get => Entity.CongestionCoefficient; set => Set(Entity.CongestionCoefficient, value, v => Entity.CongestionCoefficient = v, nameof(CongestionCoefficient)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Delay_control_average_worstlane { get => Entity.Delay_control_average_worstlane; set => Set(Entity.Delay_control_average_worstlane, value, v => Entity.Delay_control_average_worstlane = v, nameof(Delay_control_average_worstlane)); }
        public float Delay_control_average_worstmov { get => Entity.Delay_control_average_worstmov; set => Set(Entity.Delay_control_average_worstmov, value, v => Entity.Delay_control_average_worstmov = v, nameof(Delay_control_average_worstmov)); }
        public float Delay_control_total { get => Entity.Delay_control_total; set => Set(Entity.Delay_control_total, value, v => Entity.Delay_control_total = v, nameof(Delay_control_total)); }
        public float Delay_geometric_average { get => Entity.Delay_geometric_average; set => Set(Entity.Delay_geometric_average, value, v => Entity.Delay_geometric_average = v, nameof(Delay_geometric_average)); }
        public float Delay_stopline_average { get => Entity.Delay_stopline_average; set => Set(Entity.Delay_stopline_average, value, v => Entity.Delay_stopline_average = v, nameof(Delay_stopline_average)); }
        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public float DesiredSpeedProgram { get => Entity.DesiredSpeedProgram; set => Set(Entity.DesiredSpeedProgram, value, v => Entity.DesiredSpeedProgram = v, nameof(DesiredSpeedProgram)); }
        public float Flow_total { get => Entity.Flow_total; set => Set(Entity.Flow_total, value, v => Entity.Flow_total = v, nameof(Flow_total)); }
        public float Flow_total_capconstr { get => Entity.Flow_total_capconstr; set => Set(Entity.Flow_total_capconstr, value, v => Entity.Flow_total_capconstr = v, nameof(Flow_total_capconstr)); }
        public float Fuel_consumption_total { get => Entity.Fuel_consumption_total; set => Set(Entity.Fuel_consumption_total, value, v => Entity.Fuel_consumption_total = v, nameof(Fuel_consumption_total)); }
        public float Hydrocarbons_total { get => Entity.Hydrocarbons_total; set => Set(Entity.Hydrocarbons_total, value, v => Entity.Hydrocarbons_total = v, nameof(Hydrocarbons_total)); }
        public float Idling_time_average { get => Entity.Idling_time_average; set => Set(Entity.Idling_time_average, value, v => Entity.Idling_time_average = v, nameof(Idling_time_average)); }
        public int Level_of_service { get => Entity.Level_of_service; set => Set(Entity.Level_of_service, value, v => Entity.Level_of_service = v, nameof(Level_of_service)); }
        public float Nox_total { get => Entity.Nox_total; set => Set(Entity.Nox_total, value, v => Entity.Nox_total = v, nameof(Nox_total)); }
        public float Operating_cost_total { get => Entity.Operating_cost_total; set => Set(Entity.Operating_cost_total, value, v => Entity.Operating_cost_total = v, nameof(Operating_cost_total)); }
        public float Performance_index { get => Entity.Performance_index; set => Set(Entity.Performance_index, value, v => Entity.Performance_index = v, nameof(Performance_index)); }
        public float Practical_spare_capacity { get => Entity.Practical_spare_capacity; set => Set(Entity.Practical_spare_capacity, value, v => Entity.Practical_spare_capacity = v, nameof(Practical_spare_capacity)); }
        public float Proportion_queued { get => Entity.Proportion_queued; set => Set(Entity.Proportion_queued, value, v => Entity.Proportion_queued = v, nameof(Proportion_queued)); }
        public float Queue_dist_maxback_mean { get => Entity.Queue_dist_maxback_mean; set => Set(Entity.Queue_dist_maxback_mean, value, v => Entity.Queue_dist_maxback_mean = v, nameof(Queue_dist_maxback_mean)); }
        public float Queue_dist_maxback_percentile { get => Entity.Queue_dist_maxback_percentile; set => Set(Entity.Queue_dist_maxback_percentile, value, v => Entity.Queue_dist_maxback_percentile = v, nameof(Queue_dist_maxback_percentile)); }
        public float Queue_maxback_mean { get => Entity.Queue_maxback_mean; set => Set(Entity.Queue_maxback_mean, value, v => Entity.Queue_maxback_mean = v, nameof(Queue_maxback_mean)); }
        public float Queue_maxback_percentile { get => Entity.Queue_maxback_percentile; set => Set(Entity.Queue_maxback_percentile, value, v => Entity.Queue_maxback_percentile = v, nameof(Queue_maxback_percentile)); }
        public float Queue_storage_ratio_avg { get => Entity.Queue_storage_ratio_avg; set => Set(Entity.Queue_storage_ratio_avg, value, v => Entity.Queue_storage_ratio_avg = v, nameof(Queue_storage_ratio_avg)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Stops_total { get => Entity.Stops_total; set => Set(Entity.Stops_total, value, v => Entity.Stops_total = v, nameof(Stops_total)); }
        public float Travel_distance_total { get => Entity.Travel_distance_total; set => Set(Entity.Travel_distance_total, value, v => Entity.Travel_distance_total = v, nameof(Travel_distance_total)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_total { get => Entity.Travel_time_total; set => Set(Entity.Travel_time_total, value, v => Entity.Travel_time_total = v, nameof(Travel_time_total)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }
        public int Output_site_vehicle_mc_id { get => Entity.Output_site_vehicle_mc_id; set => Set(Entity.Output_site_vehicle_mc_id, value, v => Entity.Output_site_vehicle_mc_id = v, nameof(Output_site_vehicle_mc_id)); }
        public float Avg_num_of_cycles_to_depart { get => Entity.Avg_num_of_cycles_to_depart; set => Set(Entity.Avg_num_of_cycles_to_depart, value, v => Entity.Avg_num_of_cycles_to_depart = v, nameof(Avg_num_of_cycles_to_depart)); }
        public int Capacity_adj_flag_worstlane { get => Entity.Capacity_adj_flag_worstlane; set => Set(Entity.Capacity_adj_flag_worstlane, value, v => Entity.Capacity_adj_flag_worstlane = v, nameof(Capacity_adj_flag_worstlane)); }
        public float Capacity_adj_worstlane { get => Entity.Capacity_adj_worstlane; set => Set(Entity.Capacity_adj_worstlane, value, v => Entity.Capacity_adj_worstlane = v, nameof(Capacity_adj_worstlane)); }
        public float Capacity_lane_total { get => Entity.Capacity_lane_total; set => Set(Entity.Capacity_lane_total, value, v => Entity.Capacity_lane_total = v, nameof(Capacity_lane_total)); }
        public float Capacity_mov_total { get => Entity.Capacity_mov_total; set => Set(Entity.Capacity_mov_total, value, v => Entity.Capacity_mov_total = v, nameof(Capacity_mov_total)); }
        public float Carbon_dioxide_rate { get => Entity.Carbon_dioxide_rate; set => Set(Entity.Carbon_dioxide_rate, value, v => Entity.Carbon_dioxide_rate = v, nameof(Carbon_dioxide_rate)); }
        public float Carbon_monoxide_rate { get => Entity.Carbon_monoxide_rate; set => Set(Entity.Carbon_monoxide_rate, value, v => Entity.Carbon_monoxide_rate = v, nameof(Carbon_monoxide_rate)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float Fuel_consumption_rate { get => Entity.Fuel_consumption_rate; set => Set(Entity.Fuel_consumption_rate, value, v => Entity.Fuel_consumption_rate = v, nameof(Fuel_consumption_rate)); }
        public float Hydrocarbons_rate { get => Entity.Hydrocarbons_rate; set => Set(Entity.Hydrocarbons_rate, value, v => Entity.Hydrocarbons_rate = v, nameof(Hydrocarbons_rate)); }
        public int Level_of_service_av_int_delay { get => Entity.Level_of_service_av_int_delay; set => Set(Entity.Level_of_service_av_int_delay, value, v => Entity.Level_of_service_av_int_delay = v, nameof(Level_of_service_av_int_delay)); }
        public int Level_of_service_worstlane { get => Entity.Level_of_service_worstlane; set => Set(Entity.Level_of_service_worstlane, value, v => Entity.Level_of_service_worstlane = v, nameof(Level_of_service_worstlane)); }
        public int Level_of_service_worstmov { get => Entity.Level_of_service_worstmov; set => Set(Entity.Level_of_service_worstmov, value, v => Entity.Level_of_service_worstmov = v, nameof(Level_of_service_worstmov)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public float Nox_rate { get => Entity.Nox_rate; set => Set(Entity.Nox_rate, value, v => Entity.Nox_rate = v, nameof(Nox_rate)); }
        public float Operating_cost_rate { get => Entity.Operating_cost_rate; set => Set(Entity.Operating_cost_rate, value, v => Entity.Operating_cost_rate = v, nameof(Operating_cost_rate)); }
        public int Output_site_vehicle_id { get => Entity.Output_site_vehicle_id; set => Set(Entity.Output_site_vehicle_id, value, v => Entity.Output_site_vehicle_id = v, nameof(Output_site_vehicle_id)); }
        public float Queue_cycav_mean { get => Entity.Queue_cycav_mean; set => Set(Entity.Queue_cycav_mean, value, v => Entity.Queue_cycav_mean = v, nameof(Queue_cycav_mean)); }
        public float Queue_cycav_percentile { get => Entity.Queue_cycav_percentile; set => Set(Entity.Queue_cycav_percentile, value, v => Entity.Queue_cycav_percentile = v, nameof(Queue_cycav_percentile)); }
        public float Queue_dist_cycav_mean { get => Entity.Queue_dist_cycav_mean; set => Set(Entity.Queue_dist_cycav_mean, value, v => Entity.Queue_dist_cycav_mean = v, nameof(Queue_dist_cycav_mean)); }
        public float Queue_dist_cycav_percentile { get => Entity.Queue_dist_cycav_percentile; set => Set(Entity.Queue_dist_cycav_percentile, value, v => Entity.Queue_dist_cycav_percentile = v, nameof(Queue_dist_cycav_percentile)); }
        public float Queue_dist_greenstart_mean { get => Entity.Queue_dist_greenstart_mean; set => Set(Entity.Queue_dist_greenstart_mean, value, v => Entity.Queue_dist_greenstart_mean = v, nameof(Queue_dist_greenstart_mean)); }
        public float Queue_dist_greenstart_percentile { get => Entity.Queue_dist_greenstart_percentile; set => Set(Entity.Queue_dist_greenstart_percentile, value, v => Entity.Queue_dist_greenstart_percentile = v, nameof(Queue_dist_greenstart_percentile)); }
        public float Queue_greenstart_mean { get => Entity.Queue_greenstart_mean; set => Set(Entity.Queue_greenstart_mean, value, v => Entity.Queue_greenstart_mean = v, nameof(Queue_greenstart_mean)); }
        public float Queue_greenstart_percentile { get => Entity.Queue_greenstart_percentile; set => Set(Entity.Queue_greenstart_percentile, value, v => Entity.Queue_greenstart_percentile = v, nameof(Queue_greenstart_percentile)); }
        public float Queue_storage_ratio_percentile { get => Entity.Queue_storage_ratio_percentile; set => Set(Entity.Queue_storage_ratio_percentile, value, v => Entity.Queue_storage_ratio_percentile = v, nameof(Queue_storage_ratio_percentile)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }
        public float Travel_time_total_at_desired_speed { get => Entity.Travel_time_total_at_desired_speed; set => Set(Entity.Travel_time_total_at_desired_speed, value, v => Entity.Travel_time_total_at_desired_speed = v, nameof(Travel_time_total_at_desired_speed)); }

        internal Output_site_vehicle _Output_site_vehicle;

        public Output_site_vehicle Output_site_vehicle
        {
            get => _Output_site_vehicle;
            set
            {
                if (_Output_site_vehicle == value)
                    return;
                SendPropertyChanging();
                if (_Output_site_vehicle != null)
                {
                    _Output_site_vehicle.Entity.Output_site_vehicle_mcs.Remove(Entity);
                    _Output_site_vehicle.Output_site_vehicle_mcs.Remove(this);
                }
                _Output_site_vehicle = value;
                Entity.Output_site_vehicle = value?.Entity;
                if (value != null)
                {
                    value.Output_site_vehicle_mcs.Add(this);
                    if (!value.Entity.Output_site_vehicle_mcs.Contains(Entity))
                        value.Entity.Output_site_vehicle_mcs.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_site_vehicle));
            }
        }
    }
}
