using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_approach_movement.
    /// </summary>
    public partial class Lane_approach_movement
    {
        public int Lane_approach_movement_id { get; set; }
        public int Destination { get; set; }
        public float Free_queue { get; set; }
        public int Lane_approach_id { get; set; }
        public virtual Lane_approach Lane_approach { get; set; }
        public virtual ICollection<Lane_approach_movement_mc> Lane_approach_movement_mcs { get; set; } = new HashSet<Lane_approach_movement_mc>();
    }
}
