using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Movement_ped.
    /// </summary>
    public partial class Movement_ped
    {
        public int Movement_ped_id { get; set; }
        public int Actuation_option { get; set; }
        public float Actuation_percent { get; set; }
        public float Approach_distance { get; set; }
        public int Clearance1_time { get; set; }
        public bool Clearance1_time_user { get; set; }
        public int Clearance2_time { get; set; }
        public int Clearance2_time_option { get; set; }
        public float Conflict_zone_length { get; set; }
        public bool Conflict_zone_length_user { get; set; }
        public int Control_type { get; set; }
        public float Crossing_distance { get; set; }
        public bool Crossing_distance_user { get; set; }
        public float Crossing_setback_distance { get; set; }
        public float Crossing_speed { get; set; }
        public float Crosswalk_space { get; set; }
        public string Display_id { get; set; }
        public int End_gain { get; set; }
        public bool Exists { get; set; }
        public float Exit_distance { get; set; }
        public bool Exit_distance_user { get; set; }
        public float Flow_scale { get; set; }
        public float Growth_rate { get; set; }
        public bool Is_high_priority { get; set; }
        public bool Is_walk_time_extended { get; set; }
        public int Maximum_green_time { get; set; }
        public bool Maximum_green_time_user { get; set; }
        public int Minimum_clearance_time { get; set; }
        public int Minimum_green_time { get; set; }
        public bool Minimum_green_time_user { get; set; }
        public int Minimum_walk_time { get; set; }
        public float Opposing_ped_factor { get; set; }
        public int Origin { get; set; }
        public float Peak_flow_factor { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public bool Practical_degree_of_saturation_user { get; set; }
        public float Queue_space { get; set; }
        public int Saturation_flow_rate { get; set; }
        public int Site_id { get; set; }
        public int Stage_no { get; set; }
        public int Start_loss { get; set; }
        public int Type { get; set; }
        public float Volume { get; set; }
        public float Walking_speed { get; set; }
        public virtual Site Site { get; set; }
    }
}
