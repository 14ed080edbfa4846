using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Network_mc
    {
        public int Network_mc_id { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public float LowerLimitOfSpeedEfficiency { get; set; }
        public int MC_class { get; set; }
        public int Network_id { get; set; }
        public virtual Network Network { get; set; }
    }
}
