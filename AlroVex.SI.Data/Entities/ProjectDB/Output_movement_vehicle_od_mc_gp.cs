using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_movement_vehicle_od_mc_gp
    {
        public int Output_movement_vehicle_od_mc_gp_id { get; set; }
        public float Adjusted_flow_ratio { get; set; }
        public int Adjusted_lost_time { get; set; }
        public int Adjusted_lost_time_noact { get; set; }
        public bool Coord_mov_runs { get; set; }
        public bool Critical_mov { get; set; }
        public int Displayed_end_time { get; set; }
        public int Displayed_green_time { get; set; }
        public int Displayed_start_time { get; set; }
        public int Eff_end_time { get; set; }
        public int Eff_green { get; set; }
        public int Eff_start_time { get; set; }
        public int End_gain { get; set; }
        public int End_phase { get; set; }
        public float Flow_ratio { get; set; }
        public int Greenperiod { get; set; }
        public int Lost_time { get; set; }
        public int Min_green_noact { get; set; }
        public int Min_max_flag { get; set; }
        public bool No_arrival { get; set; }
        public bool Opposed { get; set; }
        public int Output_movement_vehicle_od_mc_id { get; set; }
        public bool Priority { get; set; }
        public float Prob_veh_arrival { get; set; }
        public int Prob_veh_arrival_flag { get; set; }
        public float Queue_move_up_speed { get; set; }
        public bool Red_arrow_drop_off_applied { get; set; }
        public float Reqd_green_time_ratio { get; set; }
        public float Reqd_time { get; set; }
        public float Satn_flow { get; set; }
        public int Satn_flow_flag { get; set; }
        public int Start_intergrn { get; set; }
        public int Start_intergrn_noact { get; set; }
        public int Start_loss { get; set; }
        public int Start_phase { get; set; }
        public int Timing_data_type { get; set; }
        public float Tmax { get; set; }
        public float Tmin { get; set; }
        public float Tmin_noact { get; set; }
        public float Unadj_reqd_time { get; set; }
        public bool Undetected { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public float Early_cutoff { get; set; }
        public bool Early_cutoff_applied { get; set; }
        public float Late_start { get; set; }
        public bool Late_start_applied { get; set; }
        public float Red_arrow_drop_off { get; set; }
        public virtual Output_movement_vehicle_od_mc Output_movement_vehicle_od_mc { get; set; }
    }
}
