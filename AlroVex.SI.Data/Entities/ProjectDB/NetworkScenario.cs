using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkScenario
    {
        public int NetworkScenario_id { get; set; }
        public int Network_id { get; set; }
        public int Position { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public int VolumeType { get; set; }
        public bool Analyse { get; set; }
        public virtual Network Network { get; set; }
        public virtual ICollection<NetworkSiteScenario> NetworkSiteScenarios { get; set; } = new HashSet<NetworkSiteScenario>();
    }
}
