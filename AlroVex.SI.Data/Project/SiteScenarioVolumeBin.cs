using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The link of a site scenario to a volume bin it uses.
    /// </summary>
    public partial class SiteScenarioVolumeBin : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteScenarioVolumeBin>
    {
        public SiteScenarioVolumeBin()
            : this(null)
        {
        }

        public SiteScenarioVolumeBin(AlroVex.SI.Entities.ProjectDB.SiteScenarioVolumeBin entity)
            : base(entity)
        {
        }

        internal SiteScenario _Scenario;

        /// <summary>
        /// The scenario of the link; setting it (null included) moves the link.
        /// </summary>
        public SiteScenario Scenario
        {
            get { return _Scenario; }
            set
            {
                if (_Scenario == value)
                    return;
                _Scenario?.RemoveScenarioVolumeBin(this);
                value?.AddScenarioVolumeBin(this);
                SendPropertyChanged(nameof(Scenario));
            }
        }

        private SiteVolumeBin _VolumeBin;

        public SiteVolumeBin VolumeBin
        {
            get
            {
                if (_VolumeBin == null && Entity.SiteVolumeBin != null)
                    _VolumeBin = _Scenario?.Site?.Project?.AllSiteVolumeBins.FirstOrDefault(b => b.Entity == Entity.SiteVolumeBin) ?? new SiteVolumeBin(Entity.SiteVolumeBin);
                return _VolumeBin;
            }
            set
            {
                SendPropertyChanging();
                _VolumeBin = value;
                Entity.SiteVolumeBin = value?.Entity;
                SendPropertyChanged(nameof(VolumeBin));
            }
        }
    }
}
