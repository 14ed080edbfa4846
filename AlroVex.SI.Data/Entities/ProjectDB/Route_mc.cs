using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Route_mc
    {
        public int Route_mc_id { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public float LowerLimitOfSpeedEfficiency { get; set; }
        public int MC_class { get; set; }
        public int Route_id { get; set; }
        public bool UseAssignRouteVolumeFactor { get; set; }
        public float AssignRouteVolumeFactor { get; set; }
        public virtual Route Route { get; set; }
    }
}
