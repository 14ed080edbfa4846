using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a volume bin of the site volume store: movement volumes by leg and movement class, with their settings.
    /// </summary>
    public partial class SiteVolumeBin
    {
        public int SiteVolumeBin_id { get; set; }
        public string Name { get; set; }
        public string ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Position { get; set; }
        public bool DriveOnLeft { get; set; }
        public int Units { get; set; }
        public int UnitTimeForVolumes { get; set; }
        public int PeakFlowPeriod { get; set; }
        public int VolumeDataMethod { get; set; }
        public int HoursPerYear { get; set; }
        public string Created_date_string { get; set; }
        public string Created_version { get; set; }
        public string Modified_date_string { get; set; }
        public string Modified_version { get; set; }
        public int SiteVolumeBinFolder_id { get; set; }
        public virtual SiteVolumeBinFolder SiteVolumeBinFolder { get; set; }
        public virtual ICollection<SiteVolumeLeg> SiteVolumeLegs { get; set; } = new HashSet<SiteVolumeLeg>();
        public virtual ICollection<SiteVolumeMovVehOD> SiteVolumeMovVehODs { get; set; } = new HashSet<SiteVolumeMovVehOD>();
        public virtual ICollection<SiteVolumeMovPed> SiteVolumeMovPeds { get; set; } = new HashSet<SiteVolumeMovPed>();
        public virtual ICollection<SiteVolumeMC> SiteVolumeMCs { get; set; } = new HashSet<SiteVolumeMC>();
        public virtual ICollection<SiteScenarioVolumeBin> SiteScenarioVolumeBins { get; set; } = new HashSet<SiteScenarioVolumeBin>();
    }
}
