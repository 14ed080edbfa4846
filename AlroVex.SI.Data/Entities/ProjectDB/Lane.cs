using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane.
    /// </summary>
    public partial class Lane
    {
        public int Lane_id { get; set; }
        public int Configuration { get; set; }
        public int Control_type { get; set; }
        public int Curved_lane_type { get; set; }
        public float Grade { get; set; }
        public int Laneno { get; set; }
        public int Leg_item_id { get; set; }
        public int Type { get; set; }
        public float Width { get; set; }
        public virtual Leg_item Leg_item { get; set; }
        public virtual ICollection<Island> Islands { get; set; } = new HashSet<Island>();
        public virtual ICollection<Lane_approach> Lane_approaches { get; set; } = new HashSet<Lane_approach>();
        public virtual ICollection<Lane_exit> Lane_exits { get; set; } = new HashSet<Lane_exit>();
        public virtual ICollection<Lane_movement> Lane_movements_as_DestinationLane { get; set; } = new HashSet<Lane_movement>();
        public virtual ICollection<Lane_movement> Lane_movements_as_SourceLane { get; set; } = new HashSet<Lane_movement>();
        public virtual ICollection<Lane_segment> Lane_segments { get; set; } = new HashSet<Lane_segment>();
    }
}
