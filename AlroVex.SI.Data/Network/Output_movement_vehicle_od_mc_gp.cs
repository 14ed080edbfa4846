using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_movement_vehicle_od_mc_gp : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc_gp>
    {
        public Output_movement_vehicle_od_mc_gp()
            : this(null)
        {
        }

        public Output_movement_vehicle_od_mc_gp(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc_gp entity)
            : base(entity)
        {
        }

        public float Adjusted_flow_ratio { get => Entity.Adjusted_flow_ratio; set => Set(Entity.Adjusted_flow_ratio, value, v => Entity.Adjusted_flow_ratio = v, nameof(Adjusted_flow_ratio)); }
        public int Adjusted_lost_time { get => Entity.Adjusted_lost_time; set => Set(Entity.Adjusted_lost_time, value, v => Entity.Adjusted_lost_time = v, nameof(Adjusted_lost_time)); }
        public int Adjusted_lost_time_noact { get => Entity.Adjusted_lost_time_noact; set => Set(Entity.Adjusted_lost_time_noact, value, v => Entity.Adjusted_lost_time_noact = v, nameof(Adjusted_lost_time_noact)); }
        public bool Critical_mov { get => Entity.Critical_mov; set => Set(Entity.Critical_mov, value, v => Entity.Critical_mov = v, nameof(Critical_mov)); }
        public int Displayed_end_time { get => Entity.Displayed_end_time; set => Set(Entity.Displayed_end_time, value, v => Entity.Displayed_end_time = v, nameof(Displayed_end_time)); }
        public int Displayed_start_time { get => Entity.Displayed_start_time; set => Set(Entity.Displayed_start_time, value, v => Entity.Displayed_start_time = v, nameof(Displayed_start_time)); }
        public float Early_cutoff { get => Entity.Early_cutoff; set => Set(Entity.Early_cutoff, value, v => Entity.Early_cutoff = v, nameof(Early_cutoff)); }
        public bool Early_cutoff_applied { get => Entity.Early_cutoff_applied; set => Set(Entity.Early_cutoff_applied, value, v => Entity.Early_cutoff_applied = v, nameof(Early_cutoff_applied)); }
        public int Eff_end_time { get => Entity.Eff_end_time; set => Set(Entity.Eff_end_time, value, v => Entity.Eff_end_time = v, nameof(Eff_end_time)); }
        public int Eff_green { get => Entity.Eff_green; set => Set(Entity.Eff_green, value, v => Entity.Eff_green = v, nameof(Eff_green)); }
        public int Eff_start_time { get => Entity.Eff_start_time; set => Set(Entity.Eff_start_time, value, v => Entity.Eff_start_time = v, nameof(Eff_start_time)); }
        public int End_gain { get => Entity.End_gain; set => Set(Entity.End_gain, value, v => Entity.End_gain = v, nameof(End_gain)); }
        public int End_phase { get => Entity.End_phase; set => Set(Entity.End_phase, value, v => Entity.End_phase = v, nameof(End_phase)); }
        public float Flow_ratio { get => Entity.Flow_ratio; set => Set(Entity.Flow_ratio, value, v => Entity.Flow_ratio = v, nameof(Flow_ratio)); }
        public int Greenperiod { get => Entity.Greenperiod; set => Set(Entity.Greenperiod, value, v => Entity.Greenperiod = v, nameof(Greenperiod)); }
        public float Late_start { get => Entity.Late_start; set => Set(Entity.Late_start, value, v => Entity.Late_start = v, nameof(Late_start)); }
        public bool Late_start_applied { get => Entity.Late_start_applied; set => Set(Entity.Late_start_applied, value, v => Entity.Late_start_applied = v, nameof(Late_start_applied)); }
        public int Min_green_noact { get => Entity.Min_green_noact; set => Set(Entity.Min_green_noact, value, v => Entity.Min_green_noact = v, nameof(Min_green_noact)); }
        public int Min_max_flag { get => Entity.Min_max_flag; set => Set(Entity.Min_max_flag, value, v => Entity.Min_max_flag = v, nameof(Min_max_flag)); }
        public float Practical_degree_of_saturation { get => Entity.Practical_degree_of_saturation; set => Set(Entity.Practical_degree_of_saturation, value, v => Entity.Practical_degree_of_saturation = v, nameof(Practical_degree_of_saturation)); }
        public bool Priority { get => Entity.Priority; set => Set(Entity.Priority, value, v => Entity.Priority = v, nameof(Priority)); }
        public float Prob_veh_arrival { get => Entity.Prob_veh_arrival; set => Set(Entity.Prob_veh_arrival, value, v => Entity.Prob_veh_arrival = v, nameof(Prob_veh_arrival)); }
        public int Prob_veh_arrival_flag { get => Entity.Prob_veh_arrival_flag; set => Set(Entity.Prob_veh_arrival_flag, value, v => Entity.Prob_veh_arrival_flag = v, nameof(Prob_veh_arrival_flag)); }
        public float Red_arrow_drop_off { get => Entity.Red_arrow_drop_off; set => Set(Entity.Red_arrow_drop_off, value, v => Entity.Red_arrow_drop_off = v, nameof(Red_arrow_drop_off)); }
        public bool Red_arrow_drop_off_applied { get => Entity.Red_arrow_drop_off_applied; set => Set(Entity.Red_arrow_drop_off_applied, value, v => Entity.Red_arrow_drop_off_applied = v, nameof(Red_arrow_drop_off_applied)); }
        public float Reqd_green_time_ratio { get => Entity.Reqd_green_time_ratio; set => Set(Entity.Reqd_green_time_ratio, value, v => Entity.Reqd_green_time_ratio = v, nameof(Reqd_green_time_ratio)); }
        public float Reqd_time { get => Entity.Reqd_time; set => Set(Entity.Reqd_time, value, v => Entity.Reqd_time = v, nameof(Reqd_time)); }
        public float Satn_flow { get => Entity.Satn_flow; set => Set(Entity.Satn_flow, value, v => Entity.Satn_flow = v, nameof(Satn_flow)); }
        public int Satn_flow_flag { get => Entity.Satn_flow_flag; set => Set(Entity.Satn_flow_flag, value, v => Entity.Satn_flow_flag = v, nameof(Satn_flow_flag)); }
        public int Start_intergrn_noact { get => Entity.Start_intergrn_noact; set => Set(Entity.Start_intergrn_noact, value, v => Entity.Start_intergrn_noact = v, nameof(Start_intergrn_noact)); }
        public int Start_loss { get => Entity.Start_loss; set => Set(Entity.Start_loss, value, v => Entity.Start_loss = v, nameof(Start_loss)); }
        public int Start_phase { get => Entity.Start_phase; set => Set(Entity.Start_phase, value, v => Entity.Start_phase = v, nameof(Start_phase)); }
        public int Timing_data_type { get => Entity.Timing_data_type; set => Set(Entity.Timing_data_type, value, v => Entity.Timing_data_type = v, nameof(Timing_data_type)); }
        public float Tmin_noact { get => Entity.Tmin_noact; set => Set(Entity.Tmin_noact, value, v => Entity.Tmin_noact = v, nameof(Tmin_noact)); }
        public bool Undetected { get => Entity.Undetected; set => Set(Entity.Undetected, value, v => Entity.Undetected = v, nameof(Undetected)); }
        public int Output_movement_vehicle_od_mc_gp_id { get => Entity.Output_movement_vehicle_od_mc_gp_id; set => Set(Entity.Output_movement_vehicle_od_mc_gp_id, value, v => Entity.Output_movement_vehicle_od_mc_gp_id = v, nameof(Output_movement_vehicle_od_mc_gp_id)); }
        public bool Coord_mov_runs { get => Entity.Coord_mov_runs; set => Set(Entity.Coord_mov_runs, value, v => Entity.Coord_mov_runs = v, nameof(Coord_mov_runs)); }
        public int Displayed_green_time { get => Entity.Displayed_green_time; set => Set(Entity.Displayed_green_time, value, v => Entity.Displayed_green_time = v, nameof(Displayed_green_time)); }
        public int Lost_time { get => Entity.Lost_time; set => Set(Entity.Lost_time, value, v => Entity.Lost_time = v, nameof(Lost_time)); }
        public bool No_arrival { get => Entity.No_arrival; set => Set(Entity.No_arrival, value, v => Entity.No_arrival = v, nameof(No_arrival)); }
        public bool Opposed { get => Entity.Opposed; set => Set(Entity.Opposed, value, v => Entity.Opposed = v, nameof(Opposed)); }
        public int Output_movement_vehicle_od_mc_id { get => Entity.Output_movement_vehicle_od_mc_id; set => Set(Entity.Output_movement_vehicle_od_mc_id, value, v => Entity.Output_movement_vehicle_od_mc_id = v, nameof(Output_movement_vehicle_od_mc_id)); }
        public float Queue_move_up_speed { get => Entity.Queue_move_up_speed; set => Set(Entity.Queue_move_up_speed, value, v => Entity.Queue_move_up_speed = v, nameof(Queue_move_up_speed)); }
        public int Start_intergrn { get => Entity.Start_intergrn; set => Set(Entity.Start_intergrn, value, v => Entity.Start_intergrn = v, nameof(Start_intergrn)); }
        public float Tmax { get => Entity.Tmax; set => Set(Entity.Tmax, value, v => Entity.Tmax = v, nameof(Tmax)); }
        public float Tmin { get => Entity.Tmin; set => Set(Entity.Tmin, value, v => Entity.Tmin = v, nameof(Tmin)); }
        public float Unadj_reqd_time { get => Entity.Unadj_reqd_time; set => Set(Entity.Unadj_reqd_time, value, v => Entity.Unadj_reqd_time = v, nameof(Unadj_reqd_time)); }

        internal Output_movement_vehicle_od_mc _Output_movement_vehicle_od_mc;

        public Output_movement_vehicle_od_mc Output_movement_vehicle_od_mc
        {
            get => _Output_movement_vehicle_od_mc;
            set
            {
                if (_Output_movement_vehicle_od_mc == value)
                    return;
                SendPropertyChanging();
                if (_Output_movement_vehicle_od_mc != null)
                {
                    _Output_movement_vehicle_od_mc.Entity.Output_movement_vehicle_od_mc_gps.Remove(Entity);
                    _Output_movement_vehicle_od_mc.Output_movement_vehicle_od_mc_gps.Remove(this);
                }
                _Output_movement_vehicle_od_mc = value;
                Entity.Output_movement_vehicle_od_mc = value?.Entity;
                if (value != null)
                {
                    value.Output_movement_vehicle_od_mc_gps.Add(this);
                    if (!value.Entity.Output_movement_vehicle_od_mc_gps.Contains(Entity))
                        value.Entity.Output_movement_vehicle_od_mc_gps.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_movement_vehicle_od_mc));
            }
        }
    }
}
