using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_lane_od
    {
        public int Output_lane_od_id { get; set; }
        public int Arrival_flow_flag { get; set; }
        public float Average_speed { get; set; }
        public int Average_speed_flag { get; set; }
        public bool Calc_exists { get; set; }
        public int Cap_constraint_effect { get; set; }
        public float Crit_gap { get; set; }
        public int Crit_gap_flag { get; set; }
        public float Critical_spacing { get; set; }
        public int Destination { get; set; }
        public float Flow { get; set; }
        public float Flow_capconstr { get; set; }
        public float Foll_up_hdwy { get; set; }
        public int Foll_up_hdwy_flag { get; set; }
        public float Gap_accept_blocked_time { get; set; }
        public float Gap_accept_cycle_time { get; set; }
        public float Gap_accept_unblocked_time { get; set; }
        public float HVE_for_entry { get; set; }
        public float HVE_pcu { get; set; }
        public float Intrabunch_headway { get; set; }
        public int Intrabunch_headway_flag { get; set; }
        public int Lane_output_type { get; set; }
        public float Minimum_delay { get; set; }
        public float OD_factor { get; set; }
        public int OD_factor_flag { get; set; }
        public float Opposing_flow { get; set; }
        public int Opposing_flow_flag { get; set; }
        public float Opposing_flow_pcu { get; set; }
        public float Opposing_flow_ped { get; set; }
        public int Opposing_flow_ped_flag { get; set; }
        public int Output_lane_id { get; set; }
        public float Percent_exit_flow_incl { get; set; }
        public float Percent_nearest_lane_only { get; set; }
        public int Priority_sharing_flag { get; set; }
        public float Proportion_bunched { get; set; }
        public int Proportion_bunched_flag { get; set; }
        public bool Subdom_eq_dom { get; set; }
        public float Unblocked_time_ratio { get; set; }
        public float Rou_ped_entry_adj_factor { get; set; }
        public float Opng_pedvol { get; set; }
        public float Conflict_zone_length { get; set; }
        public float Capacity { get; set; }
        public float Critical_gap { get; set; }
        public float Followup_headway { get; set; }
        public float Gap_acc_factor { get; set; }
        public float Walking_speed { get; set; }
        public virtual Output_lane Output_lane { get; set; }
        public virtual ICollection<Output_lane_od_mc> Output_lane_od_mcs { get; set; } = new HashSet<Output_lane_od_mc>();
    }
}
