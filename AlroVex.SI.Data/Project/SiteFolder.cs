using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A folder of the project pane holding sites.
    /// </summary>
    public partial class SiteFolder : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteFolder>
    {
        public SiteFolder()
            : this(null)
        {
        }

        public SiteFolder(AlroVex.SI.Entities.ProjectDB.SiteFolder entity)
            : base(entity)
        {
        }

        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public bool IsExpanded { get => Entity.IsExpanded; set => Set(Entity.IsExpanded, value, v => Entity.IsExpanded = v, nameof(IsExpanded)); }

        internal Project _Project;

        public Project Project
        {
            get { return _Project; }
        }

        private HashSet<Site> _Sites;

        public HashSet<Site> Sites
        {
            get
            {
                if (_Sites == null)
                    _Sites = new HashSet<Site>(Entity.Sites.ToList().Select(e => new Site(e) { _SiteFolder = this, _Project = _Project }));
                return _Sites;
            }
        }

        public IEnumerable<Site> SortedSites
        {
            get { return Sites.OrderBy(s => s.Position).ToList(); }
        }

        public void AddSite(Site site)
        {
            if (site._SiteFolder != null && site._SiteFolder != this)
                site._SiteFolder.RemoveSite(site);
            site._SiteFolder = this;
            site.Entity.SiteFolder = Entity;
            if (!Entity.Sites.Contains(site.Entity))
                Entity.Sites.Add(site.Entity);
            Sites.Add(site);
            if (_Project != null)
                site.AttachToProject(_Project);
        }

        internal void RemoveSite(Site site)
        {
            Sites.Remove(site);
            Entity.Sites.Remove(site.Entity);
            site.Entity.SiteFolder = null;
            site._SiteFolder = null;
        }

        public void NotifySortedSitesChanged()
        {
            SendPropertyChanged(nameof(SortedSites));
        }
    }
}
