/*
 * Wraps a project entity from the project database as a serializable object that raises change
 * events, for the V9 conversion data. Scalar properties read and write straight through to the
 * wrapped entity, raising PropertyChanging before and PropertyChanged after each real change.
 * Child collections are created on first access. The network, site, folder and custom repository
 * model sets are filled from the entity's own collections at that moment, while analyses and
 * diagnostics start empty. Linking a network or site to its folder reads the matching folder
 * collection, so folder wrappers are built before the first such link. The Sorted views order
 * those lazily built sets by folder position and then by position.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference=true makes the data contract serializer keep object identity, so children that
    /// point back to this project through their Project property are written as references rather
    /// than as nested copies.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Project : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every PropertyChanging raise; its empty property name tells listeners that
        /// some property is changing without saying which one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Backing store for every scalar property; Initialize puts a new entity here when none is
        /// given, so a wrapper that is freshly constructed or being deserialized never starts with
        /// it null.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Project _entity;

        /// <summary>
        /// Each child set stays null until its property getter first runs, and that null check is
        /// what triggers the one-time load from the entity.
        /// </summary>
        private HashSet<Analysis> _Analyses;
        private HashSet<Network> _Networks;
        private HashSet<Repository_model_custom> _Repository_model_customs;
        private HashSet<SIDiagnostic> _SIDiagnostics;
        private HashSet<Site> _Sites;
        private HashSet<NetworkFolder> _NetworkFolders;
        private HashSet<SiteFolder> _SiteFolders;

        /// <summary>
        /// Holds whatever database context outside code assigns through SIProjectDB; nothing in
        /// this class reads it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private SIP9DB _siProjectDB;

        #region Construction

        /// <summary>
        /// Starts with a blank entity, so the scalar getters work at once and the loaded child
        /// collections come out empty.
        /// </summary>
        public Project()
        {
            Initialize(null);
        }

        /// <summary>
        /// Passing null behaves exactly like the parameterless constructor.
        /// </summary>
        public Project(AlroVex.SI.Entities.ProjectDB.Project entity)
        {
            Initialize(entity);
        }

        /// <summary>
        /// The setter accepts null, but every scalar getter and setter dereferences Entity, so it
        /// must be non-null before they run. Swapping the entity does not reset child sets that
        /// were already built.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Project Entity
        {
            get
            {
                return _entity;
            }
            set
            {
                _entity = value;
            }
        }

        #endregion

        #region Change Notification

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised before the entity is changed, always with the same static empty-name args object.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Builds a new args object on each call so listeners learn which property changed.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Simple Properties

        /// <summary>
        /// Each scalar setter compares with the entity's current value and returns without events
        /// when they are equal; for strings the comparison is by content, and null counts as
        /// different from an empty string.
        /// </summary>
        [DataMember()]
        [global::System.ComponentModel.DataAnnotations.Key()]
        public int Project_id
        {
            get
            {
                return Entity.Project_id;
            }
            set
            {
                if (Entity.Project_id != value)
                {
                    SendPropertyChanging();
                    Entity.Project_id = value;
                    SendPropertyChanged("Project_id");
                }
            }
        }

        [DataMember()]
        public string Name
        {
            get
            {
                return Entity.Name;
            }
            set
            {
                if (Entity.Name != value)
                {
                    SendPropertyChanging();
                    Entity.Name = value;
                    SendPropertyChanged("Name");
                }
            }
        }

        [DataMember()]
        public string Description
        {
            get
            {
                return Entity.Description;
            }
            set
            {
                if (Entity.Description != value)
                {
                    SendPropertyChanging();
                    Entity.Description = value;
                    SendPropertyChanged("Description");
                }
            }
        }

        [DataMember()]
        public string Created_date_string
        {
            get
            {
                return Entity.Created_date_string;
            }
            set
            {
                if (Entity.Created_date_string != value)
                {
                    SendPropertyChanging();
                    Entity.Created_date_string = value;
                    SendPropertyChanged("Created_date_string");
                }
            }
        }

        [DataMember()]
        public string Created_by
        {
            get
            {
                return Entity.Created_by;
            }
            set
            {
                if (Entity.Created_by != value)
                {
                    SendPropertyChanging();
                    Entity.Created_by = value;
                    SendPropertyChanged("Created_by");
                }
            }
        }

        [DataMember()]
        public string Created_by_company
        {
            get
            {
                return Entity.Created_by_company;
            }
            set
            {
                if (Entity.Created_by_company != value)
                {
                    SendPropertyChanging();
                    Entity.Created_by_company = value;
                    SendPropertyChanged("Created_by_company");
                }
            }
        }

        [DataMember()]
        public string Created_version
        {
            get
            {
                return Entity.Created_version;
            }
            set
            {
                if (Entity.Created_version != value)
                {
                    SendPropertyChanging();
                    Entity.Created_version = value;
                    SendPropertyChanged("Created_version");
                }
            }
        }

        [DataMember()]
        public string Modified_date_string
        {
            get
            {
                return Entity.Modified_date_string;
            }
            set
            {
                if (Entity.Modified_date_string != value)
                {
                    SendPropertyChanging();
                    Entity.Modified_date_string = value;
                    SendPropertyChanged("Modified_date_string");
                }
            }
        }

        [DataMember()]
        public string Modified_by
        {
            get
            {
                return Entity.Modified_by;
            }
            set
            {
                if (Entity.Modified_by != value)
                {
                    SendPropertyChanging();
                    Entity.Modified_by = value;
                    SendPropertyChanged("Modified_by");
                }
            }
        }

        [DataMember()]
        public string Modified_by_company
        {
            get
            {
                return Entity.Modified_by_company;
            }
            set
            {
                if (Entity.Modified_by_company != value)
                {
                    SendPropertyChanging();
                    Entity.Modified_by_company = value;
                    SendPropertyChanged("Modified_by_company");
                }
            }
        }

        [DataMember()]
        public string Modified_version
        {
            get
            {
                return Entity.Modified_version;
            }
            set
            {
                if (Entity.Modified_version != value)
                {
                    SendPropertyChanging();
                    Entity.Modified_version = value;
                    SendPropertyChanged("Modified_version");
                }
            }
        }

        [DataMember()]
        public string Min_version_required
        {
            get
            {
                return Entity.Min_version_required;
            }
            set
            {
                if (Entity.Min_version_required != value)
                {
                    SendPropertyChanging();
                    Entity.Min_version_required = value;
                    SendPropertyChanged("Min_version_required");
                }
            }
        }

        #endregion

        #region Nav Properties

        /// <summary>
        /// Nothing in this class fills this set from the entity; it starts empty on first read.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Analysis> Analyses
        {
            get
            {
                if (_Analyses == null)
                {
                    _Analyses = new HashSet<Analysis>();
                }
                return _Analyses;
            }
        }

        /// <summary>
        /// Each Add method only assigns the back-reference; it does not insert obj into the
        /// matching set itself.
        /// </summary>
        public void AddAnalysis(Analysis obj)
        {
            obj.Project = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Network> Networks
        {
            get
            {
                if (_Networks == null)
                {
                    // The set must exist before LoadNetworks runs, because the load both filters
                    // against it and adds to it.
                    _Networks = new HashSet<Network>();
                    LoadNetworks();
                }
                return _Networks;
            }
        }

        /// <summary>
        /// Example: with three networks on the entity and an empty set, all three are wrapped,
        /// added, given this project, and linked to the folder wrapper whose entity matches their
        /// folder.
        /// </summary>
        private void LoadNetworks()
        {
            if (Entity != null)
            {
                // Skips entities already wrapped; ToList takes a snapshot before the loop adds to
                // _Networks, so the filter is judged against the set as it was when the load
                // began.
                var networks = Entity.Networks.Where(e => !_Networks.Any(o => o.Entity == e));
                foreach (var e in networks.ToList())
                {
                    Network p = new Network { Entity = e };
                    _Networks.Add(p);
                    p.Project = this;
                    if (e.NetworkFolder != null)
                    {
                        // Reading NetworkFolders here builds the folder wrappers on first use;
                        // First throws InvalidOperationException when no folder wrapper holds that
                        // folder entity.
                        p.NetworkFolder = NetworkFolders.First(c => c.Entity == e.NetworkFolder);
                    }
                }
            }
        }

        public void AddNetwork(Network obj)
        {
            obj.Project = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Repository_model_custom> Repository_model_customs
        {
            get
            {
                if (_Repository_model_customs == null)
                {
                    _Repository_model_customs = new HashSet<Repository_model_custom>();
                    LoadRepository_model_customs();
                }
                return _Repository_model_customs;
            }
        }

        private void LoadRepository_model_customs()
        {
            if (Entity != null)
            {
                // On the getter's first call this list is empty, so every custom repository model
                // entity gets a wrapper.
                var currentEntities = _Repository_model_customs.Select(o => o.Entity).ToList();
                foreach (var childEntity in
                    Entity.Repository_model_customs.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    // Adds nothing to _Repository_model_customs itself; the new wrapper is
                    // connected only through the child.Project assignment.
                    var child = new Repository_model_custom(childEntity);

                    child.Project = this;
                }
            }
        }

        public void AddRepository_model_custom(Repository_model_custom obj)
        {
            obj.Project = this;
        }

        /// <summary>
        /// Like Analyses, this set is never loaded from the entity and starts empty.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<SIDiagnostic> SIDiagnostics
        {
            get
            {
                if (_SIDiagnostics == null)
                {
                    _SIDiagnostics = new HashSet<SIDiagnostic>();
                }
                return _SIDiagnostics;
            }
        }

        public void AddSIDiagnostic(SIDiagnostic obj)
        {
            obj.Project = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Site> Sites
        {
            get
            {
                if (_Sites == null)
                {
                    // Created before LoadSites for the same reason as _Networks: the load filters
                    // against this set and adds to it.
                    _Sites = new HashSet<Site>();
                    LoadSites();
                }
                return _Sites;
            }
        }

        private void LoadSites()
        {
            if (Entity != null)
            {
                var sites = Entity.Sites.Where(e => !_Sites.Any(o => o.Entity == e));
                foreach (var e in sites.ToList())
                {
                    // Each site wrapper is added to _Sites directly before its back-reference and
                    // folder link are set.
                    Site p = new Site { Entity = e };
                    _Sites.Add(p);
                    p.Project = this;
                    if (e.SiteFolder != null)
                    {
                        // Reading SiteFolders may build the folder wrappers here; First throws
                        // when no folder wrapper matches the site's folder entity.
                        p.SiteFolder = SiteFolders.First(c => c.Entity == e.SiteFolder);
                    }
                }
            }
        }

        public void AddSite(Site obj)
        {
            obj.Project = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<NetworkFolder> NetworkFolders
        {
            get
            {
                if (_NetworkFolders == null)
                {
                    _NetworkFolders = new HashSet<NetworkFolder>();
                    LoadNetworkFolders();
                }
                return _NetworkFolders;
            }
        }

        private void LoadNetworkFolders()
        {
            if (Entity != null)
            {
                // Entities already wrapped are excluded; on the first call from the getter nothing
                // is excluded.
                var currentEntities = _NetworkFolders.Select(o => o.Entity).ToList();
                foreach (var childEntity in
                    Entity.NetworkFolders.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    // Adds nothing to _NetworkFolders itself; only child.Project is assigned.
                    var child = new NetworkFolder(childEntity);

                    child.Project = this;
                }
            }
        }

        public void AddNetworkFolder(NetworkFolder obj)
        {
            obj.Project = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<SiteFolder> SiteFolders
        {
            get
            {
                if (_SiteFolders == null)
                {
                    _SiteFolders = new HashSet<SiteFolder>();
                    LoadSiteFolders();
                }
                return _SiteFolders;
            }
        }

        private void LoadSiteFolders()
        {
            if (Entity != null)
            {
                // Entities already wrapped are excluded; on the first call from the getter nothing
                // is excluded.
                var currentEntities = _SiteFolders.Select(o => o.Entity).ToList();
                foreach (var childEntity in
                    Entity.SiteFolders.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    // Adds nothing to _SiteFolders itself; only child.Project is assigned.
                    var child = new SiteFolder(childEntity);

                    child.Project = this;
                }
            }
        }

        public void AddSiteFolder(SiteFolder obj)
        {
            obj.Project = this;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The null-coalescing step guarantees Entity is non-null after construction or
        /// deserialization.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Project entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Project();
        }
        #endregion

        /// <summary>
        /// The data contract serializer does not run constructors, so this gives the object a fresh
        /// entity before data members are assigned; without it the first scalar setter would
        /// dereference a null Entity.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize(null);
        }

        #region NavigationProperties

        /// <summary>
        /// Plain holder for the context; reading or writing it triggers no loading or change
        /// events.
        /// </summary>
        public SIP9DB SIProjectDB
        {
            get
            {
                return _siProjectDB;
            }
            set
            {
                _siProjectDB = value;
            }
        }

        internal void OnLoaded()
        {
        }
        #endregion
        /// <summary>
        /// Reading this may trigger the one-time folder load; the ordering runs only when the
        /// result is enumerated, and folders with equal Position keep the set's own enumeration
        /// order.
        /// </summary>
        public IEnumerable<SiteFolder> SortedSiteFolders
        {
            get
            {
                return SiteFolders.OrderBy(o => o.Position);
            }
        }

        /// <summary>
        /// Orders by SiteFolderPosition first, then Position: sites with (folder, own) positions
        /// (1,0), (0,2), (0,1) come out as (0,1), (0,2), (1,0).
        /// </summary>
        public IEnumerable<Site> SortedSites
        {
            get
            {
                return Sites.OrderBy(s => s.SiteFolderPosition).ThenBy(s => s.Position);
            }
        }

        public IEnumerable<NetworkFolder> SortedNetworkFolders
        {
            get
            {
                return NetworkFolders.OrderBy(o => o.Position);
            }
        }

        /// <summary>
        /// Same two-level ordering as SortedSites, applied to networks by NetworkFolderPosition and
        /// then Position.
        /// </summary>
        public IEnumerable<Network> SortedNetworks
        {
            get
            {
                return Networks.OrderBy(n => n.NetworkFolderPosition).ThenBy(n => n.Position);
            }
        }
    }
}
