using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_movement_vehicle_od : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od>
    {
        public Output_movement_vehicle_od()
            : this(null)
        {
        }

        public Output_movement_vehicle_od(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od entity)
            : base(entity)
        {
        }

        public float Avg_num_of_cycles_to_depart { get => Entity.Avg_num_of_cycles_to_depart; set => Set(Entity.Avg_num_of_cycles_to_depart, value, v => Entity.Avg_num_of_cycles_to_depart = v, nameof(Avg_num_of_cycles_to_depart)); }
        public int Capacity_adj_flag_worstlane { get => Entity.Capacity_adj_flag_worstlane; set => Set(Entity.Capacity_adj_flag_worstlane, value, v => Entity.Capacity_adj_flag_worstlane = v, nameof(Capacity_adj_flag_worstlane)); }
        public float Capacity_adj_worstlane { get => Entity.Capacity_adj_worstlane; set => Set(Entity.Capacity_adj_worstlane, value, v => Entity.Capacity_adj_worstlane = v, nameof(Capacity_adj_worstlane)); }
        public int Capacity_data_type { get => Entity.Capacity_data_type; set => Set(Entity.Capacity_data_type, value, v => Entity.Capacity_data_type = v, nameof(Capacity_data_type)); }
        public float Capacity_mov { get => Entity.Capacity_mov; set => Set(Entity.Capacity_mov, value, v => Entity.Capacity_mov = v, nameof(Capacity_mov)); }
        public float Carbon_dioxide_rate { get => Entity.Carbon_dioxide_rate; set => Set(Entity.Carbon_dioxide_rate, value, v => Entity.Carbon_dioxide_rate = v, nameof(Carbon_dioxide_rate)); }
        public float Carbon_dioxide_total { get => Entity.Carbon_dioxide_total; set => Set(Entity.Carbon_dioxide_total, value, v => Entity.Carbon_dioxide_total = v, nameof(Carbon_dioxide_total)); }
        public float Carbon_monoxide_rate { get => Entity.Carbon_monoxide_rate; set => Set(Entity.Carbon_monoxide_rate, value, v => Entity.Carbon_monoxide_rate = v, nameof(Carbon_monoxide_rate)); }
        public float Carbon_monoxide_total { get => Entity.Carbon_monoxide_total; set => Set(Entity.Carbon_monoxide_total, value, v => Entity.Carbon_monoxide_total = v, nameof(Carbon_monoxide_total)); }
        public float Cruise_speed { get => Entity.Cruise_speed; set => Set(Entity.Cruise_speed, value, v => Entity.Cruise_speed = v, nameof(Cruise_speed)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Delay_geometric { get => Entity.Delay_geometric; set => Set(Entity.Delay_geometric, value, v => Entity.Delay_geometric = v, nameof(Delay_geometric)); }
        public float Delay_stopline_average { get => Entity.Delay_stopline_average; set => Set(Entity.Delay_stopline_average, value, v => Entity.Delay_stopline_average = v, nameof(Delay_stopline_average)); }
        public enumSILegOrientations Destination { get => (enumSILegOrientations)Entity.Destination; set => Set(Entity.Destination, (int)value, v => Entity.Destination = v, nameof(Destination)); }
        public float Exit_cruise_speed { get => Entity.Exit_cruise_speed; set => Set(Entity.Exit_cruise_speed, value, v => Entity.Exit_cruise_speed = v, nameof(Exit_cruise_speed)); }
        public float Flow_HV_pct { get => Entity.Flow_HV_pct; set => Set(Entity.Flow_HV_pct, value, v => Entity.Flow_HV_pct = v, nameof(Flow_HV_pct)); }
        public float Flow_HV_pct_capconstr { get => Entity.Flow_HV_pct_capconstr; set => Set(Entity.Flow_HV_pct_capconstr, value, v => Entity.Flow_HV_pct_capconstr = v, nameof(Flow_HV_pct_capconstr)); }
        public float Flow_total { get => Entity.Flow_total; set => Set(Entity.Flow_total, value, v => Entity.Flow_total = v, nameof(Flow_total)); }
        public float Flow_total_capconstr { get => Entity.Flow_total_capconstr; set => Set(Entity.Flow_total_capconstr, value, v => Entity.Flow_total_capconstr = v, nameof(Flow_total_capconstr)); }
        public float Fuel_consumption_rate { get => Entity.Fuel_consumption_rate; set => Set(Entity.Fuel_consumption_rate, value, v => Entity.Fuel_consumption_rate = v, nameof(Fuel_consumption_rate)); }
        public float Fuel_consumption_total { get => Entity.Fuel_consumption_total; set => Set(Entity.Fuel_consumption_total, value, v => Entity.Fuel_consumption_total = v, nameof(Fuel_consumption_total)); }
        public float Hydrocarbons_rate { get => Entity.Hydrocarbons_rate; set => Set(Entity.Hydrocarbons_rate, value, v => Entity.Hydrocarbons_rate = v, nameof(Hydrocarbons_rate)); }
        public float Hydrocarbons_total { get => Entity.Hydrocarbons_total; set => Set(Entity.Hydrocarbons_total, value, v => Entity.Hydrocarbons_total = v, nameof(Hydrocarbons_total)); }
        public int Level_of_service { get => Entity.Level_of_service; set => Set(Entity.Level_of_service, value, v => Entity.Level_of_service = v, nameof(Level_of_service)); }
        public float Nox_rate { get => Entity.Nox_rate; set => Set(Entity.Nox_rate, value, v => Entity.Nox_rate = v, nameof(Nox_rate)); }
        public float Nox_total { get => Entity.Nox_total; set => Set(Entity.Nox_total, value, v => Entity.Nox_total = v, nameof(Nox_total)); }
        public float Operating_cost_rate { get => Entity.Operating_cost_rate; set => Set(Entity.Operating_cost_rate, value, v => Entity.Operating_cost_rate = v, nameof(Operating_cost_rate)); }
        public float Operating_cost_total { get => Entity.Operating_cost_total; set => Set(Entity.Operating_cost_total, value, v => Entity.Operating_cost_total = v, nameof(Operating_cost_total)); }
        public enumSILegOrientations Origin { get => (enumSILegOrientations)Entity.Origin; set => Set(Entity.Origin, (int)value, v => Entity.Origin = v, nameof(Origin)); }
        public float Platoon_ratio { get => Entity.Platoon_ratio; set => Set(Entity.Platoon_ratio, value, v => Entity.Platoon_ratio = v, nameof(Platoon_ratio)); }
        public float Practical_spare_capacity { get => Entity.Practical_spare_capacity; set => Set(Entity.Practical_spare_capacity, value, v => Entity.Practical_spare_capacity = v, nameof(Practical_spare_capacity)); }
        public float Proportion_queued { get => Entity.Proportion_queued; set => Set(Entity.Proportion_queued, value, v => Entity.Proportion_queued = v, nameof(Proportion_queued)); }
        public float Queue_dist_maxback_mean { get => Entity.Queue_dist_maxback_mean; set => Set(Entity.Queue_dist_maxback_mean, value, v => Entity.Queue_dist_maxback_mean = v, nameof(Queue_dist_maxback_mean)); }
        public float Queue_dist_maxback_percentile { get => Entity.Queue_dist_maxback_percentile; set => Set(Entity.Queue_dist_maxback_percentile, value, v => Entity.Queue_dist_maxback_percentile = v, nameof(Queue_dist_maxback_percentile)); }
        public float Queue_maxback_mean { get => Entity.Queue_maxback_mean; set => Set(Entity.Queue_maxback_mean, value, v => Entity.Queue_maxback_mean = v, nameof(Queue_maxback_mean)); }
        public float Queue_maxback_percentile { get => Entity.Queue_maxback_percentile; set => Set(Entity.Queue_maxback_percentile, value, v => Entity.Queue_maxback_percentile = v, nameof(Queue_maxback_percentile)); }
        public float Queue_storage_ratio_avg { get => Entity.Queue_storage_ratio_avg; set => Set(Entity.Queue_storage_ratio_avg, value, v => Entity.Queue_storage_ratio_avg = v, nameof(Queue_storage_ratio_avg)); }
        public float Queue_storage_ratio_percentile { get => Entity.Queue_storage_ratio_percentile; set => Set(Entity.Queue_storage_ratio_percentile, value, v => Entity.Queue_storage_ratio_percentile = v, nameof(Queue_storage_ratio_percentile)); }
        public float Running_speed { get => Entity.Running_speed; set => Set(Entity.Running_speed, value, v => Entity.Running_speed = v, nameof(Running_speed)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Stops_total { get => Entity.Stops_total; set => Set(Entity.Stops_total, value, v => Entity.Stops_total = v, nameof(Stops_total)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_distance_total { get => Entity.Travel_distance_total; set => Set(Entity.Travel_distance_total, value, v => Entity.Travel_distance_total = v, nameof(Travel_distance_total)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }
        public float Travel_time_total { get => Entity.Travel_time_total; set => Set(Entity.Travel_time_total, value, v => Entity.Travel_time_total = v, nameof(Travel_time_total)); }
        public int X1_flag { get => Entity.X1_flag; set => Set(Entity.X1_flag, value, v => Entity.X1_flag = v, nameof(X1_flag)); }
        public int Output_movement_vehicle_od_id { get => Entity.Output_movement_vehicle_od_id; set => Set(Entity.Output_movement_vehicle_od_id, value, v => Entity.Output_movement_vehicle_od_id = v, nameof(Output_movement_vehicle_od_id)); }
        public float Approach_negotiation_speed { get => Entity.Approach_negotiation_speed; set => Set(Entity.Approach_negotiation_speed, value, v => Entity.Approach_negotiation_speed = v, nameof(Approach_negotiation_speed)); }
        public int Arrival_flow_flag { get => Entity.Arrival_flow_flag; set => Set(Entity.Arrival_flow_flag, value, v => Entity.Arrival_flow_flag = v, nameof(Arrival_flow_flag)); }
        public float CongestionCoefficient { get => Entity.CongestionCoefficient; set => Set(Entity.CongestionCoefficient, value, v => Entity.CongestionCoefficient = v, nameof(CongestionCoefficient)); }
        public float Delay_control_average_worstlane { get => Entity.Delay_control_average_worstlane; set => Set(Entity.Delay_control_average_worstlane, value, v => Entity.Delay_control_average_worstlane = v, nameof(Delay_control_average_worstlane)); }
        public float Delay_control_average_worstmov { get => Entity.Delay_control_average_worstmov; set => Set(Entity.Delay_control_average_worstmov, value, v => Entity.Delay_control_average_worstmov = v, nameof(Delay_control_average_worstmov)); }
        public float Delay_control_total_persons { get => Entity.Delay_control_total_persons; set => Set(Entity.Delay_control_total_persons, value, v => Entity.Delay_control_total_persons = v, nameof(Delay_control_total_persons)); }
        public float Delay_control_total_veh { get => Entity.Delay_control_total_veh; set => Set(Entity.Delay_control_total_veh, value, v => Entity.Delay_control_total_veh = v, nameof(Delay_control_total_veh)); }
        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float DesiredSpeedProgram { get => Entity.DesiredSpeedProgram; set => Set(Entity.DesiredSpeedProgram, value, v => Entity.DesiredSpeedProgram = v, nameof(DesiredSpeedProgram)); }
        public int Effective_control { get => Entity.Effective_control; set => Set(Entity.Effective_control, value, v => Entity.Effective_control = v, nameof(Effective_control)); }
        public int Equivalent_AT { get => Entity.Equivalent_AT; set => Set(Entity.Equivalent_AT, value, v => Entity.Equivalent_AT = v, nameof(Equivalent_AT)); }
        public float Exit_negotiation_speed { get => Entity.Exit_negotiation_speed; set => Set(Entity.Exit_negotiation_speed, value, v => Entity.Exit_negotiation_speed = v, nameof(Exit_negotiation_speed)); }
        public float Flow_HV { get => Entity.Flow_HV; set => Set(Entity.Flow_HV, value, v => Entity.Flow_HV = v, nameof(Flow_HV)); }
        public float Flow_HV_capconstr { get => Entity.Flow_HV_capconstr; set => Set(Entity.Flow_HV_capconstr, value, v => Entity.Flow_HV_capconstr = v, nameof(Flow_HV_capconstr)); }
        public float Flow_LV { get => Entity.Flow_LV; set => Set(Entity.Flow_LV, value, v => Entity.Flow_LV = v, nameof(Flow_LV)); }
        public float Flow_LV_capconstr { get => Entity.Flow_LV_capconstr; set => Set(Entity.Flow_LV_capconstr, value, v => Entity.Flow_LV_capconstr = v, nameof(Flow_LV_capconstr)); }
        public float Gap_accept_blocked_time { get => Entity.Gap_accept_blocked_time; set => Set(Entity.Gap_accept_blocked_time, value, v => Entity.Gap_accept_blocked_time = v, nameof(Gap_accept_blocked_time)); }
        public float Gap_accept_cycle_time { get => Entity.Gap_accept_cycle_time; set => Set(Entity.Gap_accept_cycle_time, value, v => Entity.Gap_accept_cycle_time = v, nameof(Gap_accept_cycle_time)); }
        public float Gap_accept_unblocked_time { get => Entity.Gap_accept_unblocked_time; set => Set(Entity.Gap_accept_unblocked_time, value, v => Entity.Gap_accept_unblocked_time = v, nameof(Gap_accept_unblocked_time)); }
        public int Green_periods { get => Entity.Green_periods; set => Set(Entity.Green_periods, value, v => Entity.Green_periods = v, nameof(Green_periods)); }
        public bool Has_continuous_control { get => Entity.Has_continuous_control; set => Set(Entity.Has_continuous_control, value, v => Entity.Has_continuous_control = v, nameof(Has_continuous_control)); }
        public bool Has_giveway_control { get => Entity.Has_giveway_control; set => Set(Entity.Has_giveway_control, value, v => Entity.Has_giveway_control = v, nameof(Has_giveway_control)); }
        public bool Has_highangle_slip { get => Entity.Has_highangle_slip; set => Set(Entity.Has_highangle_slip, value, v => Entity.Has_highangle_slip = v, nameof(Has_highangle_slip)); }
        public bool Has_lowangle_slip { get => Entity.Has_lowangle_slip; set => Set(Entity.Has_lowangle_slip, value, v => Entity.Has_lowangle_slip = v, nameof(Has_lowangle_slip)); }
        public bool Has_signals_control { get => Entity.Has_signals_control; set => Set(Entity.Has_signals_control, value, v => Entity.Has_signals_control = v, nameof(Has_signals_control)); }
        public bool Has_stop_control { get => Entity.Has_stop_control; set => Set(Entity.Has_stop_control, value, v => Entity.Has_stop_control = v, nameof(Has_stop_control)); }
        public float Idling_time_average { get => Entity.Idling_time_average; set => Set(Entity.Idling_time_average, value, v => Entity.Idling_time_average = v, nameof(Idling_time_average)); }
        public float Minimum_delay { get => Entity.Minimum_delay; set => Set(Entity.Minimum_delay, value, v => Entity.Minimum_delay = v, nameof(Minimum_delay)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public float Perc_arriving_during_green { get => Entity.Perc_arriving_during_green; set => Set(Entity.Perc_arriving_during_green, value, v => Entity.Perc_arriving_during_green = v, nameof(Perc_arriving_during_green)); }
        public float Performance_index { get => Entity.Performance_index; set => Set(Entity.Performance_index, value, v => Entity.Performance_index = v, nameof(Performance_index)); }
        public float Queue_cycav_mean { get => Entity.Queue_cycav_mean; set => Set(Entity.Queue_cycav_mean, value, v => Entity.Queue_cycav_mean = v, nameof(Queue_cycav_mean)); }
        public float Queue_cycav_percentile { get => Entity.Queue_cycav_percentile; set => Set(Entity.Queue_cycav_percentile, value, v => Entity.Queue_cycav_percentile = v, nameof(Queue_cycav_percentile)); }
        public float Queue_dist_cycav_mean { get => Entity.Queue_dist_cycav_mean; set => Set(Entity.Queue_dist_cycav_mean, value, v => Entity.Queue_dist_cycav_mean = v, nameof(Queue_dist_cycav_mean)); }
        public float Queue_dist_cycav_percentile { get => Entity.Queue_dist_cycav_percentile; set => Set(Entity.Queue_dist_cycav_percentile, value, v => Entity.Queue_dist_cycav_percentile = v, nameof(Queue_dist_cycav_percentile)); }
        public float Queue_dist_greenstart_mean { get => Entity.Queue_dist_greenstart_mean; set => Set(Entity.Queue_dist_greenstart_mean, value, v => Entity.Queue_dist_greenstart_mean = v, nameof(Queue_dist_greenstart_mean)); }
        public float Queue_dist_greenstart_percentile { get => Entity.Queue_dist_greenstart_percentile; set => Set(Entity.Queue_dist_greenstart_percentile, value, v => Entity.Queue_dist_greenstart_percentile = v, nameof(Queue_dist_greenstart_percentile)); }
        public float Queue_greenstart_mean { get => Entity.Queue_greenstart_mean; set => Set(Entity.Queue_greenstart_mean, value, v => Entity.Queue_greenstart_mean = v, nameof(Queue_greenstart_mean)); }
        public float Queue_greenstart_percentile { get => Entity.Queue_greenstart_percentile; set => Set(Entity.Queue_greenstart_percentile, value, v => Entity.Queue_greenstart_percentile = v, nameof(Queue_greenstart_percentile)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }
        public float Travel_distance_stopline_average { get => Entity.Travel_distance_stopline_average; set => Set(Entity.Travel_distance_stopline_average, value, v => Entity.Travel_distance_stopline_average = v, nameof(Travel_distance_stopline_average)); }
        public float Travel_distance_stopline_total { get => Entity.Travel_distance_stopline_total; set => Set(Entity.Travel_distance_stopline_total, value, v => Entity.Travel_distance_stopline_total = v, nameof(Travel_distance_stopline_total)); }
        public float Travel_time_stopline_average { get => Entity.Travel_time_stopline_average; set => Set(Entity.Travel_time_stopline_average, value, v => Entity.Travel_time_stopline_average = v, nameof(Travel_time_stopline_average)); }
        public float Travel_time_stopline_total { get => Entity.Travel_time_stopline_total; set => Set(Entity.Travel_time_stopline_total, value, v => Entity.Travel_time_stopline_total = v, nameof(Travel_time_stopline_total)); }
        public float Unblocked_time_ratio { get => Entity.Unblocked_time_ratio; set => Set(Entity.Unblocked_time_ratio, value, v => Entity.Unblocked_time_ratio = v, nameof(Unblocked_time_ratio)); }

        internal Outputset _Outputset;

        public Outputset Outputset
        {
            get => _Outputset;
            set
            {
                if (_Outputset == value)
                    return;
                SendPropertyChanging();
                if (_Outputset != null)
                {
                    _Outputset.Entity.Output_movement_vehicle_ods.Remove(Entity);
                    _Outputset.Output_movement_vehicle_ods.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_movement_vehicle_ods.Add(this);
                    if (!value.Entity.Output_movement_vehicle_ods.Contains(Entity))
                        value.Entity.Output_movement_vehicle_ods.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }

        private HashSet<Output_movement_vehicle_od_mc> _Output_movement_vehicle_od_mcs;

        public HashSet<Output_movement_vehicle_od_mc> Output_movement_vehicle_od_mcs
        {
            get
            {
                if (_Output_movement_vehicle_od_mcs == null)
                {
                    _Output_movement_vehicle_od_mcs = new HashSet<Output_movement_vehicle_od_mc>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc childEntity in Entity.Output_movement_vehicle_od_mcs.ToList())
                        _Output_movement_vehicle_od_mcs.Add(new Output_movement_vehicle_od_mc(childEntity) { _Output_movement_vehicle_od = this });
                }
                return _Output_movement_vehicle_od_mcs;
            }
        }
    }
}
