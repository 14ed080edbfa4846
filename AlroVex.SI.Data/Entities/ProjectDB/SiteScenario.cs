using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a scenario of a site: which volumes (local or of volume bins) the site is analysed with.
    /// </summary>
    public partial class SiteScenario
    {
        public int SiteScenario_id { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public bool Analyse { get; set; }
        public int VolumeType { get; set; }
        public int Site_id { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<SiteScenarioVolumeBin> SiteScenarioVolumeBins { get; set; } = new HashSet<SiteScenarioVolumeBin>();
    }
}
