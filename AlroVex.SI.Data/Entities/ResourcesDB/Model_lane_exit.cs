namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_lane_exit.
    /// </summary>
    public partial class Model_lane_exit
    {
        public bool Is_merge_applied { get; set; }
        public int Merge_type { get; set; }
        public int Model_id { get; set; }
        public int Model_lane_exit_id { get; set; }
        public Model Model { get; set; }
    }
}
