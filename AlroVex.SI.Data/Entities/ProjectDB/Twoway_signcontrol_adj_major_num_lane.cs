using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Twoway_signcontrol_adj_major_num_lane.
    /// </summary>
    public partial class Twoway_signcontrol_adj_major_num_lane
    {
        public int Twoway_signcontrol_adj_major_num_lane_id { get; set; }
        public float Critical_gap_adj { get; set; }
        public float Followup_headway_adj { get; set; }
        public int Major_num_lane { get; set; }
        public int Movement_type { get; set; }
        public int Site_id { get; set; }
        public virtual Site Site { get; set; }
    }
}
