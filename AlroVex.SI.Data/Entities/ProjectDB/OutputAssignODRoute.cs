using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class OutputAssignODRoute
    {
        public int OutputAssignODRoute_id { get; set; }
        public int OutputAssignOD_id { get; set; }
        public int? Route_id { get; set; }
        public string Name { get; set; }
        public string RouteDescription { get; set; }
        public string Path { get; set; }
        public virtual OutputAssignOD OutputAssignOD { get; set; }
        public virtual Route Route { get; set; }
        public virtual ICollection<OutputAssignODRoutePerformance> OutputAssignODRoutePerformances { get; set; } = new HashSet<OutputAssignODRoutePerformance>();
    }
}
