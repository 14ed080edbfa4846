using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a pedestrian movement of a volume bin.
    /// </summary>
    public partial class SiteVolumeMovPed
    {
        public int SiteVolumeMovPed_id { get; set; }
        public int Origin { get; set; }
        public int Type { get; set; }
        public int StageNo { get; set; }
        public bool Exists { get; set; }
        public float Volume { get; set; }
        public float PeakFlowFactor { get; set; }
        public float FlowScale { get; set; }
        public float GrowthRate { get; set; }
        public int SiteVolumeBin_id { get; set; }
        public virtual SiteVolumeBin SiteVolumeBin { get; set; }
    }
}
