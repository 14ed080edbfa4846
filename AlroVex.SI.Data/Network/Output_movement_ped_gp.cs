using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_movement_ped_gp : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_movement_ped_gp>
    {
        public Output_movement_ped_gp()
            : this(null)
        {
        }

        public Output_movement_ped_gp(AlroVex.SI.Entities.ProjectDB.Output_movement_ped_gp entity)
            : base(entity)
        {
        }

        public float Adjusted_flow_ratio { get => Entity.Adjusted_flow_ratio; set => Set(Entity.Adjusted_flow_ratio, value, v => Entity.Adjusted_flow_ratio = v, nameof(Adjusted_flow_ratio)); }
        public int Adjusted_lost_time { get => Entity.Adjusted_lost_time; set => Set(Entity.Adjusted_lost_time, value, v => Entity.Adjusted_lost_time = v, nameof(Adjusted_lost_time)); }
        public int Adjusted_lost_time_noact { get => Entity.Adjusted_lost_time_noact; set => Set(Entity.Adjusted_lost_time_noact, value, v => Entity.Adjusted_lost_time_noact = v, nameof(Adjusted_lost_time_noact)); }
        public int Clearance_time_total { get => Entity.Clearance_time_total; set => Set(Entity.Clearance_time_total, value, v => Entity.Clearance_time_total = v, nameof(Clearance_time_total)); }
        public int Clearance1_time { get => Entity.Clearance1_time; set => Set(Entity.Clearance1_time, value, v => Entity.Clearance1_time = v, nameof(Clearance1_time)); }
        public int Clearance1_time_option { get => Entity.Clearance1_time_option; set => Set(Entity.Clearance1_time_option, value, v => Entity.Clearance1_time_option = v, nameof(Clearance1_time_option)); }
        public int Clearance2_time { get => Entity.Clearance2_time; set => Set(Entity.Clearance2_time, value, v => Entity.Clearance2_time = v, nameof(Clearance2_time)); }
        public int Clearance2_time_option { get => Entity.Clearance2_time_option; set => Set(Entity.Clearance2_time_option, value, v => Entity.Clearance2_time_option = v, nameof(Clearance2_time_option)); }
        public bool Critical_mov { get => Entity.Critical_mov; set => Set(Entity.Critical_mov, value, v => Entity.Critical_mov = v, nameof(Critical_mov)); }
        public int Displayed_start_time { get => Entity.Displayed_start_time; set => Set(Entity.Displayed_start_time, value, v => Entity.Displayed_start_time = v, nameof(Displayed_start_time)); }
        public int Eff_end_time { get => Entity.Eff_end_time; set => Set(Entity.Eff_end_time, value, v => Entity.Eff_end_time = v, nameof(Eff_end_time)); }
        public int Eff_green { get => Entity.Eff_green; set => Set(Entity.Eff_green, value, v => Entity.Eff_green = v, nameof(Eff_green)); }
        public int Eff_min_walk_time_noact { get => Entity.Eff_min_walk_time_noact; set => Set(Entity.Eff_min_walk_time_noact, value, v => Entity.Eff_min_walk_time_noact = v, nameof(Eff_min_walk_time_noact)); }
        public int Eff_start_time { get => Entity.Eff_start_time; set => Set(Entity.Eff_start_time, value, v => Entity.Eff_start_time = v, nameof(Eff_start_time)); }
        public int End_gain { get => Entity.End_gain; set => Set(Entity.End_gain, value, v => Entity.End_gain = v, nameof(End_gain)); }
        public int End_phase { get => Entity.End_phase; set => Set(Entity.End_phase, value, v => Entity.End_phase = v, nameof(End_phase)); }
        public float Flow_ratio { get => Entity.Flow_ratio; set => Set(Entity.Flow_ratio, value, v => Entity.Flow_ratio = v, nameof(Flow_ratio)); }
        public int Greenperiod { get => Entity.Greenperiod; set => Set(Entity.Greenperiod, value, v => Entity.Greenperiod = v, nameof(Greenperiod)); }
        public int Min_max_flag { get => Entity.Min_max_flag; set => Set(Entity.Min_max_flag, value, v => Entity.Min_max_flag = v, nameof(Min_max_flag)); }
        public int Min_walk_time { get => Entity.Min_walk_time; set => Set(Entity.Min_walk_time, value, v => Entity.Min_walk_time = v, nameof(Min_walk_time)); }
        public int Ped_maximum_time { get => Entity.Ped_maximum_time; set => Set(Entity.Ped_maximum_time, value, v => Entity.Ped_maximum_time = v, nameof(Ped_maximum_time)); }
        public int Ped_maximum_time_option { get => Entity.Ped_maximum_time_option; set => Set(Entity.Ped_maximum_time_option, value, v => Entity.Ped_maximum_time_option = v, nameof(Ped_maximum_time_option)); }
        public int Ped_minimum_time { get => Entity.Ped_minimum_time; set => Set(Entity.Ped_minimum_time, value, v => Entity.Ped_minimum_time = v, nameof(Ped_minimum_time)); }
        public bool Ped_minimum_time_user_spec { get => Entity.Ped_minimum_time_user_spec; set => Set(Entity.Ped_minimum_time_user_spec, value, v => Entity.Ped_minimum_time_user_spec = v, nameof(Ped_minimum_time_user_spec)); }
        public int Ped_negative_end_gain { get => Entity.Ped_negative_end_gain; set => Set(Entity.Ped_negative_end_gain, value, v => Entity.Ped_negative_end_gain = v, nameof(Ped_negative_end_gain)); }
        public float Practical_degree_of_saturation { get => Entity.Practical_degree_of_saturation; set => Set(Entity.Practical_degree_of_saturation, value, v => Entity.Practical_degree_of_saturation = v, nameof(Practical_degree_of_saturation)); }
        public bool Priority { get => Entity.Priority; set => Set(Entity.Priority, value, v => Entity.Priority = v, nameof(Priority)); }
        public float Prob_ped_arrival { get => Entity.Prob_ped_arrival; set => Set(Entity.Prob_ped_arrival, value, v => Entity.Prob_ped_arrival = v, nameof(Prob_ped_arrival)); }
        public int Prob_ped_arrival_option { get => Entity.Prob_ped_arrival_option; set => Set(Entity.Prob_ped_arrival_option, value, v => Entity.Prob_ped_arrival_option = v, nameof(Prob_ped_arrival_option)); }
        public float Reqd_green_time_ratio { get => Entity.Reqd_green_time_ratio; set => Set(Entity.Reqd_green_time_ratio, value, v => Entity.Reqd_green_time_ratio = v, nameof(Reqd_green_time_ratio)); }
        public float Reqd_time { get => Entity.Reqd_time; set => Set(Entity.Reqd_time, value, v => Entity.Reqd_time = v, nameof(Reqd_time)); }
        public float Satn_flow { get => Entity.Satn_flow; set => Set(Entity.Satn_flow, value, v => Entity.Satn_flow = v, nameof(Satn_flow)); }
        public int Start_intergrn_noact { get => Entity.Start_intergrn_noact; set => Set(Entity.Start_intergrn_noact, value, v => Entity.Start_intergrn_noact = v, nameof(Start_intergrn_noact)); }
        public int Start_loss { get => Entity.Start_loss; set => Set(Entity.Start_loss, value, v => Entity.Start_loss = v, nameof(Start_loss)); }
        public int Start_phase { get => Entity.Start_phase; set => Set(Entity.Start_phase, value, v => Entity.Start_phase = v, nameof(Start_phase)); }
        public float Tmin_noact { get => Entity.Tmin_noact; set => Set(Entity.Tmin_noact, value, v => Entity.Tmin_noact = v, nameof(Tmin_noact)); }
        public int Total_walk_time { get => Entity.Total_walk_time; set => Set(Entity.Total_walk_time, value, v => Entity.Total_walk_time = v, nameof(Total_walk_time)); }
        public bool Undetected { get => Entity.Undetected; set => Set(Entity.Undetected, value, v => Entity.Undetected = v, nameof(Undetected)); }
        public int Walk_extension_time { get => Entity.Walk_extension_time; set => Set(Entity.Walk_extension_time, value, v => Entity.Walk_extension_time = v, nameof(Walk_extension_time)); }
        public int Output_movement_ped_gp_id { get => Entity.Output_movement_ped_gp_id; set => Set(Entity.Output_movement_ped_gp_id, value, v => Entity.Output_movement_ped_gp_id = v, nameof(Output_movement_ped_gp_id)); }
        public int Displayed_end_time { get => Entity.Displayed_end_time; set => Set(Entity.Displayed_end_time, value, v => Entity.Displayed_end_time = v, nameof(Displayed_end_time)); }
        public int Eff_min_walk_time { get => Entity.Eff_min_walk_time; set => Set(Entity.Eff_min_walk_time, value, v => Entity.Eff_min_walk_time = v, nameof(Eff_min_walk_time)); }
        public int Lost_time { get => Entity.Lost_time; set => Set(Entity.Lost_time, value, v => Entity.Lost_time = v, nameof(Lost_time)); }
        public bool No_arrival { get => Entity.No_arrival; set => Set(Entity.No_arrival, value, v => Entity.No_arrival = v, nameof(No_arrival)); }
        public int Output_movement_ped_id { get => Entity.Output_movement_ped_id; set => Set(Entity.Output_movement_ped_id, value, v => Entity.Output_movement_ped_id = v, nameof(Output_movement_ped_id)); }
        public int Start_intergrn { get => Entity.Start_intergrn; set => Set(Entity.Start_intergrn, value, v => Entity.Start_intergrn = v, nameof(Start_intergrn)); }
        public float Tmax { get => Entity.Tmax; set => Set(Entity.Tmax, value, v => Entity.Tmax = v, nameof(Tmax)); }
        public float Tmin { get => Entity.Tmin; set => Set(Entity.Tmin, value, v => Entity.Tmin = v, nameof(Tmin)); }
        public float Unadj_reqd_time { get => Entity.Unadj_reqd_time; set => Set(Entity.Unadj_reqd_time, value, v => Entity.Unadj_reqd_time = v, nameof(Unadj_reqd_time)); }

        internal Output_movement_ped _Output_movement_ped;

        public Output_movement_ped Output_movement_ped
        {
            get => _Output_movement_ped;
            set
            {
                if (_Output_movement_ped == value)
                    return;
                SendPropertyChanging();
                if (_Output_movement_ped != null)
                {
                    _Output_movement_ped.Entity.Output_movement_ped_gps.Remove(Entity);
                    _Output_movement_ped.Output_movement_ped_gps.Remove(this);
                }
                _Output_movement_ped = value;
                Entity.Output_movement_ped = value?.Entity;
                if (value != null)
                {
                    value.Output_movement_ped_gps.Add(this);
                    if (!value.Entity.Output_movement_ped_gps.Contains(Entity))
                        value.Entity.Output_movement_ped_gps.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_movement_ped));
            }
        }
    }
}
