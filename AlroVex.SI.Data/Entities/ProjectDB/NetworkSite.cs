using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkSite
    {
        public int NetworkSite_id { get; set; }
        public int CoordinatedOption { get; set; }
        public int DiagnosticStatus { get; set; }
        public bool IsIncludedInProjectSummary { get; set; }
        public bool IsReference { get; set; }
        public float LayoutX { get; set; }
        public float LayoutY { get; set; }
        public int? NetworkCCG_id { get; set; }
        public int Network_id { get; set; }
        public int Offset { get; set; }
        public int? Site_id { get; set; }
        public int Spare_int_1 { get; set; }
        public int Spare_int_2 { get; set; }
        public int Spare_int_3 { get; set; }
        public int Spare_int_4 { get; set; }
        public int Spare_int_5 { get; set; }
        public float Spare_real_1 { get; set; }
        public float Spare_real_2 { get; set; }
        public float Spare_real_3 { get; set; }
        public float Spare_real_4 { get; set; }
        public float Spare_real_5 { get; set; }
        public int ZIndex { get; set; }
        public virtual Network Network { get; set; }
        public virtual NetworkCCG NetworkCCG { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<NetworkLeg> NetworkLegs { get; set; } = new HashSet<NetworkLeg>();
        public virtual ICollection<NetworkResultTarget> NetworkResultTargets { get; set; } = new HashSet<NetworkResultTarget>();
        public virtual ICollection<RouteNwSite> RouteNwSites { get; set; } = new HashSet<RouteNwSite>();
    }
}
