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
        public virtual ICollection<NetworkLegConnection> NetworkLegConnections_as_NetworkLeg1 { get; set; } = new HashSet<NetworkLegConnection>();
        public virtual ICollection<NetworkLegConnection> NetworkLegConnections_as_NetworkLeg2 { get; set; } = new HashSet<NetworkLegConnection>();

        /// <summary>
        /// The connections that start at this leg (this leg is their NetworkLeg1).
        /// </summary>
        public ICollection<NetworkLegConnection> NetworkLegConnection1s => NetworkLegConnections_as_NetworkLeg1;

        /// <summary>
        /// The connections that end at this leg (this leg is their NetworkLeg2).
        /// </summary>
        public ICollection<NetworkLegConnection> NetworkLegConnection2s => NetworkLegConnections_as_NetworkLeg2;
    }
}
