using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of the volume of one movement class of a vehicle movement of a volume bin.
    /// </summary>
    public partial class SiteVolumeMovVehODMC
    {
        public int SiteVolumeMovVehODMC_id { get; set; }
        public int MCClass { get; set; }
        public double Volume { get; set; }
        public float PeakFlowFactor { get; set; }
        public float FlowScale { get; set; }
        public float GrowthRate { get; set; }
        public float Occupancy { get; set; }
        public int SiteVolumeMovVehOD_id { get; set; }
        public virtual SiteVolumeMovVehOD SiteVolumeMovVehOD { get; set; }
    }
}
