using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class RouteFolder
    {
        public int RouteFolder_id { get; set; }
        public bool IsExpanded { get; set; }
        public string Name { get; set; }
        public int Network_id { get; set; }
        public int Position { get; set; }
        public virtual Network Network { get; set; }
        public virtual ICollection<Route> Routes { get; set; } = new HashSet<Route>();
    }
}
