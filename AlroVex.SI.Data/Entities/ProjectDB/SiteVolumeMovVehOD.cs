using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a vehicle movement of a volume bin.
    /// </summary>
    public partial class SiteVolumeMovVehOD
    {
        public int SiteVolumeMovVehOD_id { get; set; }
        public int Origin { get; set; }
        public int Destination { get; set; }
        public bool Exists { get; set; }
        public double Total_volume { get; set; }
        public int SiteVolumeBin_id { get; set; }
        public virtual SiteVolumeBin SiteVolumeBin { get; set; }
        public virtual ICollection<SiteVolumeMovVehODMC> SiteVolumeMovVehODMCs { get; set; } = new HashSet<SiteVolumeMovVehODMC>();
    }
}
