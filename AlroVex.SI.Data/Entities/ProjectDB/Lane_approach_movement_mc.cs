using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_approach_movement_mc.
    /// </summary>
    public partial class Lane_approach_movement_mc
    {
        public int Lane_approach_movement_mc_id { get; set; }
        public bool Exists { get; set; }
        public int Lane_approach_movement_id { get; set; }
        public int? Movement_class_id { get; set; }
        public virtual Lane_approach_movement Lane_approach_movement { get; set; }
        public virtual Movement_class Movement_class { get; set; }
    }
}
