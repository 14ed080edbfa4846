namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_leg.
    /// </summary>
    public partial class Model_leg
    {
        public float Approach_distance { get; set; }
        public float Area_type_factor { get; set; }
        public float Driver_population_adjustment { get; set; }
        public float Exit_distance { get; set; }
        public bool Exit_distance_user { get; set; }
        public float Extra_bunching { get; set; }
        public float Extra_bunching_nw { get; set; }
        public bool Extra_bunching_nw_user { get; set; }
        public bool Extra_bunching_user { get; set; }
        public bool Is_departure_headway_awsc_applied { get; set; }
        public bool Is_uturn_before_intersection { get; set; }
        public bool Is_uturn_before_intersection_excluded_from_signal_analysis { get; set; }
        public int Model_id { get; set; }
        public int Model_leg_id { get; set; }
        public Model Model { get; set; }
    }
}
