using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_movement.
    /// </summary>
    public partial class Lane_movement
    {
        public int Lane_movement_id { get; set; }
        public int? Destination_lane_id { get; set; }
        public float Lane_blockage_calib_factor { get; set; }
        public int Source_lane_id { get; set; }
        [ForeignKey(nameof(Destination_lane_id))]
        public virtual Lane DestinationLane { get; set; }
        [ForeignKey(nameof(Source_lane_id))]
        public virtual Lane SourceLane { get; set; }
        public virtual ICollection<Lane_movement_mc> Lane_movement_mcs { get; set; } = new HashSet<Lane_movement_mc>();
    }
}
