using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_segment.
    /// </summary>
    public partial class Lane_segment
    {
        public int Lane_segment_id { get; set; }
        public int Colour { get; set; }
        public int Control_type { get; set; }
        public string Display_id { get; set; }
        public int Diverge_direction { get; set; }
        public float Diverge_flow_factor { get; set; }
        public int Fill_style { get; set; }
        public int Lane_id { get; set; }
        public float Length { get; set; }
        public int Overflow_merge_lane_num_1 { get; set; }
        public int Overflow_merge_lane_num_2 { get; set; }
        public int Overflow_merge_lane_num_3 { get; set; }
        public int Overflow_merge_lane_num_4 { get; set; }
        public float Overflow_merge_lane_proportion_1 { get; set; }
        public float Overflow_merge_lane_proportion_2 { get; set; }
        public float Overflow_merge_lane_proportion_3 { get; set; }
        public float Overflow_merge_lane_proportion_4 { get; set; }
        public int Segment_no { get; set; }
        public int Type { get; set; }
        public virtual Lane Lane { get; set; }
        public virtual ICollection<Lane_segment_mc> Lane_segment_mcs { get; set; } = new HashSet<Lane_segment_mc>();
    }
}
