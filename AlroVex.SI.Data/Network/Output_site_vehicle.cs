using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_site_vehicle : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_site_vehicle>
    {
        public Output_site_vehicle()
            : this(null)
        {
        }

        public Output_site_vehicle(AlroVex.SI.Entities.ProjectDB.Output_site_vehicle entity)
            : base(entity)
        {
        }

        public float Avg_num_of_cycles_to_depart { get => Entity.Avg_num_of_cycles_to_depart; set => Set(Entity.Avg_num_of_cycles_to_depart, value, v => Entity.Avg_num_of_cycles_to_depart = v, nameof(Avg_num_of_cycles_to_depart)); }
        public float Capacity_effective { get => Entity.Capacity_effective; set => Set(Entity.Capacity_effective, value, v => Entity.Capacity_effective = v, nameof(Capacity_effective)); }
        public float Carbon_dioxide_rate { get => Entity.Carbon_dioxide_rate; set => Set(Entity.Carbon_dioxide_rate, value, v => Entity.Carbon_dioxide_rate = v, nameof(Carbon_dioxide_rate)); }
        public float Carbon_dioxide_total { get => Entity.Carbon_dioxide_total; set => Set(Entity.Carbon_dioxide_total, value, v => Entity.Carbon_dioxide_total = v, nameof(Carbon_dioxide_total)); }
        public float Carbon_monoxide_rate { get => Entity.Carbon_monoxide_rate; set => Set(Entity.Carbon_monoxide_rate, value, v => Entity.Carbon_monoxide_rate = v, nameof(Carbon_monoxide_rate)); }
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
        public float DiffDelayControlAveragePct { get => Entity.DiffDelayControlAveragePct; set => Set(Entity.DiffDelayControlAveragePct, value, v => Entity.DiffDelayControlAveragePct = v, nameof(DiffDelayControlAveragePct)); }
        public float DiffDelayControlAveragePctFinal { get => Entity.DiffDelayControlAveragePctFinal; set => Set(Entity.DiffDelayControlAveragePctFinal, value, v => Entity.DiffDelayControlAveragePctFinal = v, nameof(DiffDelayControlAveragePctFinal)); }
        public float DiffDelayControlAveragePctPrev { get => Entity.DiffDelayControlAveragePctPrev; set => Set(Entity.DiffDelayControlAveragePctPrev, value, v => Entity.DiffDelayControlAveragePctPrev = v, nameof(DiffDelayControlAveragePctPrev)); }
        public float DiffDelayControlAveragePctPrev2 { get => Entity.DiffDelayControlAveragePctPrev2; set => Set(Entity.DiffDelayControlAveragePctPrev2, value, v => Entity.DiffDelayControlAveragePctPrev2 = v, nameof(DiffDelayControlAveragePctPrev2)); }
        public float DiffSpeedEfficiencyPct { get => Entity.DiffSpeedEfficiencyPct; set => Set(Entity.DiffSpeedEfficiencyPct, value, v => Entity.DiffSpeedEfficiencyPct = v, nameof(DiffSpeedEfficiencyPct)); }
        public float DiffSpeedEfficiencyPctFinal { get => Entity.DiffSpeedEfficiencyPctFinal; set => Set(Entity.DiffSpeedEfficiencyPctFinal, value, v => Entity.DiffSpeedEfficiencyPctFinal = v, nameof(DiffSpeedEfficiencyPctFinal)); }
        public float DiffSpeedEfficiencyPctPrev { get => Entity.DiffSpeedEfficiencyPctPrev; set => Set(Entity.DiffSpeedEfficiencyPctPrev, value, v => Entity.DiffSpeedEfficiencyPctPrev = v, nameof(DiffSpeedEfficiencyPctPrev)); }
        public float DiffSpeedEfficiencyPctPrev2 { get => Entity.DiffSpeedEfficiencyPctPrev2; set => Set(Entity.DiffSpeedEfficiencyPctPrev2, value, v => Entity.DiffSpeedEfficiencyPctPrev2 = v, nameof(DiffSpeedEfficiencyPctPrev2)); }
        public float Flow_HV_pct { get => Entity.Flow_HV_pct; set => Set(Entity.Flow_HV_pct, value, v => Entity.Flow_HV_pct = v, nameof(Flow_HV_pct)); }
        public float Flow_HV_pct_capconstr { get => Entity.Flow_HV_pct_capconstr; set => Set(Entity.Flow_HV_pct_capconstr, value, v => Entity.Flow_HV_pct_capconstr = v, nameof(Flow_HV_pct_capconstr)); }
        public float Flow_total { get => Entity.Flow_total; set => Set(Entity.Flow_total, value, v => Entity.Flow_total = v, nameof(Flow_total)); }
        public float Flow_total_capconstr { get => Entity.Flow_total_capconstr; set => Set(Entity.Flow_total_capconstr, value, v => Entity.Flow_total_capconstr = v, nameof(Flow_total_capconstr)); }
        public float Fuel_consumption_rate { get => Entity.Fuel_consumption_rate; set => Set(Entity.Fuel_consumption_rate, value, v => Entity.Fuel_consumption_rate = v, nameof(Fuel_consumption_rate)); }
        public float Fuel_consumption_total { get => Entity.Fuel_consumption_total; set => Set(Entity.Fuel_consumption_total, value, v => Entity.Fuel_consumption_total = v, nameof(Fuel_consumption_total)); }
        public float Hydrocarbons_rate { get => Entity.Hydrocarbons_rate; set => Set(Entity.Hydrocarbons_rate, value, v => Entity.Hydrocarbons_rate = v, nameof(Hydrocarbons_rate)); }
        public float Hydrocarbons_total { get => Entity.Hydrocarbons_total; set => Set(Entity.Hydrocarbons_total, value, v => Entity.Hydrocarbons_total = v, nameof(Hydrocarbons_total)); }
        public float Idling_time_average { get => Entity.Idling_time_average; set => Set(Entity.Idling_time_average, value, v => Entity.Idling_time_average = v, nameof(Idling_time_average)); }
        public int Level_of_service { get => Entity.Level_of_service; set => Set(Entity.Level_of_service, value, v => Entity.Level_of_service = v, nameof(Level_of_service)); }
        public float Max_subit_dx_percent { get => Entity.Max_subit_dx_percent; set => Set(Entity.Max_subit_dx_percent, value, v => Entity.Max_subit_dx_percent = v, nameof(Max_subit_dx_percent)); }
        public float Max_subit_dx_percent_prev { get => Entity.Max_subit_dx_percent_prev; set => Set(Entity.Max_subit_dx_percent_prev, value, v => Entity.Max_subit_dx_percent_prev = v, nameof(Max_subit_dx_percent_prev)); }
        public float Max_subit_dx_percent_prev2 { get => Entity.Max_subit_dx_percent_prev2; set => Set(Entity.Max_subit_dx_percent_prev2, value, v => Entity.Max_subit_dx_percent_prev2 = v, nameof(Max_subit_dx_percent_prev2)); }
        public int Max_SubIterations { get => Entity.Max_SubIterations; set => Set(Entity.Max_SubIterations, value, v => Entity.Max_SubIterations = v, nameof(Max_SubIterations)); }
        public float Max_timit_dx_percent { get => Entity.Max_timit_dx_percent; set => Set(Entity.Max_timit_dx_percent, value, v => Entity.Max_timit_dx_percent = v, nameof(Max_timit_dx_percent)); }
        public float Max_timit_dx_percent_prev { get => Entity.Max_timit_dx_percent_prev; set => Set(Entity.Max_timit_dx_percent_prev, value, v => Entity.Max_timit_dx_percent_prev = v, nameof(Max_timit_dx_percent_prev)); }
        public float Max_timit_dx_percent_prev2 { get => Entity.Max_timit_dx_percent_prev2; set => Set(Entity.Max_timit_dx_percent_prev2, value, v => Entity.Max_timit_dx_percent_prev2 = v, nameof(Max_timit_dx_percent_prev2)); }
        public int Max_TimIterations { get => Entity.Max_TimIterations; set => Set(Entity.Max_TimIterations, value, v => Entity.Max_TimIterations = v, nameof(Max_TimIterations)); }
        public float MaxDxPct { get => Entity.MaxDxPct; set => Set(Entity.MaxDxPct, value, v => Entity.MaxDxPct = v, nameof(MaxDxPct)); }
        public float MaxDxPctFinal { get => Entity.MaxDxPctFinal; set => Set(Entity.MaxDxPctFinal, value, v => Entity.MaxDxPctFinal = v, nameof(MaxDxPctFinal)); }
        public float MaxDxPctPrev { get => Entity.MaxDxPctPrev; set => Set(Entity.MaxDxPctPrev, value, v => Entity.MaxDxPctPrev = v, nameof(MaxDxPctPrev)); }
        public float MaxDxPctPrev2 { get => Entity.MaxDxPctPrev2; set => Set(Entity.MaxDxPctPrev2, value, v => Entity.MaxDxPctPrev2 = v, nameof(MaxDxPctPrev2)); }
        public float Model_flowcap_vari_index { get => Entity.Model_flowcap_vari_index; set => Set(Entity.Model_flowcap_vari_index, value, v => Entity.Model_flowcap_vari_index = v, nameof(Model_flowcap_vari_index)); }
        public float Model_timing_vari_index { get => Entity.Model_timing_vari_index; set => Set(Entity.Model_timing_vari_index, value, v => Entity.Model_timing_vari_index = v, nameof(Model_timing_vari_index)); }
        public float Nox_rate { get => Entity.Nox_rate; set => Set(Entity.Nox_rate, value, v => Entity.Nox_rate = v, nameof(Nox_rate)); }
        public float Nox_total { get => Entity.Nox_total; set => Set(Entity.Nox_total, value, v => Entity.Nox_total = v, nameof(Nox_total)); }
        public float Operating_cost_rate { get => Entity.Operating_cost_rate; set => Set(Entity.Operating_cost_rate, value, v => Entity.Operating_cost_rate = v, nameof(Operating_cost_rate)); }
        public float Operating_cost_total { get => Entity.Operating_cost_total; set => Set(Entity.Operating_cost_total, value, v => Entity.Operating_cost_total = v, nameof(Operating_cost_total)); }
        public float Performance_index { get => Entity.Performance_index; set => Set(Entity.Performance_index, value, v => Entity.Performance_index = v, nameof(Performance_index)); }
        public float Practical_spare_capacity { get => Entity.Practical_spare_capacity; set => Set(Entity.Practical_spare_capacity, value, v => Entity.Practical_spare_capacity = v, nameof(Practical_spare_capacity)); }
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
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Stops_total { get => Entity.Stops_total; set => Set(Entity.Stops_total, value, v => Entity.Stops_total = v, nameof(Stops_total)); }
        public int SubIterationsCount { get => Entity.SubIterationsCount; set => Set(Entity.SubIterationsCount, value, v => Entity.SubIterationsCount = v, nameof(SubIterationsCount)); }
        public int TimIterationsCount { get => Entity.TimIterationsCount; set => Set(Entity.TimIterationsCount, value, v => Entity.TimIterationsCount = v, nameof(TimIterationsCount)); }
        public float Travel_distance_total { get => Entity.Travel_distance_total; set => Set(Entity.Travel_distance_total, value, v => Entity.Travel_distance_total = v, nameof(Travel_distance_total)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_total { get => Entity.Travel_time_total; set => Set(Entity.Travel_time_total, value, v => Entity.Travel_time_total = v, nameof(Travel_time_total)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }
        public int Output_site_vehicle_id { get => Entity.Output_site_vehicle_id; set => Set(Entity.Output_site_vehicle_id, value, v => Entity.Output_site_vehicle_id = v, nameof(Output_site_vehicle_id)); }
        public int Capacity_adj_flag_worstlane { get => Entity.Capacity_adj_flag_worstlane; set => Set(Entity.Capacity_adj_flag_worstlane, value, v => Entity.Capacity_adj_flag_worstlane = v, nameof(Capacity_adj_flag_worstlane)); }
        public float Capacity_adj_worstlane { get => Entity.Capacity_adj_worstlane; set => Set(Entity.Capacity_adj_worstlane, value, v => Entity.Capacity_adj_worstlane = v, nameof(Capacity_adj_worstlane)); }
        public float Capacity_lane_total { get => Entity.Capacity_lane_total; set => Set(Entity.Capacity_lane_total, value, v => Entity.Capacity_lane_total = v, nameof(Capacity_lane_total)); }
        public float Capacity_mov_total { get => Entity.Capacity_mov_total; set => Set(Entity.Capacity_mov_total, value, v => Entity.Capacity_mov_total = v, nameof(Capacity_mov_total)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float DesiredSpeedProgram { get => Entity.DesiredSpeedProgram; set => Set(Entity.DesiredSpeedProgram, value, v => Entity.DesiredSpeedProgram = v, nameof(DesiredSpeedProgram)); }
        public float Flow_HV { get => Entity.Flow_HV; set => Set(Entity.Flow_HV, value, v => Entity.Flow_HV = v, nameof(Flow_HV)); }
        public float Flow_HV_capconstr { get => Entity.Flow_HV_capconstr; set => Set(Entity.Flow_HV_capconstr, value, v => Entity.Flow_HV_capconstr = v, nameof(Flow_HV_capconstr)); }
        public float Flow_LV { get => Entity.Flow_LV; set => Set(Entity.Flow_LV, value, v => Entity.Flow_LV = v, nameof(Flow_LV)); }
        public float Flow_LV_capconstr { get => Entity.Flow_LV_capconstr; set => Set(Entity.Flow_LV_capconstr, value, v => Entity.Flow_LV_capconstr = v, nameof(Flow_LV_capconstr)); }
        public int Level_of_service_av_int_delay { get => Entity.Level_of_service_av_int_delay; set => Set(Entity.Level_of_service_av_int_delay, value, v => Entity.Level_of_service_av_int_delay = v, nameof(Level_of_service_av_int_delay)); }
        public int Level_of_service_worstlane { get => Entity.Level_of_service_worstlane; set => Set(Entity.Level_of_service_worstlane, value, v => Entity.Level_of_service_worstlane = v, nameof(Level_of_service_worstlane)); }
        public int Level_of_service_worstmov { get => Entity.Level_of_service_worstmov; set => Set(Entity.Level_of_service_worstmov, value, v => Entity.Level_of_service_worstmov = v, nameof(Level_of_service_worstmov)); }
        public float Max_subit_capacity_diff { get => Entity.Max_subit_capacity_diff; set => Set(Entity.Max_subit_capacity_diff, value, v => Entity.Max_subit_capacity_diff = v, nameof(Max_subit_capacity_diff)); }
        public float Max_subit_capacity_percent { get => Entity.Max_subit_capacity_percent; set => Set(Entity.Max_subit_capacity_percent, value, v => Entity.Max_subit_capacity_percent = v, nameof(Max_subit_capacity_percent)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }
        public float Travel_time_total_at_desired_speed { get => Entity.Travel_time_total_at_desired_speed; set => Set(Entity.Travel_time_total_at_desired_speed, value, v => Entity.Travel_time_total_at_desired_speed = v, nameof(Travel_time_total_at_desired_speed)); }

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
                    _Outputset.Entity.Output_site_vehicles.Remove(Entity);
                    _Outputset.Output_site_vehicles.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_site_vehicles.Add(this);
                    if (!value.Entity.Output_site_vehicles.Contains(Entity))
                        value.Entity.Output_site_vehicles.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }

        private HashSet<Output_site_vehicle_mc> _Output_site_vehicle_mcs;

        public HashSet<Output_site_vehicle_mc> Output_site_vehicle_mcs
        {
            get
            {
                if (_Output_site_vehicle_mcs == null)
                {
                    _Output_site_vehicle_mcs = new HashSet<Output_site_vehicle_mc>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_site_vehicle_mc childEntity in Entity.Output_site_vehicle_mcs.ToList())
                        _Output_site_vehicle_mcs.Add(new Output_site_vehicle_mc(childEntity) { _Output_site_vehicle = this });
                }
                return _Output_site_vehicle_mcs;
            }
        }
    }
}
