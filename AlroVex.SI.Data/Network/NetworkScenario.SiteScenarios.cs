using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A scenario of a network: for each network site, the site scenario (demand) to analyse.
    /// </summary>
    public partial class NetworkScenario
    {
        public void AddNetworkSiteScenario(NetworkSiteScenario networkSiteScenario)
        {
            networkSiteScenario.NetworkScenario = this;
        }

        public IEnumerable<NetworkSiteScenario> SortedNetworkSiteScenarios
        {
            get { return NetworkSiteScenarios.Where(s => s.NetworkSite != null).OrderBy(s => s.NetworkSite.Name).ToList(); }
        }

        public SiteScenario GetSiteScenarioByNetworkSite(NetworkSite networkSite)
        {
            return NetworkSiteScenarios.FirstOrDefault(s => s.NetworkSite == networkSite)?.SiteScenario;
        }

        /// <summary>
        /// The ID of the site scenario all sites use when they use the same, else "-".
        /// </summary>
        public string CommonSiteScenarioDisplay
        {
            get
            {
                List<string> ids = NetworkSiteScenarios.Select(s => s.SiteScenario?.ID).Distinct().ToList();
                return ids.Count == 1 && ids[0] != null ? ids[0] : "-";
            }
        }
    }
}
