using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_lane_od : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_lane_od>
    {
        public Output_lane_od()
            : this(null)
        {
        }

        public Output_lane_od(AlroVex.SI.Entities.ProjectDB.Output_lane_od entity)
            : base(entity)
        {
        }

        public bool Calc_exists { get => Entity.Calc_exists; set => Set(Entity.Calc_exists, value, v => Entity.Calc_exists = v, nameof(Calc_exists)); }
        public int Cap_constraint_effect { get => Entity.Cap_constraint_effect; set => Set(Entity.Cap_constraint_effect, value, v => Entity.Cap_constraint_effect = v, nameof(Cap_constraint_effect)); }
        public float Crit_gap { get => Entity.Crit_gap; set => Set(Entity.Crit_gap, value, v => Entity.Crit_gap = v, nameof(Crit_gap)); }
        public int Crit_gap_flag { get => Entity.Crit_gap_flag; set => Set(Entity.Crit_gap_flag, value, v => Entity.Crit_gap_flag = v, nameof(Crit_gap_flag)); }
        public float Critical_spacing { get => Entity.Critical_spacing; set => Set(Entity.Critical_spacing, value, v => Entity.Critical_spacing = v, nameof(Critical_spacing)); }
        public int Destination { get => Entity.Destination; set => Set(Entity.Destination, value, v => Entity.Destination = v, nameof(Destination)); }
        public float Flow { get => Entity.Flow; set => Set(Entity.Flow, value, v => Entity.Flow = v, nameof(Flow)); }
        public float Flow_capconstr { get => Entity.Flow_capconstr; set => Set(Entity.Flow_capconstr, value, v => Entity.Flow_capconstr = v, nameof(Flow_capconstr)); }
        public float Foll_up_hdwy { get => Entity.Foll_up_hdwy; set => Set(Entity.Foll_up_hdwy, value, v => Entity.Foll_up_hdwy = v, nameof(Foll_up_hdwy)); }
        public int Foll_up_hdwy_flag { get => Entity.Foll_up_hdwy_flag; set => Set(Entity.Foll_up_hdwy_flag, value, v => Entity.Foll_up_hdwy_flag = v, nameof(Foll_up_hdwy_flag)); }
        public float Gap_accept_blocked_time { get => Entity.Gap_accept_blocked_time; set => Set(Entity.Gap_accept_blocked_time, value, v => Entity.Gap_accept_blocked_time = v, nameof(Gap_accept_blocked_time)); }
        public float Gap_accept_cycle_time { get => Entity.Gap_accept_cycle_time; set => Set(Entity.Gap_accept_cycle_time, value, v => Entity.Gap_accept_cycle_time = v, nameof(Gap_accept_cycle_time)); }
        public float Gap_accept_unblocked_time { get => Entity.Gap_accept_unblocked_time; set => Set(Entity.Gap_accept_unblocked_time, value, v => Entity.Gap_accept_unblocked_time = v, nameof(Gap_accept_unblocked_time)); }
        public float HVE_for_entry { get => Entity.HVE_for_entry; set => Set(Entity.HVE_for_entry, value, v => Entity.HVE_for_entry = v, nameof(HVE_for_entry)); }
        public float Intrabunch_headway { get => Entity.Intrabunch_headway; set => Set(Entity.Intrabunch_headway, value, v => Entity.Intrabunch_headway = v, nameof(Intrabunch_headway)); }
        public int Intrabunch_headway_flag { get => Entity.Intrabunch_headway_flag; set => Set(Entity.Intrabunch_headway_flag, value, v => Entity.Intrabunch_headway_flag = v, nameof(Intrabunch_headway_flag)); }
        public int Lane_output_type { get => Entity.Lane_output_type; set => Set(Entity.Lane_output_type, value, v => Entity.Lane_output_type = v, nameof(Lane_output_type)); }
        public float Minimum_delay { get => Entity.Minimum_delay; set => Set(Entity.Minimum_delay, value, v => Entity.Minimum_delay = v, nameof(Minimum_delay)); }
        public float OD_factor { get => Entity.OD_factor; set => Set(Entity.OD_factor, value, v => Entity.OD_factor = v, nameof(OD_factor)); }
        public int OD_factor_flag { get => Entity.OD_factor_flag; set => Set(Entity.OD_factor_flag, value, v => Entity.OD_factor_flag = v, nameof(OD_factor_flag)); }
        public float Opposing_flow { get => Entity.Opposing_flow; set => Set(Entity.Opposing_flow, value, v => Entity.Opposing_flow = v, nameof(Opposing_flow)); }
        public int Opposing_flow_flag { get => Entity.Opposing_flow_flag; set => Set(Entity.Opposing_flow_flag, value, v => Entity.Opposing_flow_flag = v, nameof(Opposing_flow_flag)); }
        public float Opposing_flow_pcu { get => Entity.Opposing_flow_pcu; set => Set(Entity.Opposing_flow_pcu, value, v => Entity.Opposing_flow_pcu = v, nameof(Opposing_flow_pcu)); }
        public float Opposing_flow_ped { get => Entity.Opposing_flow_ped; set => Set(Entity.Opposing_flow_ped, value, v => Entity.Opposing_flow_ped = v, nameof(Opposing_flow_ped)); }
        public int Opposing_flow_ped_flag { get => Entity.Opposing_flow_ped_flag; set => Set(Entity.Opposing_flow_ped_flag, value, v => Entity.Opposing_flow_ped_flag = v, nameof(Opposing_flow_ped_flag)); }
        public int Priority_sharing_flag { get => Entity.Priority_sharing_flag; set => Set(Entity.Priority_sharing_flag, value, v => Entity.Priority_sharing_flag = v, nameof(Priority_sharing_flag)); }
        public float Proportion_bunched { get => Entity.Proportion_bunched; set => Set(Entity.Proportion_bunched, value, v => Entity.Proportion_bunched = v, nameof(Proportion_bunched)); }
        public int Proportion_bunched_flag { get => Entity.Proportion_bunched_flag; set => Set(Entity.Proportion_bunched_flag, value, v => Entity.Proportion_bunched_flag = v, nameof(Proportion_bunched_flag)); }
        public float Rou_ped_entry_adj_factor { get => Entity.Rou_ped_entry_adj_factor; set => Set(Entity.Rou_ped_entry_adj_factor, value, v => Entity.Rou_ped_entry_adj_factor = v, nameof(Rou_ped_entry_adj_factor)); }
        public float Unblocked_time_ratio { get => Entity.Unblocked_time_ratio; set => Set(Entity.Unblocked_time_ratio, value, v => Entity.Unblocked_time_ratio = v, nameof(Unblocked_time_ratio)); }
        public float Capacity { get => Entity.Capacity; set => Set(Entity.Capacity, value, v => Entity.Capacity = v, nameof(Capacity)); }
        public float Critical_gap { get => Entity.Critical_gap; set => Set(Entity.Critical_gap, value, v => Entity.Critical_gap = v, nameof(Critical_gap)); }
        public float Followup_headway { get => Entity.Followup_headway; set => Set(Entity.Followup_headway, value, v => Entity.Followup_headway = v, nameof(Followup_headway)); }
        public float Gap_acc_factor { get => Entity.Gap_acc_factor; set => Set(Entity.Gap_acc_factor, value, v => Entity.Gap_acc_factor = v, nameof(Gap_acc_factor)); }
        public float Walking_speed { get => Entity.Walking_speed; set => Set(Entity.Walking_speed, value, v => Entity.Walking_speed = v, nameof(Walking_speed)); }
        public int Output_lane_od_id { get => Entity.Output_lane_od_id; set => Set(Entity.Output_lane_od_id, value, v => Entity.Output_lane_od_id = v, nameof(Output_lane_od_id)); }
        public int Arrival_flow_flag { get => Entity.Arrival_flow_flag; set => Set(Entity.Arrival_flow_flag, value, v => Entity.Arrival_flow_flag = v, nameof(Arrival_flow_flag)); }
        public float Average_speed { get => Entity.Average_speed; set => Set(Entity.Average_speed, value, v => Entity.Average_speed = v, nameof(Average_speed)); }
        public int Average_speed_flag { get => Entity.Average_speed_flag; set => Set(Entity.Average_speed_flag, value, v => Entity.Average_speed_flag = v, nameof(Average_speed_flag)); }
        public float HVE_pcu { get => Entity.HVE_pcu; set => Set(Entity.HVE_pcu, value, v => Entity.HVE_pcu = v, nameof(HVE_pcu)); }
        public int Output_lane_id { get => Entity.Output_lane_id; set => Set(Entity.Output_lane_id, value, v => Entity.Output_lane_id = v, nameof(Output_lane_id)); }
        public float Percent_exit_flow_incl { get => Entity.Percent_exit_flow_incl; set => Set(Entity.Percent_exit_flow_incl, value, v => Entity.Percent_exit_flow_incl = v, nameof(Percent_exit_flow_incl)); }
        public float Percent_nearest_lane_only { get => Entity.Percent_nearest_lane_only; set => Set(Entity.Percent_nearest_lane_only, value, v => Entity.Percent_nearest_lane_only = v, nameof(Percent_nearest_lane_only)); }
        public bool Subdom_eq_dom { get => Entity.Subdom_eq_dom; set => Set(Entity.Subdom_eq_dom, value, v => Entity.Subdom_eq_dom = v, nameof(Subdom_eq_dom)); }
        public float Opng_pedvol { get => Entity.Opng_pedvol; set => Set(Entity.Opng_pedvol, value, v => Entity.Opng_pedvol = v, nameof(Opng_pedvol)); }
        public float Conflict_zone_length { get => Entity.Conflict_zone_length; set => Set(Entity.Conflict_zone_length, value, v => Entity.Conflict_zone_length = v, nameof(Conflict_zone_length)); }

        internal Output_lane _Output_lane;

        public Output_lane Output_lane
        {
            get => _Output_lane;
            set
            {
                if (_Output_lane == value)
                    return;
                SendPropertyChanging();
                if (_Output_lane != null)
                {
                    _Output_lane.Entity.Output_lane_ods.Remove(Entity);
                    _Output_lane.Output_lane_ods.Remove(this);
                }
                _Output_lane = value;
                Entity.Output_lane = value?.Entity;
                if (value != null)
                {
                    value.Output_lane_ods.Add(this);
                    if (!value.Entity.Output_lane_ods.Contains(Entity))
                        value.Entity.Output_lane_ods.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_lane));
            }
        }
    }
}
