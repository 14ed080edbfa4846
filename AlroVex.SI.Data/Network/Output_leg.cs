using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_leg : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_leg>
    {
        public Output_leg()
            : this(null)
        {
        }

        public Output_leg(AlroVex.SI.Entities.ProjectDB.Output_leg entity)
            : base(entity)
        {
        }

        public float Average_entry_lane_width { get => Entity.Average_entry_lane_width; set => Set(Entity.Average_entry_lane_width, value, v => Entity.Average_entry_lane_width = v, nameof(Average_entry_lane_width)); }
        public float Avg_num_of_cycles_to_depart { get => Entity.Avg_num_of_cycles_to_depart; set => Set(Entity.Avg_num_of_cycles_to_depart, value, v => Entity.Avg_num_of_cycles_to_depart = v, nameof(Avg_num_of_cycles_to_depart)); }
        public int Capacity_adj_flag_worstlane { get => Entity.Capacity_adj_flag_worstlane; set => Set(Entity.Capacity_adj_flag_worstlane, value, v => Entity.Capacity_adj_flag_worstlane = v, nameof(Capacity_adj_flag_worstlane)); }
        public float Capacity_adj_worstlane { get => Entity.Capacity_adj_worstlane; set => Set(Entity.Capacity_adj_worstlane, value, v => Entity.Capacity_adj_worstlane = v, nameof(Capacity_adj_worstlane)); }
        public float Carbon_dioxide_rate { get => Entity.Carbon_dioxide_rate; set => Set(Entity.Carbon_dioxide_rate, value, v => Entity.Carbon_dioxide_rate = v, nameof(Carbon_dioxide_rate)); }
        public float Carbon_dioxide_total { get => Entity.Carbon_dioxide_total; set => Set(Entity.Carbon_dioxide_total, value, v => Entity.Carbon_dioxide_total = v, nameof(Carbon_dioxide_total)); }
        public float Carbon_monoxide_rate { get => Entity.Carbon_monoxide_rate; set => Set(Entity.Carbon_monoxide_rate, value, v => Entity.Carbon_monoxide_rate = v, nameof(Carbon_monoxide_rate)); }
        public float Carbon_monoxide_total { get => Entity.Carbon_monoxide_total; set => Set(Entity.Carbon_monoxide_total, value, v => Entity.Carbon_monoxide_total = v, nameof(Carbon_monoxide_total)); }
        public float Circulating_flow { get => Entity.Circulating_flow; set => Set(Entity.Circulating_flow, value, v => Entity.Circulating_flow = v, nameof(Circulating_flow)); }
        public float Circulating_flow_pcu { get => Entity.Circulating_flow_pcu; set => Set(Entity.Circulating_flow_pcu, value, v => Entity.Circulating_flow_pcu = v, nameof(Circulating_flow_pcu)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Exiting_flow { get => Entity.Exiting_flow; set => Set(Entity.Exiting_flow, value, v => Entity.Exiting_flow = v, nameof(Exiting_flow)); }
        public float Exiting_flow_capconstr { get => Entity.Exiting_flow_capconstr; set => Set(Entity.Exiting_flow_capconstr, value, v => Entity.Exiting_flow_capconstr = v, nameof(Exiting_flow_capconstr)); }
        public float Extra_bunching { get => Entity.Extra_bunching; set => Set(Entity.Extra_bunching, value, v => Entity.Extra_bunching = v, nameof(Extra_bunching)); }
        public int Extra_bunching_flag { get => Entity.Extra_bunching_flag; set => Set(Entity.Extra_bunching_flag, value, v => Entity.Extra_bunching_flag = v, nameof(Extra_bunching_flag)); }
        public float Flow_HV_pct { get => Entity.Flow_HV_pct; set => Set(Entity.Flow_HV_pct, value, v => Entity.Flow_HV_pct = v, nameof(Flow_HV_pct)); }
        public float Flow_HV_pct_capconstr { get => Entity.Flow_HV_pct_capconstr; set => Set(Entity.Flow_HV_pct_capconstr, value, v => Entity.Flow_HV_pct_capconstr = v, nameof(Flow_HV_pct_capconstr)); }
        public float Flow_total { get => Entity.Flow_total; set => Set(Entity.Flow_total, value, v => Entity.Flow_total = v, nameof(Flow_total)); }
        public float Flow_total_capconstr { get => Entity.Flow_total_capconstr; set => Set(Entity.Flow_total_capconstr, value, v => Entity.Flow_total_capconstr = v, nameof(Flow_total_capconstr)); }
        public float Fuel_consumption_rate { get => Entity.Fuel_consumption_rate; set => Set(Entity.Fuel_consumption_rate, value, v => Entity.Fuel_consumption_rate = v, nameof(Fuel_consumption_rate)); }
        public float Fuel_consumption_total { get => Entity.Fuel_consumption_total; set => Set(Entity.Fuel_consumption_total, value, v => Entity.Fuel_consumption_total = v, nameof(Fuel_consumption_total)); }
        public float Hydrocarbons_rate { get => Entity.Hydrocarbons_rate; set => Set(Entity.Hydrocarbons_rate, value, v => Entity.Hydrocarbons_rate = v, nameof(Hydrocarbons_rate)); }
        public float Hydrocarbons_total { get => Entity.Hydrocarbons_total; set => Set(Entity.Hydrocarbons_total, value, v => Entity.Hydrocarbons_total = v, nameof(Hydrocarbons_total)); }
        public float Inscribed_diameter { get => Entity.Inscribed_diameter; set => Set(Entity.Inscribed_diameter, value, v => Entity.Inscribed_diameter = v, nameof(Inscribed_diameter)); }
        public int Level_of_service { get => Entity.Level_of_service; set => Set(Entity.Level_of_service, value, v => Entity.Level_of_service = v, nameof(Level_of_service)); }
        public float Net_inflow { get => Entity.Net_inflow; set => Set(Entity.Net_inflow, value, v => Entity.Net_inflow = v, nameof(Net_inflow)); }
        public float Net_inflow_capconstr { get => Entity.Net_inflow_capconstr; set => Set(Entity.Net_inflow_capconstr, value, v => Entity.Net_inflow_capconstr = v, nameof(Net_inflow_capconstr)); }
        public float Nox_rate { get => Entity.Nox_rate; set => Set(Entity.Nox_rate, value, v => Entity.Nox_rate = v, nameof(Nox_rate)); }
        public float Nox_total { get => Entity.Nox_total; set => Set(Entity.Nox_total, value, v => Entity.Nox_total = v, nameof(Nox_total)); }
        public int Num_entry_lanes { get => Entity.Num_entry_lanes; set => Set(Entity.Num_entry_lanes, value, v => Entity.Num_entry_lanes = v, nameof(Num_entry_lanes)); }
        public float Operating_cost_rate { get => Entity.Operating_cost_rate; set => Set(Entity.Operating_cost_rate, value, v => Entity.Operating_cost_rate = v, nameof(Operating_cost_rate)); }
        public float Operating_cost_total { get => Entity.Operating_cost_total; set => Set(Entity.Operating_cost_total, value, v => Entity.Operating_cost_total = v, nameof(Operating_cost_total)); }
        public enumSILegOrientations Orientation { get => (enumSILegOrientations)Entity.Orientation; set => Set(Entity.Orientation, (int)value, v => Entity.Orientation = v, nameof(Orientation)); }
        public float Prop_queued_upstr_signal { get => Entity.Prop_queued_upstr_signal; set => Set(Entity.Prop_queued_upstr_signal, value, v => Entity.Prop_queued_upstr_signal = v, nameof(Prop_queued_upstr_signal)); }
        public int Prop_queued_upstr_signal_flag { get => Entity.Prop_queued_upstr_signal_flag; set => Set(Entity.Prop_queued_upstr_signal_flag, value, v => Entity.Prop_queued_upstr_signal_flag = v, nameof(Prop_queued_upstr_signal_flag)); }
        public float Proportion_queued { get => Entity.Proportion_queued; set => Set(Entity.Proportion_queued, value, v => Entity.Proportion_queued = v, nameof(Proportion_queued)); }
        public float Queue_cycav_mean { get => Entity.Queue_cycav_mean; set => Set(Entity.Queue_cycav_mean, value, v => Entity.Queue_cycav_mean = v, nameof(Queue_cycav_mean)); }
        public float Queue_cycav_percentile { get => Entity.Queue_cycav_percentile; set => Set(Entity.Queue_cycav_percentile, value, v => Entity.Queue_cycav_percentile = v, nameof(Queue_cycav_percentile)); }
        public float Queue_dist_cycav_mean { get => Entity.Queue_dist_cycav_mean; set => Set(Entity.Queue_dist_cycav_mean, value, v => Entity.Queue_dist_cycav_mean = v, nameof(Queue_dist_cycav_mean)); }
        public float Queue_dist_cycav_percentile { get => Entity.Queue_dist_cycav_percentile; set => Set(Entity.Queue_dist_cycav_percentile, value, v => Entity.Queue_dist_cycav_percentile = v, nameof(Queue_dist_cycav_percentile)); }
        public float Queue_dist_greenstart_mean { get => Entity.Queue_dist_greenstart_mean; set => Set(Entity.Queue_dist_greenstart_mean, value, v => Entity.Queue_dist_greenstart_mean = v, nameof(Queue_dist_greenstart_mean)); }
        public float Queue_dist_greenstart_percentile { get => Entity.Queue_dist_greenstart_percentile; set => Set(Entity.Queue_dist_greenstart_percentile, value, v => Entity.Queue_dist_greenstart_percentile = v, nameof(Queue_dist_greenstart_percentile)); }
        public float Queue_dist_maxback_mean { get => Entity.Queue_dist_maxback_mean; set => Set(Entity.Queue_dist_maxback_mean, value, v => Entity.Queue_dist_maxback_mean = v, nameof(Queue_dist_maxback_mean)); }
        public float Queue_dist_maxback_percentile { get => Entity.Queue_dist_maxback_percentile; set => Set(Entity.Queue_dist_maxback_percentile, value, v => Entity.Queue_dist_maxback_percentile = v, nameof(Queue_dist_maxback_percentile)); }
        public float Queue_greenstart_mean { get => Entity.Queue_greenstart_mean; set => Set(Entity.Queue_greenstart_mean, value, v => Entity.Queue_greenstart_mean = v, nameof(Queue_greenstart_mean)); }
        public float Queue_greenstart_percentile { get => Entity.Queue_greenstart_percentile; set => Set(Entity.Queue_greenstart_percentile, value, v => Entity.Queue_greenstart_percentile = v, nameof(Queue_greenstart_percentile)); }
        public float Queue_maxback_mean { get => Entity.Queue_maxback_mean; set => Set(Entity.Queue_maxback_mean, value, v => Entity.Queue_maxback_mean = v, nameof(Queue_maxback_mean)); }
        public float Queue_maxback_percentile { get => Entity.Queue_maxback_percentile; set => Set(Entity.Queue_maxback_percentile, value, v => Entity.Queue_maxback_percentile = v, nameof(Queue_maxback_percentile)); }
        public float Queue_storage_ratio_avg { get => Entity.Queue_storage_ratio_avg; set => Set(Entity.Queue_storage_ratio_avg, value, v => Entity.Queue_storage_ratio_avg = v, nameof(Queue_storage_ratio_avg)); }
        public float Queue_storage_ratio_percentile { get => Entity.Queue_storage_ratio_percentile; set => Set(Entity.Queue_storage_ratio_percentile, value, v => Entity.Queue_storage_ratio_percentile = v, nameof(Queue_storage_ratio_percentile)); }
        public float Rou_exit_peds_conflict_zone_len { get => Entity.Rou_exit_peds_conflict_zone_len; set => Set(Entity.Rou_exit_peds_conflict_zone_len, value, v => Entity.Rou_exit_peds_conflict_zone_len = v, nameof(Rou_exit_peds_conflict_zone_len)); }
        public float Rou_exit_peds_crit_gap { get => Entity.Rou_exit_peds_crit_gap; set => Set(Entity.Rou_exit_peds_crit_gap, value, v => Entity.Rou_exit_peds_crit_gap = v, nameof(Rou_exit_peds_crit_gap)); }
        public float Rou_exit_peds_followup_hdwy { get => Entity.Rou_exit_peds_followup_hdwy; set => Set(Entity.Rou_exit_peds_followup_hdwy, value, v => Entity.Rou_exit_peds_followup_hdwy = v, nameof(Rou_exit_peds_followup_hdwy)); }
        public float Rou_exit_peds_lane_capacity { get => Entity.Rou_exit_peds_lane_capacity; set => Set(Entity.Rou_exit_peds_lane_capacity, value, v => Entity.Rou_exit_peds_lane_capacity = v, nameof(Rou_exit_peds_lane_capacity)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Total_lane_changes { get => Entity.Total_lane_changes; set => Set(Entity.Total_lane_changes, value, v => Entity.Total_lane_changes = v, nameof(Total_lane_changes)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public int Output_leg_id { get => Entity.Output_leg_id; set => Set(Entity.Output_leg_id, value, v => Entity.Output_leg_id = v, nameof(Output_leg_id)); }
        public int Arrival_flow_flag { get => Entity.Arrival_flow_flag; set => Set(Entity.Arrival_flow_flag, value, v => Entity.Arrival_flow_flag = v, nameof(Arrival_flow_flag)); }
        public float Avg_veh_length { get => Entity.Avg_veh_length; set => Set(Entity.Avg_veh_length, value, v => Entity.Avg_veh_length = v, nameof(Avg_veh_length)); }
        public float Capacity_effective { get => Entity.Capacity_effective; set => Set(Entity.Capacity_effective, value, v => Entity.Capacity_effective = v, nameof(Capacity_effective)); }
        public float Capacity_lane_total { get => Entity.Capacity_lane_total; set => Set(Entity.Capacity_lane_total, value, v => Entity.Capacity_lane_total = v, nameof(Capacity_lane_total)); }
        public float Capacity_mov_total { get => Entity.Capacity_mov_total; set => Set(Entity.Capacity_mov_total, value, v => Entity.Capacity_mov_total = v, nameof(Capacity_mov_total)); }
        public float CongestionCoefficient { get => Entity.CongestionCoefficient; set => Set(Entity.CongestionCoefficient, value, v => Entity.CongestionCoefficient = v, nameof(CongestionCoefficient)); }
        public float Delay_control_average_worstlane { get => Entity.Delay_control_average_worstlane; set => Set(Entity.Delay_control_average_worstlane, value, v => Entity.Delay_control_average_worstlane = v, nameof(Delay_control_average_worstlane)); }
        public float Delay_control_average_worstmov { get => Entity.Delay_control_average_worstmov; set => Set(Entity.Delay_control_average_worstmov, value, v => Entity.Delay_control_average_worstmov = v, nameof(Delay_control_average_worstmov)); }
        public float Delay_control_total { get => Entity.Delay_control_total; set => Set(Entity.Delay_control_total, value, v => Entity.Delay_control_total = v, nameof(Delay_control_total)); }
        public float Delay_geometric { get => Entity.Delay_geometric; set => Set(Entity.Delay_geometric, value, v => Entity.Delay_geometric = v, nameof(Delay_geometric)); }
        public float Delay_stopline_average { get => Entity.Delay_stopline_average; set => Set(Entity.Delay_stopline_average, value, v => Entity.Delay_stopline_average = v, nameof(Delay_stopline_average)); }
        public float Density { get => Entity.Density; set => Set(Entity.Density, value, v => Entity.Density = v, nameof(Density)); }
        public float Density_pcu { get => Entity.Density_pcu; set => Set(Entity.Density_pcu, value, v => Entity.Density_pcu = v, nameof(Density_pcu)); }
        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float DesiredSpeedProgram { get => Entity.DesiredSpeedProgram; set => Set(Entity.DesiredSpeedProgram, value, v => Entity.DesiredSpeedProgram = v, nameof(DesiredSpeedProgram)); }
        public float FHWA_capacity_zero_circ_flow { get => Entity.FHWA_capacity_zero_circ_flow; set => Set(Entity.FHWA_capacity_zero_circ_flow, value, v => Entity.FHWA_capacity_zero_circ_flow = v, nameof(FHWA_capacity_zero_circ_flow)); }
        public float Flow_HV { get => Entity.Flow_HV; set => Set(Entity.Flow_HV, value, v => Entity.Flow_HV = v, nameof(Flow_HV)); }
        public float Flow_HV_capconstr { get => Entity.Flow_HV_capconstr; set => Set(Entity.Flow_HV_capconstr, value, v => Entity.Flow_HV_capconstr = v, nameof(Flow_HV_capconstr)); }
        public float Flow_LV { get => Entity.Flow_LV; set => Set(Entity.Flow_LV, value, v => Entity.Flow_LV = v, nameof(Flow_LV)); }
        public float Flow_LV_capconstr { get => Entity.Flow_LV_capconstr; set => Set(Entity.Flow_LV_capconstr, value, v => Entity.Flow_LV_capconstr = v, nameof(Flow_LV_capconstr)); }
        public float Headway { get => Entity.Headway; set => Set(Entity.Headway, value, v => Entity.Headway = v, nameof(Headway)); }
        public float Idling_time_average { get => Entity.Idling_time_average; set => Set(Entity.Idling_time_average, value, v => Entity.Idling_time_average = v, nameof(Idling_time_average)); }
        public int LOS_density { get => Entity.LOS_density; set => Set(Entity.LOS_density, value, v => Entity.LOS_density = v, nameof(LOS_density)); }
        public int Level_of_service_worstlane { get => Entity.Level_of_service_worstlane; set => Set(Entity.Level_of_service_worstlane, value, v => Entity.Level_of_service_worstlane = v, nameof(Level_of_service_worstlane)); }
        public int Level_of_service_worstmov { get => Entity.Level_of_service_worstmov; set => Set(Entity.Level_of_service_worstmov, value, v => Entity.Level_of_service_worstmov = v, nameof(Level_of_service_worstmov)); }
        public float Net_outflow { get => Entity.Net_outflow; set => Set(Entity.Net_outflow, value, v => Entity.Net_outflow = v, nameof(Net_outflow)); }
        public float Net_outflow_capconstr { get => Entity.Net_outflow_capconstr; set => Set(Entity.Net_outflow_capconstr, value, v => Entity.Net_outflow_capconstr = v, nameof(Net_outflow_capconstr)); }
        public float Occupancy_time { get => Entity.Occupancy_time; set => Set(Entity.Occupancy_time, value, v => Entity.Occupancy_time = v, nameof(Occupancy_time)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public float Performance_index { get => Entity.Performance_index; set => Set(Entity.Performance_index, value, v => Entity.Performance_index = v, nameof(Performance_index)); }
        public int Platoonmode_type { get => Entity.Platoonmode_type; set => Set(Entity.Platoonmode_type, value, v => Entity.Platoonmode_type = v, nameof(Platoonmode_type)); }
        public float Prob_blockage { get => Entity.Prob_blockage; set => Set(Entity.Prob_blockage, value, v => Entity.Prob_blockage = v, nameof(Prob_blockage)); }
        public float Space_occupancy_ratio { get => Entity.Space_occupancy_ratio; set => Set(Entity.Space_occupancy_ratio, value, v => Entity.Space_occupancy_ratio = v, nameof(Space_occupancy_ratio)); }
        public float Space_time { get => Entity.Space_time; set => Set(Entity.Space_time, value, v => Entity.Space_time = v, nameof(Space_time)); }
        public float Spacing { get => Entity.Spacing; set => Set(Entity.Spacing, value, v => Entity.Spacing = v, nameof(Spacing)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float Stops_total { get => Entity.Stops_total; set => Set(Entity.Stops_total, value, v => Entity.Stops_total = v, nameof(Stops_total)); }
        public float Time_occupancy_ratio { get => Entity.Time_occupancy_ratio; set => Set(Entity.Time_occupancy_ratio, value, v => Entity.Time_occupancy_ratio = v, nameof(Time_occupancy_ratio)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_distance_total { get => Entity.Travel_distance_total; set => Set(Entity.Travel_distance_total, value, v => Entity.Travel_distance_total = v, nameof(Travel_distance_total)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }
        public float Travel_time_total { get => Entity.Travel_time_total; set => Set(Entity.Travel_time_total, value, v => Entity.Travel_time_total = v, nameof(Travel_time_total)); }
        public float Uninterrupted_speed { get => Entity.Uninterrupted_speed; set => Set(Entity.Uninterrupted_speed, value, v => Entity.Uninterrupted_speed = v, nameof(Uninterrupted_speed)); }
        public float Uninterrupted_travel_delay { get => Entity.Uninterrupted_travel_delay; set => Set(Entity.Uninterrupted_travel_delay, value, v => Entity.Uninterrupted_travel_delay = v, nameof(Uninterrupted_travel_delay)); }
        public int X1_flag { get => Entity.X1_flag; set => Set(Entity.X1_flag, value, v => Entity.X1_flag = v, nameof(X1_flag)); }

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
                    _Outputset.Entity.Output_legs.Remove(Entity);
                    _Outputset.Output_legs.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_legs.Add(this);
                    if (!value.Entity.Output_legs.Contains(Entity))
                        value.Entity.Output_legs.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }

        private HashSet<Output_circulating_lane> _Output_circulating_lanes;

        public HashSet<Output_circulating_lane> Output_circulating_lanes
        {
            get
            {
                if (_Output_circulating_lanes == null)
                {
                    _Output_circulating_lanes = new HashSet<Output_circulating_lane>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_circulating_lane childEntity in Entity.Output_circulating_lanes.ToList())
                        _Output_circulating_lanes.Add(new Output_circulating_lane(childEntity) { _Output_leg = this });
                }
                return _Output_circulating_lanes;
            }
        }

        private HashSet<Output_lane> _Output_lanes;

        public HashSet<Output_lane> Output_lanes
        {
            get
            {
                if (_Output_lanes == null)
                {
                    _Output_lanes = new HashSet<Output_lane>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_lane childEntity in Entity.Output_lanes.ToList())
                        _Output_lanes.Add(new Output_lane(childEntity) { _Output_leg = this });
                }
                return _Output_lanes;
            }
        }

        private HashSet<Output_lane_exit> _Output_lane_exits;

        public HashSet<Output_lane_exit> Output_lane_exits
        {
            get
            {
                if (_Output_lane_exits == null)
                {
                    _Output_lane_exits = new HashSet<Output_lane_exit>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_lane_exit childEntity in Entity.Output_lane_exits.ToList())
                        _Output_lane_exits.Add(new Output_lane_exit(childEntity) { _Output_leg = this });
                }
                return _Output_lane_exits;
            }
        }

        private HashSet<Output_leg_mc> _Output_leg_mcs;

        public HashSet<Output_leg_mc> Output_leg_mcs
        {
            get
            {
                if (_Output_leg_mcs == null)
                {
                    _Output_leg_mcs = new HashSet<Output_leg_mc>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_leg_mc childEntity in Entity.Output_leg_mcs.ToList())
                        _Output_leg_mcs.Add(new Output_leg_mc(childEntity) { _Output_leg = this });
                }
                return _Output_leg_mcs;
            }
        }
    }
}
