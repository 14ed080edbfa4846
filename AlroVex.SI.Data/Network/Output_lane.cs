using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_lane : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_lane>
    {
        public Output_lane()
            : this(null)
        {
        }

        public Output_lane(AlroVex.SI.Entities.ProjectDB.Output_lane entity)
            : base(entity)
        {
        }

        public float Adjfactor_buses { get => Entity.Adjfactor_buses; set => Set(Entity.Adjfactor_buses, value, v => Entity.Adjfactor_buses = v, nameof(Adjfactor_buses)); }
        public float Adjfactor_flowscale { get => Entity.Adjfactor_flowscale; set => Set(Entity.Adjfactor_flowscale, value, v => Entity.Adjfactor_flowscale = v, nameof(Adjfactor_flowscale)); }
        public float Adjfactor_grade { get => Entity.Adjfactor_grade; set => Set(Entity.Adjfactor_grade, value, v => Entity.Adjfactor_grade = v, nameof(Adjfactor_grade)); }
        public float Adjfactor_lanewidth { get => Entity.Adjfactor_lanewidth; set => Set(Entity.Adjfactor_lanewidth, value, v => Entity.Adjfactor_lanewidth = v, nameof(Adjfactor_lanewidth)); }
        public float Adjfactor_parking { get => Entity.Adjfactor_parking; set => Set(Entity.Adjfactor_parking, value, v => Entity.Adjfactor_parking = v, nameof(Adjfactor_parking)); }
        public float Adjfactor_trafficflow { get => Entity.Adjfactor_trafficflow; set => Set(Entity.Adjfactor_trafficflow, value, v => Entity.Adjfactor_trafficflow = v, nameof(Adjfactor_trafficflow)); }
        public float Avg_veh_length { get => Entity.Avg_veh_length; set => Set(Entity.Avg_veh_length, value, v => Entity.Avg_veh_length = v, nameof(Avg_veh_length)); }
        public float Capacity { get => Entity.Capacity; set => Set(Entity.Capacity, value, v => Entity.Capacity = v, nameof(Capacity)); }
        public float Capacity_adj { get => Entity.Capacity_adj; set => Set(Entity.Capacity_adj, value, v => Entity.Capacity_adj = v, nameof(Capacity_adj)); }
        public int Capacity_adj_flag { get => Entity.Capacity_adj_flag; set => Set(Entity.Capacity_adj_flag, value, v => Entity.Capacity_adj_flag = v, nameof(Capacity_adj_flag)); }
        public float Capacity_min { get => Entity.Capacity_min; set => Set(Entity.Capacity_min, value, v => Entity.Capacity_min = v, nameof(Capacity_min)); }
        public bool Capacity_shortlane_affected { get => Entity.Capacity_shortlane_affected; set => Set(Entity.Capacity_shortlane_affected, value, v => Entity.Capacity_shortlane_affected = v, nameof(Capacity_shortlane_affected)); }
        public int Contlane_affect_by_adjshortlane { get => Entity.Contlane_affect_by_adjshortlane; set => Set(Entity.Contlane_affect_by_adjshortlane, value, v => Entity.Contlane_affect_by_adjshortlane = v, nameof(Contlane_affect_by_adjshortlane)); }
        public int Control_type { get => Entity.Control_type; set => Set(Entity.Control_type, value, v => Entity.Control_type = v, nameof(Control_type)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_ctrl { get => Entity.Delay_ctrl; set => Set(Entity.Delay_ctrl, value, v => Entity.Delay_ctrl = v, nameof(Delay_ctrl)); }
        public float Density { get => Entity.Density; set => Set(Entity.Density, value, v => Entity.Density = v, nameof(Density)); }
        public float Density_pcu { get => Entity.Density_pcu; set => Set(Entity.Density_pcu, value, v => Entity.Density_pcu = v, nameof(Density_pcu)); }
        public int Equivalent_AT { get => Entity.Equivalent_AT; set => Set(Entity.Equivalent_AT, value, v => Entity.Equivalent_AT = v, nameof(Equivalent_AT)); }
        public float Excess_queue_from_downstream_merge_mean { get => Entity.Excess_queue_from_downstream_merge_mean; set => Set(Entity.Excess_queue_from_downstream_merge_mean, value, v => Entity.Excess_queue_from_downstream_merge_mean = v, nameof(Excess_queue_from_downstream_merge_mean)); }
        public float Flow_HV_pct { get => Entity.Flow_HV_pct; set => Set(Entity.Flow_HV_pct, value, v => Entity.Flow_HV_pct = v, nameof(Flow_HV_pct)); }
        public float Flow_HV_pct_capconstr { get => Entity.Flow_HV_pct_capconstr; set => Set(Entity.Flow_HV_pct_capconstr, value, v => Entity.Flow_HV_pct_capconstr = v, nameof(Flow_HV_pct_capconstr)); }
        public float Flow_total { get => Entity.Flow_total; set => Set(Entity.Flow_total, value, v => Entity.Flow_total = v, nameof(Flow_total)); }
        public float Flow_total_capconstr { get => Entity.Flow_total_capconstr; set => Set(Entity.Flow_total_capconstr, value, v => Entity.Flow_total_capconstr = v, nameof(Flow_total_capconstr)); }
        public float Gap_accept_blocked_time { get => Entity.Gap_accept_blocked_time; set => Set(Entity.Gap_accept_blocked_time, value, v => Entity.Gap_accept_blocked_time = v, nameof(Gap_accept_blocked_time)); }
        public float Gap_accept_cycle_time { get => Entity.Gap_accept_cycle_time; set => Set(Entity.Gap_accept_cycle_time, value, v => Entity.Gap_accept_cycle_time = v, nameof(Gap_accept_cycle_time)); }
        public float Gap_accept_unblocked_time { get => Entity.Gap_accept_unblocked_time; set => Set(Entity.Gap_accept_unblocked_time, value, v => Entity.Gap_accept_unblocked_time = v, nameof(Gap_accept_unblocked_time)); }
        public int Green_periods { get => Entity.Green_periods; set => Set(Entity.Green_periods, value, v => Entity.Green_periods = v, nameof(Green_periods)); }
        public float Headway { get => Entity.Headway; set => Set(Entity.Headway, value, v => Entity.Headway = v, nameof(Headway)); }
        public bool Is_dominant { get => Entity.Is_dominant; set => Set(Entity.Is_dominant, value, v => Entity.Is_dominant = v, nameof(Is_dominant)); }
        public bool Is_nw_connected { get => Entity.Is_nw_connected; set => Set(Entity.Is_nw_connected, value, v => Entity.Is_nw_connected = v, nameof(Is_nw_connected)); }
        public float Lane_change_from_left { get => Entity.Lane_change_from_left; set => Set(Entity.Lane_change_from_left, value, v => Entity.Lane_change_from_left = v, nameof(Lane_change_from_left)); }
        public float Lane_change_from_right { get => Entity.Lane_change_from_right; set => Set(Entity.Lane_change_from_right, value, v => Entity.Lane_change_from_right = v, nameof(Lane_change_from_right)); }
        public float Lane_change_to_left { get => Entity.Lane_change_to_left; set => Set(Entity.Lane_change_to_left, value, v => Entity.Lane_change_to_left = v, nameof(Lane_change_to_left)); }
        public float Lane_change_to_right { get => Entity.Lane_change_to_right; set => Set(Entity.Lane_change_to_right, value, v => Entity.Lane_change_to_right = v, nameof(Lane_change_to_right)); }
        public int Laneno { get => Entity.Laneno; set => Set(Entity.Laneno, value, v => Entity.Laneno = v, nameof(Laneno)); }
        public int Level_of_service { get => Entity.Level_of_service; set => Set(Entity.Level_of_service, value, v => Entity.Level_of_service = v, nameof(Level_of_service)); }
        public int LOS_density { get => Entity.LOS_density; set => Set(Entity.LOS_density, value, v => Entity.LOS_density = v, nameof(LOS_density)); }
        public float Minimum_delay { get => Entity.Minimum_delay; set => Set(Entity.Minimum_delay, value, v => Entity.Minimum_delay = v, nameof(Minimum_delay)); }
        public float Net_inflow_capconstr { get => Entity.Net_inflow_capconstr; set => Set(Entity.Net_inflow_capconstr, value, v => Entity.Net_inflow_capconstr = v, nameof(Net_inflow_capconstr)); }
        public float Occupancy_time { get => Entity.Occupancy_time; set => Set(Entity.Occupancy_time, value, v => Entity.Occupancy_time = v, nameof(Occupancy_time)); }
        public float Opposing_ped_factor { get => Entity.Opposing_ped_factor; set => Set(Entity.Opposing_ped_factor, value, v => Entity.Opposing_ped_factor = v, nameof(Opposing_ped_factor)); }
        public float Oversatn_duration { get => Entity.Oversatn_duration; set => Set(Entity.Oversatn_duration, value, v => Entity.Oversatn_duration = v, nameof(Oversatn_duration)); }
        public float Perc_arriving_during_green { get => Entity.Perc_arriving_during_green; set => Set(Entity.Perc_arriving_during_green, value, v => Entity.Perc_arriving_during_green = v, nameof(Perc_arriving_during_green)); }
        public float Platoon_ratio { get => Entity.Platoon_ratio; set => Set(Entity.Platoon_ratio, value, v => Entity.Platoon_ratio = v, nameof(Platoon_ratio)); }
        public float Prob_blockage { get => Entity.Prob_blockage; set => Set(Entity.Prob_blockage, value, v => Entity.Prob_blockage = v, nameof(Prob_blockage)); }
        public float Prob_shortlane_overflow { get => Entity.Prob_shortlane_overflow; set => Set(Entity.Prob_shortlane_overflow, value, v => Entity.Prob_shortlane_overflow = v, nameof(Prob_shortlane_overflow)); }
        public float Progression_factor_delay { get => Entity.Progression_factor_delay; set => Set(Entity.Progression_factor_delay, value, v => Entity.Progression_factor_delay = v, nameof(Progression_factor_delay)); }
        public float Progression_factor_queue { get => Entity.Progression_factor_queue; set => Set(Entity.Progression_factor_queue, value, v => Entity.Progression_factor_queue = v, nameof(Progression_factor_queue)); }
        public int Queue_constraint_flag { get => Entity.Queue_constraint_flag; set => Set(Entity.Queue_constraint_flag, value, v => Entity.Queue_constraint_flag = v, nameof(Queue_constraint_flag)); }
        public float Queue_cycav_mean { get => Entity.Queue_cycav_mean; set => Set(Entity.Queue_cycav_mean, value, v => Entity.Queue_cycav_mean = v, nameof(Queue_cycav_mean)); }
        public float Queue_cycav_percentile { get => Entity.Queue_cycav_percentile; set => Set(Entity.Queue_cycav_percentile, value, v => Entity.Queue_cycav_percentile = v, nameof(Queue_cycav_percentile)); }
        public float Queue_dist_cycav_mean { get => Entity.Queue_dist_cycav_mean; set => Set(Entity.Queue_dist_cycav_mean, value, v => Entity.Queue_dist_cycav_mean = v, nameof(Queue_dist_cycav_mean)); }
        public float Queue_dist_cycav_percentile { get => Entity.Queue_dist_cycav_percentile; set => Set(Entity.Queue_dist_cycav_percentile, value, v => Entity.Queue_dist_cycav_percentile = v, nameof(Queue_dist_cycav_percentile)); }
        public float Queue_dist_greenstart_mean { get => Entity.Queue_dist_greenstart_mean; set => Set(Entity.Queue_dist_greenstart_mean, value, v => Entity.Queue_dist_greenstart_mean = v, nameof(Queue_dist_greenstart_mean)); }
        public float Queue_dist_greenstart_percentile { get => Entity.Queue_dist_greenstart_percentile; set => Set(Entity.Queue_dist_greenstart_percentile, value, v => Entity.Queue_dist_greenstart_percentile = v, nameof(Queue_dist_greenstart_percentile)); }
        public float Queue_dist_maxback_mean { get => Entity.Queue_dist_maxback_mean; set => Set(Entity.Queue_dist_maxback_mean, value, v => Entity.Queue_dist_maxback_mean = v, nameof(Queue_dist_maxback_mean)); }
        public float Queue_dist_maxback_percentile { get => Entity.Queue_dist_maxback_percentile; set => Set(Entity.Queue_dist_maxback_percentile, value, v => Entity.Queue_dist_maxback_percentile = v, nameof(Queue_dist_maxback_percentile)); }
        public float Queue_dist_overflow { get => Entity.Queue_dist_overflow; set => Set(Entity.Queue_dist_overflow, value, v => Entity.Queue_dist_overflow = v, nameof(Queue_dist_overflow)); }
        public float Queue_greenstart_mean { get => Entity.Queue_greenstart_mean; set => Set(Entity.Queue_greenstart_mean, value, v => Entity.Queue_greenstart_mean = v, nameof(Queue_greenstart_mean)); }
        public float Queue_greenstart_percentile { get => Entity.Queue_greenstart_percentile; set => Set(Entity.Queue_greenstart_percentile, value, v => Entity.Queue_greenstart_percentile = v, nameof(Queue_greenstart_percentile)); }
        public float Queue_maxback_mean { get => Entity.Queue_maxback_mean; set => Set(Entity.Queue_maxback_mean, value, v => Entity.Queue_maxback_mean = v, nameof(Queue_maxback_mean)); }
        public float Queue_maxback_percentile { get => Entity.Queue_maxback_percentile; set => Set(Entity.Queue_maxback_percentile, value, v => Entity.Queue_maxback_percentile = v, nameof(Queue_maxback_percentile)); }
        public int Queue_maxback_percentile_flag { get => Entity.Queue_maxback_percentile_flag; set => Set(Entity.Queue_maxback_percentile_flag, value, v => Entity.Queue_maxback_percentile_flag = v, nameof(Queue_maxback_percentile_flag)); }
        public float Queue_overflow { get => Entity.Queue_overflow; set => Set(Entity.Queue_overflow, value, v => Entity.Queue_overflow = v, nameof(Queue_overflow)); }
        public float Queue_space { get => Entity.Queue_space; set => Set(Entity.Queue_space, value, v => Entity.Queue_space = v, nameof(Queue_space)); }
        public float Queue_storage_ratio_avg { get => Entity.Queue_storage_ratio_avg; set => Set(Entity.Queue_storage_ratio_avg, value, v => Entity.Queue_storage_ratio_avg = v, nameof(Queue_storage_ratio_avg)); }
        public float Queue_storage_ratio_percentile { get => Entity.Queue_storage_ratio_percentile; set => Set(Entity.Queue_storage_ratio_percentile, value, v => Entity.Queue_storage_ratio_percentile = v, nameof(Queue_storage_ratio_percentile)); }
        public float Residual_demand_vol { get => Entity.Residual_demand_vol; set => Set(Entity.Residual_demand_vol, value, v => Entity.Residual_demand_vol = v, nameof(Residual_demand_vol)); }
        public float Residual_demand_vol_clear_time { get => Entity.Residual_demand_vol_clear_time; set => Set(Entity.Residual_demand_vol_clear_time, value, v => Entity.Residual_demand_vol_clear_time = v, nameof(Residual_demand_vol_clear_time)); }
        public float Satflow_basic { get => Entity.Satflow_basic; set => Set(Entity.Satflow_basic, value, v => Entity.Satflow_basic = v, nameof(Satflow_basic)); }
        public float Satflow_basic_adj { get => Entity.Satflow_basic_adj; set => Set(Entity.Satflow_basic_adj, value, v => Entity.Satflow_basic_adj = v, nameof(Satflow_basic_adj)); }
        public bool Shortlane_flow_moved { get => Entity.Shortlane_flow_moved; set => Set(Entity.Shortlane_flow_moved, value, v => Entity.Shortlane_flow_moved = v, nameof(Shortlane_flow_moved)); }
        public float Space_occupancy_ratio { get => Entity.Space_occupancy_ratio; set => Set(Entity.Space_occupancy_ratio, value, v => Entity.Space_occupancy_ratio = v, nameof(Space_occupancy_ratio)); }
        public float Space_time { get => Entity.Space_time; set => Set(Entity.Space_time, value, v => Entity.Space_time = v, nameof(Space_time)); }
        public float Spacing { get => Entity.Spacing; set => Set(Entity.Spacing, value, v => Entity.Spacing = v, nameof(Spacing)); }
        public bool T2_reduced { get => Entity.T2_reduced; set => Set(Entity.T2_reduced, value, v => Entity.T2_reduced = v, nameof(T2_reduced)); }
        public float Time_occupancy_ratio { get => Entity.Time_occupancy_ratio; set => Set(Entity.Time_occupancy_ratio, value, v => Entity.Time_occupancy_ratio = v, nameof(Time_occupancy_ratio)); }
        public float Unblocked_time_ratio { get => Entity.Unblocked_time_ratio; set => Set(Entity.Unblocked_time_ratio, value, v => Entity.Unblocked_time_ratio = v, nameof(Unblocked_time_ratio)); }
        public int Underutil_flag { get => Entity.Underutil_flag; set => Set(Entity.Underutil_flag, value, v => Entity.Underutil_flag = v, nameof(Underutil_flag)); }
        public float Uninterrupted_speed { get => Entity.Uninterrupted_speed; set => Set(Entity.Uninterrupted_speed, value, v => Entity.Uninterrupted_speed = v, nameof(Uninterrupted_speed)); }
        public float Uninterrupted_travel_delay { get => Entity.Uninterrupted_travel_delay; set => Set(Entity.Uninterrupted_travel_delay, value, v => Entity.Uninterrupted_travel_delay = v, nameof(Uninterrupted_travel_delay)); }
        public float Upstr_flow_after_exit_sl { get => Entity.Upstr_flow_after_exit_sl; set => Set(Entity.Upstr_flow_after_exit_sl, value, v => Entity.Upstr_flow_after_exit_sl = v, nameof(Upstr_flow_after_exit_sl)); }
        public float Util_factor { get => Entity.Util_factor; set => Set(Entity.Util_factor, value, v => Entity.Util_factor = v, nameof(Util_factor)); }
        public int X1_flag { get => Entity.X1_flag; set => Set(Entity.X1_flag, value, v => Entity.X1_flag = v, nameof(X1_flag)); }
        public int Output_lane_id { get => Entity.Output_lane_id; set => Set(Entity.Output_lane_id, value, v => Entity.Output_lane_id = v, nameof(Output_lane_id)); }
        public int Arrival_flow_flag { get => Entity.Arrival_flow_flag; set => Set(Entity.Arrival_flow_flag, value, v => Entity.Arrival_flow_flag = v, nameof(Arrival_flow_flag)); }
        public float Average_queue_space { get => Entity.Average_queue_space; set => Set(Entity.Average_queue_space, value, v => Entity.Average_queue_space = v, nameof(Average_queue_space)); }
        public float Avg_num_of_cycles_to_depart { get => Entity.Avg_num_of_cycles_to_depart; set => Set(Entity.Avg_num_of_cycles_to_depart, value, v => Entity.Avg_num_of_cycles_to_depart = v, nameof(Avg_num_of_cycles_to_depart)); }
        public int Calc_mf_flag { get => Entity.Calc_mf_flag; set => Set(Entity.Calc_mf_flag, value, v => Entity.Calc_mf_flag = v, nameof(Calc_mf_flag)); }
        public float Capacity_end_deps { get => Entity.Capacity_end_deps; set => Set(Entity.Capacity_end_deps, value, v => Entity.Capacity_end_deps = v, nameof(Capacity_end_deps)); }
        public float CongestionCoefficient { get => Entity.CongestionCoefficient; set => Set(Entity.CongestionCoefficient, value, v => Entity.CongestionCoefficient = v, nameof(CongestionCoefficient)); }
        public float Cum_storage_space { get => Entity.Cum_storage_space; set => Set(Entity.Cum_storage_space, value, v => Entity.Cum_storage_space = v, nameof(Cum_storage_space)); }
        public float Delay_acc_dec_dn { get => Entity.Delay_acc_dec_dn; set => Set(Entity.Delay_acc_dec_dn, value, v => Entity.Delay_acc_dec_dn = v, nameof(Delay_acc_dec_dn)); }
        public float Delay_geo { get => Entity.Delay_geo; set => Set(Entity.Delay_geo, value, v => Entity.Delay_geo = v, nameof(Delay_geo)); }
        public float Delay_idle { get => Entity.Delay_idle; set => Set(Entity.Delay_idle, value, v => Entity.Delay_idle = v, nameof(Delay_idle)); }
        public float Delay_model_1 { get => Entity.Delay_model_1; set => Set(Entity.Delay_model_1, value, v => Entity.Delay_model_1 = v, nameof(Delay_model_1)); }
        public float Delay_model_2 { get => Entity.Delay_model_2; set => Set(Entity.Delay_model_2, value, v => Entity.Delay_model_2 = v, nameof(Delay_model_2)); }
        public float Delay_n { get => Entity.Delay_n; set => Set(Entity.Delay_n, value, v => Entity.Delay_n = v, nameof(Delay_n)); }
        public float Delay_q { get => Entity.Delay_q; set => Set(Entity.Delay_q, value, v => Entity.Delay_q = v, nameof(Delay_q)); }
        public float Delay_queue_moveup { get => Entity.Delay_queue_moveup; set => Set(Entity.Delay_queue_moveup, value, v => Entity.Delay_queue_moveup = v, nameof(Delay_queue_moveup)); }
        public float Driver_response_time { get => Entity.Driver_response_time; set => Set(Entity.Driver_response_time, value, v => Entity.Driver_response_time = v, nameof(Driver_response_time)); }
        public int Flag_na { get => Entity.Flag_na; set => Set(Entity.Flag_na, value, v => Entity.Flag_na = v, nameof(Flag_na)); }
        public float Flow_HV { get => Entity.Flow_HV; set => Set(Entity.Flow_HV, value, v => Entity.Flow_HV = v, nameof(Flow_HV)); }
        public float Flow_HV_capconstr { get => Entity.Flow_HV_capconstr; set => Set(Entity.Flow_HV_capconstr, value, v => Entity.Flow_HV_capconstr = v, nameof(Flow_HV_capconstr)); }
        public float Flow_LV { get => Entity.Flow_LV; set => Set(Entity.Flow_LV, value, v => Entity.Flow_LV = v, nameof(Flow_LV)); }
        public float Flow_LV_capconstr { get => Entity.Flow_LV_capconstr; set => Set(Entity.Flow_LV_capconstr, value, v => Entity.Flow_LV_capconstr = v, nameof(Flow_LV_capconstr)); }
        public float Headway_scats_mf { get => Entity.Headway_scats_mf; set => Set(Entity.Headway_scats_mf, value, v => Entity.Headway_scats_mf = v, nameof(Headway_scats_mf)); }
        public float Initial_demand_vol { get => Entity.Initial_demand_vol; set => Set(Entity.Initial_demand_vol, value, v => Entity.Initial_demand_vol = v, nameof(Initial_demand_vol)); }
        public float Initial_demand_vol_clear_time { get => Entity.Initial_demand_vol_clear_time; set => Set(Entity.Initial_demand_vol_clear_time, value, v => Entity.Initial_demand_vol_clear_time = v, nameof(Initial_demand_vol_clear_time)); }
        public float Lane_block_adj { get => Entity.Lane_block_adj; set => Set(Entity.Lane_block_adj, value, v => Entity.Lane_block_adj = v, nameof(Lane_block_adj)); }
        public float Net_inflow { get => Entity.Net_inflow; set => Set(Entity.Net_inflow, value, v => Entity.Net_inflow = v, nameof(Net_inflow)); }
        public float Net_outflow { get => Entity.Net_outflow; set => Set(Entity.Net_outflow, value, v => Entity.Net_outflow = v, nameof(Net_outflow)); }
        public float Net_outflow_capconstr { get => Entity.Net_outflow_capconstr; set => Set(Entity.Net_outflow_capconstr, value, v => Entity.Net_outflow_capconstr = v, nameof(Net_outflow_capconstr)); }
        public float Occupancy_scats_mf { get => Entity.Occupancy_scats_mf; set => Set(Entity.Occupancy_scats_mf, value, v => Entity.Occupancy_scats_mf = v, nameof(Occupancy_scats_mf)); }
        public int Output_leg_id { get => Entity.Output_leg_id; set => Set(Entity.Output_leg_id, value, v => Entity.Output_leg_id = v, nameof(Output_leg_id)); }
        public float Prop_queued { get => Entity.Prop_queued; set => Set(Entity.Prop_queued, value, v => Entity.Prop_queued = v, nameof(Prop_queued)); }
        public float Queue_cycav_1 { get => Entity.Queue_cycav_1; set => Set(Entity.Queue_cycav_1, value, v => Entity.Queue_cycav_1 = v, nameof(Queue_cycav_1)); }
        public float Queue_cycav_2 { get => Entity.Queue_cycav_2; set => Set(Entity.Queue_cycav_2, value, v => Entity.Queue_cycav_2 = v, nameof(Queue_cycav_2)); }
        public float Queue_maxback_1 { get => Entity.Queue_maxback_1; set => Set(Entity.Queue_maxback_1, value, v => Entity.Queue_maxback_1 = v, nameof(Queue_maxback_1)); }
        public float Queue_maxback_2 { get => Entity.Queue_maxback_2; set => Set(Entity.Queue_maxback_2, value, v => Entity.Queue_maxback_2 = v, nameof(Queue_maxback_2)); }
        public int Queue_maxback_mean_flag { get => Entity.Queue_maxback_mean_flag; set => Set(Entity.Queue_maxback_mean_flag, value, v => Entity.Queue_maxback_mean_flag = v, nameof(Queue_maxback_mean_flag)); }
        public float Queue_unrestr_mean { get => Entity.Queue_unrestr_mean; set => Set(Entity.Queue_unrestr_mean, value, v => Entity.Queue_unrestr_mean = v, nameof(Queue_unrestr_mean)); }
        public float Satflow_scats { get => Entity.Satflow_scats; set => Set(Entity.Satflow_scats, value, v => Entity.Satflow_scats = v, nameof(Satflow_scats)); }
        public float Satflow_scats_mf { get => Entity.Satflow_scats_mf; set => Set(Entity.Satflow_scats_mf, value, v => Entity.Satflow_scats_mf = v, nameof(Satflow_scats_mf)); }
        public float Satn_flow { get => Entity.Satn_flow; set => Set(Entity.Satn_flow, value, v => Entity.Satn_flow = v, nameof(Satn_flow)); }
        public float Satn_headway { get => Entity.Satn_headway; set => Set(Entity.Satn_headway, value, v => Entity.Satn_headway = v, nameof(Satn_headway)); }
        public float Satn_spacing { get => Entity.Satn_spacing; set => Set(Entity.Satn_spacing, value, v => Entity.Satn_spacing = v, nameof(Satn_spacing)); }
        public float Satn_speed { get => Entity.Satn_speed; set => Set(Entity.Satn_speed, value, v => Entity.Satn_speed = v, nameof(Satn_speed)); }
        public float Space_scats_mf { get => Entity.Space_scats_mf; set => Set(Entity.Space_scats_mf, value, v => Entity.Space_scats_mf = v, nameof(Space_scats_mf)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Stoprate_1 { get => Entity.Stoprate_1; set => Set(Entity.Stoprate_1, value, v => Entity.Stoprate_1 = v, nameof(Stoprate_1)); }
        public float Stoprate_2 { get => Entity.Stoprate_2; set => Set(Entity.Stoprate_2, value, v => Entity.Stoprate_2 = v, nameof(Stoprate_2)); }
        public float Stoprate_geo { get => Entity.Stoprate_geo; set => Set(Entity.Stoprate_geo, value, v => Entity.Stoprate_geo = v, nameof(Stoprate_geo)); }
        public float Stoprate_overall { get => Entity.Stoprate_overall; set => Set(Entity.Stoprate_overall, value, v => Entity.Stoprate_overall = v, nameof(Stoprate_overall)); }
        public float Stoprate_qmovup { get => Entity.Stoprate_qmovup; set => Set(Entity.Stoprate_qmovup, value, v => Entity.Stoprate_qmovup = v, nameof(Stoprate_qmovup)); }
        public float Total_stops { get => Entity.Total_stops; set => Set(Entity.Total_stops, value, v => Entity.Total_stops = v, nameof(Total_stops)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }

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
                    _Output_leg.Entity.Output_lanes.Remove(Entity);
                    _Output_leg.Output_lanes.Remove(this);
                }
                _Output_leg = value;
                Entity.Output_leg = value?.Entity;
                if (value != null)
                {
                    value.Output_lanes.Add(this);
                    if (!value.Entity.Output_lanes.Contains(Entity))
                        value.Entity.Output_lanes.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_leg));
            }
        }

        private HashSet<Output_lane_greenperiod> _Output_lane_greenperiods;

        public HashSet<Output_lane_greenperiod> Output_lane_greenperiods
        {
            get
            {
                if (_Output_lane_greenperiods == null)
                {
                    _Output_lane_greenperiods = new HashSet<Output_lane_greenperiod>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_lane_greenperiod childEntity in Entity.Output_lane_greenperiods.ToList())
                        _Output_lane_greenperiods.Add(new Output_lane_greenperiod(childEntity) { _Output_lane = this });
                }
                return _Output_lane_greenperiods;
            }
        }

        private HashSet<Output_lane_od> _Output_lane_ods;

        public HashSet<Output_lane_od> Output_lane_ods
        {
            get
            {
                if (_Output_lane_ods == null)
                {
                    _Output_lane_ods = new HashSet<Output_lane_od>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_lane_od childEntity in Entity.Output_lane_ods.ToList())
                        _Output_lane_ods.Add(new Output_lane_od(childEntity) { _Output_lane = this });
                }
                return _Output_lane_ods;
            }
        }

        private HashSet<Output_lane_mc> _Output_lane_mcs;

        public HashSet<Output_lane_mc> Output_lane_mcs
        {
            get
            {
                if (_Output_lane_mcs == null)
                {
                    _Output_lane_mcs = new HashSet<Output_lane_mc>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_lane_mc childEntity in Entity.Output_lane_mcs.ToList())
                        _Output_lane_mcs.Add(new Output_lane_mc(childEntity) { _Output_lane = this });
                }
                return _Output_lane_mcs;
            }
        }
    }
}
