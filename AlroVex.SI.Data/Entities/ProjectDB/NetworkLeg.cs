using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkLeg
    {
        public int NetworkLeg_id { get; set; }
        public int? Leg_id { get; set; }
        public int NetworkSite_id { get; set; }
        public virtual Leg Leg { get; set; }
        public virtual NetworkSite NetworkSite { get; set; }
        public virtual ICollection<NetworkLegConnection> NetworkLegConnection1s { get; set; } = new HashSet<NetworkLegConnection>();
        public virtual ICollection<NetworkLegConnection> NetworkLegConnection2s { get; set; } = new HashSet<NetworkLegConnection>();
    }
}
