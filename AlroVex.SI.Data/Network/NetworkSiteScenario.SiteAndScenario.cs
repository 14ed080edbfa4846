using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class NetworkSiteScenario
    {
        private NetworkSite _NetworkSite;
        private SiteScenario _SiteScenario;

        public NetworkSite NetworkSite
        {
            get
            {
                if (_NetworkSite == null && Entity.NetworkSite != null)
                    _NetworkSite = NetworkScenario?.Network?.NetworkSites.FirstOrDefault(s => s.Entity == Entity.NetworkSite);
                return _NetworkSite;
            }
            set
            {
                _NetworkSite = value;
                Entity.NetworkSite = value?.Entity;
                SendPropertyChanged(nameof(NetworkSite));
            }
        }

        /// <summary>
        /// The scenario of the site to analyse (kept by its ID).
        /// </summary>
        public SiteScenario SiteScenario
        {
            get
            {
                if (_SiteScenario == null && Entity.SiteScenarioID != null)
                    _SiteScenario = NetworkSite?.Site?.Scenarios.FirstOrDefault(s => s.ID == Entity.SiteScenarioID);
                return _SiteScenario;
            }
            set
            {
                if (_SiteScenario == value)
                    return;
                SendPropertyChanging();
                _SiteScenario = value;
                Entity.SiteScenarioID = value?.ID;
                SendPropertyChanged(nameof(SiteScenario));
            }
        }
    }
}
