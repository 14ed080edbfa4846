using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of the link of a site scenario to a volume bin.
    /// </summary>
    public partial class SiteScenarioVolumeBin
    {
        public int SiteScenarioVolumeBin_id { get; set; }
        public int Position { get; set; }
        public int SiteScenario_id { get; set; }
        public int? SiteVolumeBin_id { get; set; }
        public virtual SiteScenario SiteScenario { get; set; }
        public virtual SiteVolumeBin SiteVolumeBin { get; set; }
    }
}
