namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_lane_segment.
    /// </summary>
    public partial class Model_lane_segment
    {
        public bool Is_approach_lane { get; set; }
        public float Length { get; set; }
        public int Model_id { get; set; }
        public int Model_lane_segment_id { get; set; }
        public int Segment_no { get; set; }
        public int Type { get; set; }
        public Model Model { get; set; }
    }
}
