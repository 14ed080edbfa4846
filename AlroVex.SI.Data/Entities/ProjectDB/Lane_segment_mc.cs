using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_segment_mc.
    /// </summary>
    public partial class Lane_segment_mc
    {
        public int Lane_segment_mc_id { get; set; }
        public bool Exists { get; set; }
        public int Lane_segment_id { get; set; }
        public int? Movement_class_id { get; set; }
        public float Percent_change_to_left { get; set; }
        public float Percent_change_to_right { get; set; }
        public virtual Lane_segment Lane_segment { get; set; }
        public virtual Movement_class Movement_class { get; set; }
    }
}
