using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkSiteScenario
    {
        public int NetworkSiteScenario_id { get; set; }
        public int NetworkScenario_id { get; set; }
        public int? NetworkSite_id { get; set; }
        public string SiteScenarioID { get; set; }
        public virtual NetworkScenario NetworkScenario { get; set; }
        public virtual NetworkSite NetworkSite { get; set; }
    }
}
