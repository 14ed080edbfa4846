using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class RouteLaneApproach
    {
        public int RouteLaneApproach_id { get; set; }
        public int Laneno { get; set; }
        public int MC_class { get; set; }
        public int RouteNwSite_id { get; set; }
        public virtual RouteNwSite RouteNwSite { get; set; }
    }
}
