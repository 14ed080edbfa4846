using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The project of one project file: its site folders (holding the sites), network folders
    /// (holding the networks), volume stores and user models.
    /// </summary>
    public partial class Project : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Project>
    {
        public Project()
            : this(null)
        {
        }

        public Project(AlroVex.SI.Entities.ProjectDB.Project entity)
            : base(entity)
        {
        }

        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public string Modified_version { get => Entity.Modified_version; set => Set(Entity.Modified_version, value, v => Entity.Modified_version = v, nameof(Modified_version)); }
        public string Min_version_required { get => Entity.Min_version_required; set => Set(Entity.Min_version_required, value, v => Entity.Min_version_required = v, nameof(Min_version_required)); }
        public string Description { get => Entity.Description; set => Set(Entity.Description, value, v => Entity.Description = v, nameof(Description)); }
        public string Created_by => Entity.Created_by;
        public string Created_date_string => Entity.Created_date_string;
        public string Modified_by => Entity.Modified_by;
        public string Modified_date_string => Entity.Modified_date_string;

        /// <summary>
        /// The database the project was read from.
        /// </summary>
        public SIProjectDB SIProjectDB { get; set; }

        /// <summary>
        /// The project file the user opened; the database itself works on a copy of it.
        /// </summary>
        public string OriginalProjectFileFullPath { get; set; }

        /// <summary>
        /// Set while routes are being converted, so the route pane knows to refresh afterwards.
        /// </summary>
        public bool RouteConversionFlag { get; set; }

        public List<Network> CurrentSelectedNetworks { get; set; }

        public List<Network> CurrentSelectedNetworksExcludeFolders { get; set; }

        /// <summary>
        /// The sites and site folders selected in the project pane.
        /// </summary>
        public List<Site> SelectedSites { get; set; } = new List<Site>();

        public List<SiteFolder> SelectedSiteFolders { get; set; } = new List<SiteFolder>();

        public bool IsNewCreated { get; set; }

        /// <summary>
        /// The folder of the project file, where debug output of processing goes.
        /// </summary>
        public string DebugFolderPath { get; set; }

        #region Objects edited by a dialog

        /// <summary>
        /// The sites and networks a dialog changed besides its own object (a quick input applied
        /// to several); when the dialog's changes are accepted, each site's priority rows are made
        /// to match its movements and crossings (the priorities set kept), and their outputs are
        /// removed.
        /// </summary>
        private readonly HashSet<object> _EditedObjects = new HashSet<object>();

        public void MarkObjectAsEdited(Site site)
        {
            _EditedObjects.Add(site);
        }

        public void MarkObjectAsEdited(Network network)
        {
            _EditedObjects.Add(network);
        }

        public void RemoveObjectFromEditedObjects(Site site)
        {
            _EditedObjects.Remove(site);
        }

        /// <summary>
        /// Resets the priority rows of the edited sites (the priorities set kept), removes their
        /// outputs (with those of their networks) and those of the edited networks, and empties the
        /// list.
        /// </summary>
        public void RemoveOutputsOfEditedObjects()
        {
            foreach (object edited in _EditedObjects.ToList())
            {
                if (edited is Site site)
                {
                    site.ResetMovControlData();
                    site.RemoveOutputset(true, true, true);
                }
                else if (edited is Network network)
                    network.RemoveOutput(true, false);
            }
            _EditedObjects.Clear();
        }

        public void ClearEditedObjects()
        {
            _EditedObjects.Clear();
        }

        #endregion

        public event EventHandler<ProjectEventArgs> ProjectEvent;

        public void RaiseProjectEvent(enumSIProjectEventType eventType, object eventdata, object eventdata1, object eventdata2)
        {
            ProjectEvent?.Invoke(this, new ProjectEventArgs(eventType, eventdata, eventdata1, eventdata2));
        }

        /// <summary>
        /// Stamps the project with the time and program version of this change.
        /// </summary>
        public void UpdateModifiedInfo()
        {
            string now = DateTime.UtcNow.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
            string version = SIProjectDB.ProgramVersion?.ToString();
            if (string.IsNullOrEmpty(Entity.Created_date_string))
            {
                Entity.Created_date_string = now;
                Entity.Created_version = version;
            }
            Entity.Modified_date_string = now;
            Modified_version = version;
        }

        #region Children

        private HashSet<SiteFolder> _SiteFolders;

        public HashSet<SiteFolder> SiteFolders
        {
            get
            {
                if (_SiteFolders == null)
                    _SiteFolders = new HashSet<SiteFolder>(Entity.SiteFolders.ToList().Select(e => new SiteFolder(e) { _Project = this }));
                return _SiteFolders;
            }
        }

        public void AddSiteFolder(SiteFolder folder)
        {
            folder._Project = this;
            folder.Entity.Project = Entity;
            if (!Entity.SiteFolders.Contains(folder.Entity))
                Entity.SiteFolders.Add(folder.Entity);
            SiteFolders.Add(folder);
            // Sites that came with the folder belong to this project too.
            foreach (Site site in folder.Sites)
                site.AttachToProject(this);
            SendPropertyChanged(nameof(SortedSiteFolders));
        }

        private HashSet<NetworkFolder> _NetworkFolders;

        public HashSet<NetworkFolder> NetworkFolders
        {
            get
            {
                if (_NetworkFolders == null)
                {
                    _NetworkFolders = new HashSet<NetworkFolder>();
                    foreach (var e in Entity.NetworkFolders.ToList())
                        _NetworkFolders.Add(new NetworkFolder(e) { Project = this });
                }
                return _NetworkFolders;
            }
        }

        public void AddNetworkFolder(NetworkFolder folder)
        {
            folder.Project = this;
            if (!Entity.NetworkFolders.Contains(folder.Entity))
                Entity.NetworkFolders.Add(folder.Entity);
            NetworkFolders.Add(folder);
            SendPropertyChanged(nameof(SortedNetworkFolders));
        }

        private HashSet<SiteVolumeBinFolder> _SiteVolumeBinFolders;

        public HashSet<SiteVolumeBinFolder> SiteVolumeBinFolders
        {
            get
            {
                if (_SiteVolumeBinFolders == null)
                    _SiteVolumeBinFolders = new HashSet<SiteVolumeBinFolder>(Entity.SiteVolumeBinFolders.ToList().Select(e => new SiteVolumeBinFolder(e) { _Project = this }));
                return _SiteVolumeBinFolders;
            }
        }

        private HashSet<AssignVolumeBinFolder> _AssignVolumeBinFolders;

        public HashSet<AssignVolumeBinFolder> AssignVolumeBinFolders
        {
            get
            {
                if (_AssignVolumeBinFolders == null)
                {
                    _AssignVolumeBinFolders = new HashSet<AssignVolumeBinFolder>();
                    foreach (var e in Entity.AssignVolumeBinFolders.ToList())
                        _AssignVolumeBinFolders.Add(new AssignVolumeBinFolder(e) { Project = this });
                }
                return _AssignVolumeBinFolders;
            }
        }

        private HashSet<Repository_model_custom> _Repository_model_customs;

        /// <summary>
        /// The user models stored in the project, for sites whose model is not a built-in one.
        /// </summary>
        public HashSet<Repository_model_custom> Repository_model_customs
        {
            get
            {
                if (_Repository_model_customs == null)
                    _Repository_model_customs = new HashSet<Repository_model_custom>(Entity.Repository_model_customs.ToList().Select(e => new Repository_model_custom(e)));
                return _Repository_model_customs;
            }
        }

        public void RemoveRepositoryModelCustoms(List<Repository_model_custom> models)
        {
            foreach (Repository_model_custom model in models)
                RemoveChild(Repository_model_customs, Entity.Repository_model_customs, model, model.Entity);
        }

        private HashSet<SIMap> _SIMaps;

        public HashSet<SIMap> SIMaps
        {
            get
            {
                if (_SIMaps == null)
                    _SIMaps = new HashSet<SIMap>(Entity.SIMaps.ToList().Select(e => new SIMap(e) { _Project = this }));
                return _SIMaps;
            }
        }

        /// <summary>
        /// The map the project shows; the project gets one the first time it is asked for.
        /// </summary>
        public SIMap CurrentSIMap
        {
            get
            {
                SIMap map = SIMaps.FirstOrDefault();
                if (map == null)
                {
                    map = new SIMap { Project = this };
                }
                return map;
            }
        }

        /// <summary>
        /// Removes the project's maps with their stored records.
        /// </summary>
        public void RemoveSIMaps()
        {
            foreach (SIMap map in SIMaps.ToList())
                RemoveChild(SIMaps, Entity.SIMaps, map, map.Entity);
        }

        #endregion

        #region Lists

        public IEnumerable<SiteFolder> SortedSiteFolders
        {
            get { return SiteFolders.OrderBy(f => f.Position).ToList(); }
        }

        public IEnumerable<Site> AllSites
        {
            get { return SiteFolders.SelectMany(f => f.Sites).ToList(); }
        }

        public IEnumerable<Site> SortedSites
        {
            get { return SortedSiteFolders.SelectMany(f => f.SortedSites).ToList(); }
        }

        public IEnumerable<Site> SortedInputCompatibleSites
        {
            get { return SortedSites.Where(s => s.IsInputDataCompatible).ToList(); }
        }

        public IEnumerable<Site> SortedOutputCompatibleSites
        {
            get { return SortedSites.Where(s => s.IsOutputDataCompatible).ToList(); }
        }

        public bool HasSites
        {
            get { return SiteFolders.Any(f => f.Sites.Any()); }
        }

        public IEnumerable<NetworkFolder> SortedNetworkFolders
        {
            get { return NetworkFolders.OrderBy(f => f.Position).ToList(); }
        }

        public IEnumerable<Network> AllNetworks
        {
            get { return NetworkFolders.SelectMany(f => f.Networks).ToList(); }
        }

        public IEnumerable<Network> SortedNetworks
        {
            get { return SortedNetworkFolders.SelectMany(f => f.SortedNetworks).ToList(); }
        }

        public IEnumerable<Network> SortedInputCompatibleNetworks
        {
            get { return SortedNetworks.Where(n => n.IsInputDataCompatible).ToList(); }
        }

        public IEnumerable<Network> SortedOutputCompatibleNetworks
        {
            get { return SortedNetworks.Where(n => n.IsOutputDataCompatible).ToList(); }
        }

        public bool HasNetworks
        {
            get { return NetworkFolders.Any(f => f.Networks.Any()); }
        }

        public IEnumerable<SiteVolumeBinFolder> SortedSiteVolumeBinFolders
        {
            get { return SiteVolumeBinFolders.OrderBy(f => f.Position).ToList(); }
        }

        public IEnumerable<SiteVolumeBin> AllSiteVolumeBins
        {
            get { return SiteVolumeBinFolders.SelectMany(f => f.VolumeBins).ToList(); }
        }

        public IEnumerable<SiteVolumeBin> SortedSiteVolumeBins
        {
            get { return SortedSiteVolumeBinFolders.SelectMany(f => f.SortedVolumeBins).ToList(); }
        }

        public IEnumerable<SiteVolumeBin> SortedInputCompatibleSiteVolumeBins
        {
            get { return SortedSiteVolumeBins.Where(b => b.IsInputDataCompatible).ToList(); }
        }

        public SiteVolumeBin FirstSiteVolumeBinInProject
        {
            get { return SortedSiteVolumeBins.FirstOrDefault(); }
        }

        public bool HasSiteVolumeBinFolders
        {
            get { return SiteVolumeBinFolders.Any(); }
        }

        public bool HasSiteVolumeBins
        {
            get { return SiteVolumeBinFolders.Any(f => f.VolumeBins.Any()); }
        }

        public IEnumerable<AssignVolumeBinFolder> SortedAssignVolumeBinFolders
        {
            get { return AssignVolumeBinFolders.OrderBy(f => f.Position).ToList(); }
        }

        public IEnumerable<AssignVolumeBin> AllAssignVolumeBins
        {
            get { return AssignVolumeBinFolders.SelectMany(f => f.VolumeBins).ToList(); }
        }

        public IEnumerable<AssignVolumeBin> SortedAssignVolumeBins
        {
            get { return SortedAssignVolumeBinFolders.SelectMany(f => f.SortedVolumeBins).ToList(); }
        }

        public bool HasAssignVolumeBinFolders
        {
            get { return AssignVolumeBinFolders.Any(); }
        }

        public bool HasAssignVolumeBins
        {
            get { return AssignVolumeBinFolders.Any(f => f.VolumeBins.Any()); }
        }

        #endregion
    }
}
