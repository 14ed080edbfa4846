using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class RouteNwSite
    {
        public int RouteNwSite_id { get; set; }
        public int CoordinatedOption { get; set; }
        public int Destination { get; set; }
        public bool IsRefSite { get; set; }
        public int? NetworkSite_id { get; set; }
        public int Offset { get; set; }
        public int Origin { get; set; }
        public int Position { get; set; }
        public int Route_id { get; set; }
        public virtual NetworkSite NetworkSite { get; set; }
        public virtual Route Route { get; set; }
        public virtual ICollection<RouteLaneApproach> RouteLaneApproaches { get; set; } = new HashSet<RouteLaneApproach>();
    }
}
