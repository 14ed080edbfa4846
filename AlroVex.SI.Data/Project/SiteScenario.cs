using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A scenario of a site: the volumes it is analysed with, its own (local) volumes or those of
    /// volume bins of the volume store.
    /// </summary>
    public partial class SiteScenario : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteScenario>
    {
        public SiteScenario()
            : this(null)
        {
        }

        public SiteScenario(AlroVex.SI.Entities.ProjectDB.SiteScenario entity)
            : base(entity)
        {
        }

        public string ID { get => Entity.ID; set => Set(Entity.ID, value, v => Entity.ID = v, nameof(ID)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public bool Analyse { get => Entity.Analyse; set => Set(Entity.Analyse, value, v => Entity.Analyse = v, nameof(Analyse)); }
        public enumSISiteScenarioVolumeTypes VolumeType { get => (enumSISiteScenarioVolumeTypes)Entity.VolumeType; set => Set(Entity.VolumeType, (int)value, v => Entity.VolumeType = v, nameof(VolumeType)); }

        internal Site _Site;

        /// <summary>
        /// The site of the scenario; setting it moves the scenario to that site.
        /// </summary>
        public Site Site
        {
            get { return _Site; }
            set
            {
                if (_Site == value)
                    return;
                _Site?.RemoveScenario(this);
                value?.AddScenario(this);
                SendPropertyChanged(nameof(Site));
            }
        }

        /// <summary>
        /// A copy of the scenario (with its links to volume bins), not in any site.
        /// </summary>
        public SiteScenario Clone()
        {
            return new SiteScenario(RecordCloner.Clone(Entity));
        }

        /// <summary>
        /// True for the scenario of the site's own volumes.
        /// </summary>
        public bool IsLocal
        {
            get { return VolumeType == enumSISiteScenarioVolumeTypes.ConnectedFromLocalVolumes; }
        }

        private HashSet<SiteScenarioVolumeBin> _ScenarioVolumeBins;

        public HashSet<SiteScenarioVolumeBin> ScenarioVolumeBins
        {
            get { return LoadChildren(ref _ScenarioVolumeBins, Entity.SiteScenarioVolumeBins, e => new SiteScenarioVolumeBin(e) { _Scenario = this }); }
        }

        internal void AddScenarioVolumeBin(SiteScenarioVolumeBin link)
        {
            link._Scenario = this;
            AddChild(ScenarioVolumeBins, Entity.SiteScenarioVolumeBins, link, link.Entity);
        }

        internal void RemoveScenarioVolumeBin(SiteScenarioVolumeBin link)
        {
            RemoveChild(ScenarioVolumeBins, Entity.SiteScenarioVolumeBins, link, link.Entity);
            link._Scenario = null;
        }

        /// <summary>
        /// Links the volume bin to the scenario, after its other bins.
        /// </summary>
        public void AddNewSiteScenarioVolumeBin(SiteVolumeBin bin)
        {
            var link = new SiteScenarioVolumeBin();
            link.Entity.Position = ScenarioVolumeBins.Any() ? ScenarioVolumeBins.Max(b => b.Entity.Position) + 1 : 0;
            link.VolumeBin = bin;
            AddScenarioVolumeBin(link);
        }

        public IEnumerable<SiteScenarioVolumeBin> SortedSiteScenarioVolumeBins
        {
            get { return ScenarioVolumeBins.OrderBy(b => b.Entity.Position).ToList(); }
        }

        /// <summary>
        /// The volume bin the scenario analyses (its first linked bin).
        /// </summary>
        public SiteVolumeBin SelectedVolumeBin
        {
            get { return IsLocal ? null : SortedSiteScenarioVolumeBins.Select(b => b.VolumeBin).FirstOrDefault(b => b != null); }
        }

        /// <summary>
        /// Drops the scenario's links to the bin (the bin is being deleted).
        /// </summary>
        internal void UnlinkVolumeBin(SiteVolumeBin bin)
        {
            foreach (SiteScenarioVolumeBin link in ScenarioVolumeBins.Where(b => b.VolumeBin == bin).ToList())
                RemoveScenarioVolumeBin(link);
        }
    }
}
