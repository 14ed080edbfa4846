using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkResultTarget
    {
        public int NetworkResultTarget_id { get; set; }
        public int Analysis_level { get; set; }
        public int? NetworkSite_id { get; set; }
        public int Network_id { get; set; }
        public int Option { get; set; }
        public int? Route_id { get; set; }
        public bool SYS_DELETED { get; set; }
        public virtual Network Network { get; set; }
        public virtual NetworkSite NetworkSite { get; set; }
        public virtual Route Route { get; set; }
    }
}
