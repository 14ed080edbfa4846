namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_lane_exit_merge_param.
    /// </summary>
    public partial class Model_lane_exit_merge_param
    {
        public float Critical_gap { get; set; }
        public float Followup_headway { get; set; }
        public int Merge_type { get; set; }
        public float Minimum_departures { get; set; }
        public int Model_id { get; set; }
        public int Model_lane_exit_merge_param_id { get; set; }
        public float Percent_opposing_mergelane { get; set; }
        public float Percent_opposing_shortlane { get; set; }
        public Model Model { get; set; }
    }
}
