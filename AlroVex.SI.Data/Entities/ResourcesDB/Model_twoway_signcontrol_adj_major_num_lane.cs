namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_twoway_signcontrol_adj_major_num_lane.
    /// </summary>
    public partial class Model_twoway_signcontrol_adj_major_num_lane
    {
        public float Critical_gap_adj { get; set; }
        public float Followup_headway_adj { get; set; }
        public int Major_num_lane { get; set; }
        public int Model_id { get; set; }
        public int Model_twoway_signcontrol_adj_major_num_lane_id { get; set; }
        public int Movement_type { get; set; }
        public Model Model { get; set; }
    }
}
