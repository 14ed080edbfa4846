using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_movement_ped_gp
    {
        public int Output_movement_ped_gp_id { get; set; }
        public float Adjusted_flow_ratio { get; set; }
        public int Adjusted_lost_time { get; set; }
        public int Adjusted_lost_time_noact { get; set; }
        public int Clearance1_time { get; set; }
        public int Clearance1_time_option { get; set; }
        public int Clearance2_time { get; set; }
        public int Clearance2_time_option { get; set; }
        public int Clearance_time_total { get; set; }
        public bool Critical_mov { get; set; }
        public int Displayed_end_time { get; set; }
        public int Displayed_start_time { get; set; }
        public int Eff_end_time { get; set; }
        public int Eff_green { get; set; }
        public int Eff_min_walk_time { get; set; }
        public int Eff_min_walk_time_noact { get; set; }
        public int Eff_start_time { get; set; }
        public int End_gain { get; set; }
        public int End_phase { get; set; }
        public float Flow_ratio { get; set; }
        public int Greenperiod { get; set; }
        public int Lost_time { get; set; }
        public int Min_max_flag { get; set; }
        public int Min_walk_time { get; set; }
        public bool No_arrival { get; set; }
        public int Output_movement_ped_id { get; set; }
        public int Ped_maximum_time { get; set; }
        public int Ped_maximum_time_option { get; set; }
        public int Ped_minimum_time { get; set; }
        public bool Ped_minimum_time_user_spec { get; set; }
        public int Ped_negative_end_gain { get; set; }
        public bool Priority { get; set; }
        public float Prob_ped_arrival { get; set; }
        public int Prob_ped_arrival_option { get; set; }
        public float Reqd_green_time_ratio { get; set; }
        public float Reqd_time { get; set; }
        public float Satn_flow { get; set; }
        public int Start_intergrn { get; set; }
        public int Start_intergrn_noact { get; set; }
        public int Start_loss { get; set; }
        public int Start_phase { get; set; }
        public float Tmax { get; set; }
        public float Tmin { get; set; }
        public float Tmin_noact { get; set; }
        public int Total_walk_time { get; set; }
        public float Unadj_reqd_time { get; set; }
        public int Walk_extension_time { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public bool Undetected { get; set; }
        public virtual Output_movement_ped Output_movement_ped { get; set; }
    }
}
