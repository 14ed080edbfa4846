using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Movement_vehicle_od_mc.
    /// </summary>
    public partial class Movement_vehicle_od_mc
    {
        public int Movement_vehicle_od_mc_id { get; set; }
        public float Approach_distance { get; set; }
        public bool Approach_distance_user { get; set; }
        public float Approach_speed { get; set; }
        public float Arrival_percentage { get; set; }
        public int Arrival_type { get; set; }
        public int Coordination_type { get; set; }
        public float Early_cutoff { get; set; }
        public int End_gain { get; set; }
        public bool Exists { get; set; }
        public float Exit_distance { get; set; }
        public bool Exit_distance_user { get; set; }
        public float Exit_speed { get; set; }
        public float Extra_midblock_delay { get; set; }
        public float Flow_scale { get; set; }
        public float Gap_acceptance_factor { get; set; }
        public float Growth_rate { get; set; }
        public bool Has_extra_midblock_delay { get; set; }
        public bool Hook_turn { get; set; }
        public bool Is_early_cutoff { get; set; }
        public bool Is_high_priority { get; set; }
        public bool Is_late_release { get; set; }
        public bool Is_major_mov { get; set; }
        public float Late_release { get; set; }
        public int Maximum_green_time { get; set; }
        public bool Maximum_green_time_user { get; set; }
        public int Minimum_green_time { get; set; }
        public bool Minimum_green_time_user { get; set; }
        public int? Movement_class_id { get; set; }
        public int Movement_vehicle_od_id { get; set; }
        public float Negotiation_distance { get; set; }
        public bool Negotiation_distance_user { get; set; }
        public float Negotiation_radius { get; set; }
        public int Negotiation_radius_option { get; set; }
        public float Negotiation_speed { get; set; }
        public bool Negotiation_speed_user { get; set; }
        public bool Non_actuated { get; set; }
        public float Occupancy { get; set; }
        public float Opposing_ped_effect_critical_gap { get; set; }
        public float Opposing_ped_effect_followup_headway { get; set; }
        public int Opposing_ped_effect_option { get; set; }
        public int Opposing_ped_effect_option_signals { get; set; }
        public int Opposing_ped_effect_start_loss { get; set; }
        public float Opposing_veh_factor { get; set; }
        public float Peak_flow_factor { get; set; }
        public int Phase_actuation_option { get; set; }
        public float Phase_actuation_percent { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public bool Practical_degree_of_saturation_user { get; set; }
        public float Queue_space { get; set; }
        public int Start_loss { get; set; }
        public int Stopline_travel_time { get; set; }
        public bool Stopline_travel_time_user { get; set; }
        public bool Turn_on_red { get; set; }
        public float Turn_radius { get; set; }
        public int Turn_veh_effect_option { get; set; }
        public float Turning_veh_factor { get; set; }
        public float Vehicle_length { get; set; }
        public double Volume { get; set; }
        public virtual Movement_class Movement_class { get; set; }
        public virtual Movement_vehicle_od Movement_vehicle_od { get; set; }
    }
}
