namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_lane.
    /// </summary>
    public partial class Model_lane
    {
        public int Curved_lane_type { get; set; }
        public float Grade { get; set; }
        public int Model_id { get; set; }
        public int Model_lane_id { get; set; }
        public Model Model { get; set; }
    }
}
