using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_leg_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_leg_mc>
    {
        public Output_leg_mc()
            : this(null)
        {
        }

        public Output_leg_mc(AlroVex.SI.Entities.ProjectDB.Output_leg_mc entity)
            : base(entity)
        {
        }

        public float Circulating_flow { get => Entity.Circulating_flow; set => Set(Entity.Circulating_flow, value, v => Entity.Circulating_flow = v, nameof(Circulating_flow)); }
        public float Circulating_flow_pcu { get => Entity.Circulating_flow_pcu; set => Set(Entity.Circulating_flow_pcu, value, v => Entity.Circulating_flow_pcu = v, nameof(Circulating_flow_pcu)); }
        public float Exiting_flow { get => Entity.Exiting_flow; set => Set(Entity.Exiting_flow, value, v => Entity.Exiting_flow = v, nameof(Exiting_flow)); }
        public float Exiting_flow_capconstr { get => Entity.Exiting_flow_capconstr; set => Set(Entity.Exiting_flow_capconstr, value, v => Entity.Exiting_flow_capconstr = v, nameof(Exiting_flow_capconstr)); }
        public float Flow { get => Entity.Flow; set => Set(Entity.Flow, value, v => Entity.Flow = v, nameof(Flow)); }
        public float Flow_capconstr { get => Entity.Flow_capconstr; set => Set(Entity.Flow_capconstr, value, v => Entity.Flow_capconstr = v, nameof(Flow_capconstr)); }
        public int Level_of_service { get => Entity.Level_of_service; set => Set(Entity.Level_of_service, value, v => Entity.Level_of_service = v, nameof(Level_of_service)); }
        public float Net_inflow { get => Entity.Net_inflow; set => Set(Entity.Net_inflow, value, v => Entity.Net_inflow = v, nameof(Net_inflow)); }
        public float Net_inflow_capconstr { get => Entity.Net_inflow_capconstr; set => Set(Entity.Net_inflow_capconstr, value, v => Entity.Net_inflow_capconstr = v, nameof(Net_inflow_capconstr)); }
        public int Output_leg_mc_id { get => Entity.Output_leg_mc_id; set => Set(Entity.Output_leg_mc_id, value, v => Entity.Output_leg_mc_id = v, nameof(Output_leg_mc_id)); }
        public int Arrival_flow_flag { get => Entity.Arrival_flow_flag; set => Set(Entity.Arrival_flow_flag, value, v => Entity.Arrival_flow_flag = v, nameof(Arrival_flow_flag)); }
        public float Avg_num_of_cycles_to_depart { get => Entity.Avg_num_of_cycles_to_depart; set => Set(Entity.Avg_num_of_cycles_to_depart, value, v => Entity.Avg_num_of_cycles_to_depart = v, nameof(Avg_num_of_cycles_to_depart)); }
        public bool Calc_exists { get => Entity.Calc_exists; set => Set(Entity.Calc_exists, value, v => Entity.Calc_exists = v, nameof(Calc_exists)); }
        public int Capacity_adj_flag_worstlane { get => Entity.Capacity_adj_flag_worstlane; set => Set(Entity.Capacity_adj_flag_worstlane, value, v => Entity.Capacity_adj_flag_worstlane = v, nameof(Capacity_adj_flag_worstlane)); }
        public float Capacity_adj_worstlane { get => Entity.Capacity_adj_worstlane; set => Set(Entity.Capacity_adj_worstlane, value, v => Entity.Capacity_adj_worstlane = v, nameof(Capacity_adj_worstlane)); }
        public float CongestionCoefficient { get => Entity.CongestionCoefficient; set => Set(Entity.CongestionCoefficient, value, v => Entity.CongestionCoefficient = v, nameof(CongestionCoefficient)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float DesiredSpeedProgram { get => Entity.DesiredSpeedProgram; set => Set(Entity.DesiredSpeedProgram, value, v => Entity.DesiredSpeedProgram = v, nameof(DesiredSpeedProgram)); }
        public bool Exist_in_nw_upstream_only { get => Entity.Exist_in_nw_upstream_only; set => Set(Entity.Exist_in_nw_upstream_only, value, v => Entity.Exist_in_nw_upstream_only = v, nameof(Exist_in_nw_upstream_only)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public float Net_outflow { get => Entity.Net_outflow; set => Set(Entity.Net_outflow, value, v => Entity.Net_outflow = v, nameof(Net_outflow)); }
        public float Net_outflow_capconstr { get => Entity.Net_outflow_capconstr; set => Set(Entity.Net_outflow_capconstr, value, v => Entity.Net_outflow_capconstr = v, nameof(Net_outflow_capconstr)); }
        public int Output_leg_id { get => Entity.Output_leg_id; set => Set(Entity.Output_leg_id, value, v => Entity.Output_leg_id = v, nameof(Output_leg_id)); }
        public float Prob_blockage { get => Entity.Prob_blockage; set => Set(Entity.Prob_blockage, value, v => Entity.Prob_blockage = v, nameof(Prob_blockage)); }
        public float Proportion_queued { get => Entity.Proportion_queued; set => Set(Entity.Proportion_queued, value, v => Entity.Proportion_queued = v, nameof(Proportion_queued)); }
        public float Queue_dist_maxback_mean { get => Entity.Queue_dist_maxback_mean; set => Set(Entity.Queue_dist_maxback_mean, value, v => Entity.Queue_dist_maxback_mean = v, nameof(Queue_dist_maxback_mean)); }
        public float Queue_dist_maxback_percentile { get => Entity.Queue_dist_maxback_percentile; set => Set(Entity.Queue_dist_maxback_percentile, value, v => Entity.Queue_dist_maxback_percentile = v, nameof(Queue_dist_maxback_percentile)); }
        public float Queue_maxback_mean { get => Entity.Queue_maxback_mean; set => Set(Entity.Queue_maxback_mean, value, v => Entity.Queue_maxback_mean = v, nameof(Queue_maxback_mean)); }
        public float Queue_maxback_percentile { get => Entity.Queue_maxback_percentile; set => Set(Entity.Queue_maxback_percentile, value, v => Entity.Queue_maxback_percentile = v, nameof(Queue_maxback_percentile)); }
        public float Queue_storage_ratio_avg { get => Entity.Queue_storage_ratio_avg; set => Set(Entity.Queue_storage_ratio_avg, value, v => Entity.Queue_storage_ratio_avg = v, nameof(Queue_storage_ratio_avg)); }
        public float Queue_storage_ratio_percentile { get => Entity.Queue_storage_ratio_percentile; set => Set(Entity.Queue_storage_ratio_percentile, value, v => Entity.Queue_storage_ratio_percentile = v, nameof(Queue_storage_ratio_percentile)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Total_lane_changes { get => Entity.Total_lane_changes; set => Set(Entity.Total_lane_changes, value, v => Entity.Total_lane_changes = v, nameof(Total_lane_changes)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }

        internal Output_leg _Output_leg;

        public Output_leg Output_leg
        {
            get => _Output_leg;
            set
            {
                if (_Output_leg == value)
                    return;
                SendPropertyChanging();
                if (_Output_leg != null)
                {
                    _Output_leg.Entity.Output_leg_mcs.Remove(Entity);
                    _Output_leg.Output_leg_mcs.Remove(this);
                }
                _Output_leg = value;
                Entity.Output_leg = value?.Entity;
                if (value != null)
                {
                    value.Output_leg_mcs.Add(this);
                    if (!value.Entity.Output_leg_mcs.Contains(Entity))
                        value.Entity.Output_leg_mcs.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_leg));
            }
        }
    }
}
