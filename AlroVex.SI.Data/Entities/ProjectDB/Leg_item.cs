using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Leg_item.
    /// </summary>
    public partial class Leg_item
    {
        public int Leg_item_id { get; set; }
        public int Leg_id { get; set; }
        public int Position { get; set; }
        public virtual Leg Leg { get; set; }
        public virtual ICollection<Island> Islands { get; set; } = new HashSet<Island>();
        public virtual ICollection<Lane> Lanes { get; set; } = new HashSet<Lane>();
    }
}
