namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_movement_ped.
    /// </summary>
    public partial class Model_movement_ped
    {
        public int Actuation_option { get; set; }
        public float Actuation_percent { get; set; }
        public float Approach_distance { get; set; }
        public float Clearance1_time { get; set; }
        public bool Clearance1_time_user { get; set; }
        public float Clearance2_time { get; set; }
        public int Clearance2_time_option { get; set; }
        public float Conflict_zone_length { get; set; }
        public bool Conflict_zone_length_user { get; set; }
        public float Crossing_distance { get; set; }
        public bool Crossing_distance_user { get; set; }
        public float Crossing_setback_distance { get; set; }
        public float Crossing_speed { get; set; }
        public float Crosswalk_space { get; set; }
        public float End_gain { get; set; }
        public float Exit_distance { get; set; }
        public bool Exit_distance_user { get; set; }
        public float Flow_scale { get; set; }
        public float Growth_rate { get; set; }
        public bool Is_high_priority { get; set; }
        public float Maximum_green_time { get; set; }
        public bool Maximum_green_time_user { get; set; }
        public float Minimum_clearance_time { get; set; }
        public float Minimum_green_time { get; set; }
        public bool Minimum_green_time_user { get; set; }
        public float Minimum_walk_time { get; set; }
        public int Model_id { get; set; }
        public int Model_movement_ped_id { get; set; }
        public float Opposing_ped_factor { get; set; }
        public float Peak_flow_factor { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public bool Practical_degree_of_saturation_user { get; set; }
        public float Queue_space { get; set; }
        public int Saturation_flow_rate { get; set; }
        public float Start_loss { get; set; }
        public float Volume { get; set; }
        public float Walking_speed { get; set; }
        public Model Model { get; set; }
    }
}
