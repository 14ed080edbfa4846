/*
 * Wraps a single analysis record from the project database entity model in a serializable object
 * that reports its own changes. Each scalar property reads and writes straight through the wrapped
 * Entity, so the entity holds those values and the wrapper adds only
 * PropertyChanging/PropertyChanged notifications, raised only when a value actually differs. The
 * reference properties keep a wrapper-side field and the entity-side link in step. The three child
 * collections are built lazily, on first read, by wrapping the entity's own children. Entity must
 * exist before any property is used, and both constructors and the deserialization hook set it
 * through Initialize.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Runtime.Serialization;
    
    [DataContract(IsReference=true)]
    public partial class Analysis : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Wrapper-side counterparts of the entity's references. The getters return these fields,
        /// not Entity.Network, Entity.Site or Entity.Project, so for a wrapper built around an
        /// existing entity they stay null until the matching setter runs.
        /// </summary>
        private Network _Network;
        private Site _Site;
        private Project _Project;
        /// <summary>
        /// Each stays null until its collection property is first read; that getter creates the set
        /// and fills it from Entity in one step.
        /// </summary>
        private HashSet<Designlife> _Designlifes;
        private HashSet<Flowscale> _Flowscales;
        private HashSet<Sensitivity_group> _Sensitivity_groups;

        #region Constructors
            /// <summary>
            /// Creates a fresh, empty entity to back the wrapper.
            /// </summary>
            public Analysis()
            {
                Initialize();
            }	
        
            /// <summary>
            /// Wraps an existing entity; passing null behaves like the parameterless constructor
            /// because Initialize substitutes a new entity.
            /// </summary>
            public Analysis(AlroVex.SI.Entities.ProjectDB.Analysis entity)
            {
                Initialize(entity);
            }
        #endregion

        #region Properties exposing entities

            /// <summary>
            /// Backs every scalar property and entity link. Replacing it does not refresh the
            /// lazily built collections or the reference fields.
            /// </summary>
            internal AlroVex.SI.Entities.ProjectDB.Analysis Entity
            {
                get;
                set;
            }

        #endregion
                    
        #region ChangeTracking

        /// <summary>
        /// Uses one shared argument object with an empty property name, so listeners learn that
        /// some property is about to change but not which one.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null) 
                PropertyChanging(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
			if (PropertyChanged != null) 
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Primitive Properties - override make the DataMember Required
        /// <summary>
        /// Setting the key to its current value, such as 0 on a new entity, raises no events.
        /// </summary>
        [DataMember, Key]
        public int Analysis_id
        {
            get { return Entity.Analysis_id; }
            set
            {
                if (Entity.Analysis_id != value)
                {
                    SendPropertyChanging();
                    Entity.Analysis_id = value;
                    SendPropertyChanged("Analysis_id");
                }
            }
        }

        [DataMember]
        public int Project_id
        {
            get { return Entity.Project_id; }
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

        /// <summary>
        /// Nullable comparison treats null to null as no change, while null to 5 or 5 to null is a
        /// change, so clearing an unset Site_id fires nothing.
        /// </summary>
        [DataMember]
        public global::System.Nullable<int> Site_id
        {
            get { return Entity.Site_id; }
            set
            {
                if (Entity.Site_id != value)
                {
                    SendPropertyChanging();
                    Entity.Site_id = value;
                    SendPropertyChanged("Site_id");
                }
            }
        }

        [DataMember]
        public global::System.Nullable<int> Network_id
        {
            get { return Entity.Network_id; }
            set
            {
                if (Entity.Network_id != value)
                {
                    SendPropertyChanging();
                    Entity.Network_id = value;
                    SendPropertyChanged("Network_id");
                }
            }
        }

        [DataMember]
        public int Analysis_option
        {
            get { return Entity.Analysis_option; }
            set
            {
                if (Entity.Analysis_option != value)
                {
                    SendPropertyChanging();
                    Entity.Analysis_option = value;
                    SendPropertyChanged("Analysis_option");
                }
            }
        }

        [DataMember]
        public int Selected_sensitivity_groupno
        {
            get { return Entity.Selected_sensitivity_groupno; }
            set
            {
                if (Entity.Selected_sensitivity_groupno != value)
                {
                    SendPropertyChanging();
                    Entity.Selected_sensitivity_groupno = value;
                    SendPropertyChanged("Selected_sensitivity_groupno");
                }
            }
        }

        #endregion
        #region Navigation Properties

        /// <summary>
        /// A new network first detaches the entity from the old network entity's Analyses, then
        /// links it to the new one. Unlike Project, it touches no wrapper-side collection on the
        /// Network objects. Assigning null only detaches.
        /// </summary>
        public Network Network
        {
            get
            {
                return _Network;
            }
            set
            {
                if (!ReferenceEquals(_Network, value))
                {
                    SendPropertyChanging();
                    var previousValue = _Network;
                    if (previousValue != null)
                    {
                        Entity.Network = null;
                        previousValue.Entity.Analyses.Remove(Entity);
                    }
                    _Network = value;
                    if (value != null)
                    {
                       // Skips relinking when the entity already points at the new network entity,
                       // so that entity's Analyses does not get the same entity added a second
                       // time.
                       if (!ReferenceEquals(Entity.Network, value.Entity))
                       {
                           Entity.Network = value.Entity;
                           value.Entity.Analyses.Add(Entity);
                       }
                    }
                    SendPropertyChanged("Network");
                }
            }
        }

        /// <summary>
        /// Uses the same detach-then-attach sequence as Network, against the Site entity's
        /// Analyses.
        /// </summary>
        public Site Site
        {
            get
            {
                return _Site;
            }
            set
            {
                if (!ReferenceEquals(_Site, value))
                {
                    SendPropertyChanging();
                    var previousValue = _Site;
                    if (previousValue != null)
                    {
                        Entity.Site = null;
                        previousValue.Entity.Analyses.Remove(Entity);
                    }
                    _Site = value;
                    if (value != null)
                    {
                       if (!ReferenceEquals(Entity.Site, value.Entity))
                       {
                           Entity.Site = value.Entity;
                           value.Entity.Analyses.Add(Entity);
                       }
                    }
                    SendPropertyChanged("Site");
                }
            }
        }

        /// <summary>
        /// The only reference that also maintains the wrapper side: the old Project wrapper's
        /// Analyses loses this object and the new one gains it, alongside the matching entity-side
        /// changes.
        /// </summary>
        public Project Project
        {
            get
            {
                return _Project;
            }
            set
            {
                if (!ReferenceEquals(_Project, value))
                {
                    SendPropertyChanging();
                    var previousValue = _Project;
                    if (previousValue != null)
                    {
                        Entity.Project = null;
                        previousValue.Entity.Analyses.Remove(Entity);
						// The field is cleared before removal from the old project's collection,
						// so during that removal this wrapper already reports no project.
						_Project = null;
						previousValue.Analyses.Remove(this);
                    }
                    _Project = value;
                    if (value != null)
                    {
                       // Runs even when the entity link is already correct, so a wrapper built
                       // around an existing entity still joins the new project's wrapper
                       // collection.
                       value.Analyses.Add(this);
                       if (!ReferenceEquals(Entity.Project, value.Entity))
                       {
                           Entity.Project = value.Entity;
                           value.Entity.Analyses.Add(Entity);
                       }
                    }
                    SendPropertyChanged("Project");
                }
            }
        }

        /// <summary>
        /// Read-only. The first read both creates the set and loads it, and the loader is called
        /// nowhere else, so later additions to Entity.Designlifes are not picked up.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Designlife> Designlifes
        {
            get
            {
                if (_Designlifes == null)
                {
                    // The field is assigned before loading, so a nested read of Designlifes during
                    // the load returns this same set rather than starting a second load.
                    _Designlifes = new HashSet<Designlife>();
                    LoadDesignlifes();
                }
                return _Designlifes;
            }
        }

        private void LoadDesignlifes()
        {
            // This is the case that Entity has not been instantiated yet. 
            if (Entity == null)
                return;

            // Compares by entity so an already wrapped entity is skipped. On the first call the
            // set is empty, so every child is wrapped: three Designlife entities on Entity yield
            // three new wrappers.
            var currentEntities = _Designlifes.Select(o => o.Entity).ToList();
            var entitiesToAdd = Entity.Designlifes.Where(e => !currentEntities.Contains(e)).ToList();
            foreach (var entity in entitiesToAdd)
            {
                var designlife = new Designlife(entity);
                // The loop never adds to _Designlifes itself; membership depends on the child's
                // Analysis setter.
                designlife.Analysis = this;
                // No need to call Add, it is handled on Designlife collection
            }
        }

        /// <summary>
        /// Attaches only through the child's Analysis property, the same path the loader uses; this
        /// method never touches Designlifes directly.
        /// </summary>
        public void AddDesignlife(Designlife obj)
        {
			obj.Analysis = this;
        }

        /// <summary>
        /// Created and loaded lazily, in the same way as Designlifes.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Flowscale> Flowscales
        {
            get
            {
                if (_Flowscales == null)
                {
                    _Flowscales = new HashSet<Flowscale>();
                    LoadFlowscales();
                }
                return _Flowscales;
            }
        }

        private void LoadFlowscales()
        {
            // This is the case that Entity has not been instantiated yet. 
            if (Entity == null)
                return;

            // Same skip-by-entity rule as the Designlife loader: only entities without a wrapper
            // in _Flowscales get one.
            var currentEntities = _Flowscales.Select(o => o.Entity).ToList();
            var entitiesToAdd = Entity.Flowscales.Where(e => !currentEntities.Contains(e)).ToList();
            foreach (var entity in entitiesToAdd)
            {
                var flowscale = new Flowscale(entity);
                // As with Designlife, membership in _Flowscales depends on this setter, not on the
                // loop.
                flowscale.Analysis = this;
                // No need to call Add, it is handled on Flowscale collection
            }
        }

        public void AddFlowscale(Flowscale obj)
        {
			obj.Analysis = this;
        }

        /// <summary>
        /// Created and loaded lazily, in the same way as the other two collections.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Sensitivity_group> Sensitivity_groups
        {
            get
            {
                if (_Sensitivity_groups == null)
                {
                    _Sensitivity_groups = new HashSet<Sensitivity_group>();
                    LoadSensitivity_groups();
                }
                return _Sensitivity_groups;
            }
        }

        private void LoadSensitivity_groups()
        {
            // This is the case that Entity has not been instantiated yet. 
            if (Entity == null)
                return;

            var currentEntities = _Sensitivity_groups.Select(o => o.Entity).ToList();
            // The child entities are taken straight from Entity.Sensitivity_groups, and any
            // already wrapped in the set are left out.
            var entitiesToAdd = Entity.Sensitivity_groups.Where(e => !currentEntities.Contains(e)).ToList();
            foreach (var entity in entitiesToAdd)
            {
                var sensitivity_group = new Sensitivity_group(entity);
                sensitivity_group.Analysis = this;
                // No need to call Add, it is handled on Sensitivity_group collection
            }
        }

        /// <summary>
        /// Like the other Add methods, this only sets the child's Analysis reference.
        /// </summary>
        public void AddSensitivity_group(Sensitivity_group obj)
        {
			obj.Analysis = this;
        }

        #endregion
        #region Methods
        /// <summary>
        /// Accepts null and then creates a blank entity, so Entity is never null right after
        /// construction or deserialization.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Analysis entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Analysis();
        }
        #endregion
        #region Events
		
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Static and shared by every instance, so raising PropertyChanging allocates no new
        /// argument object.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
        #endregion

        /// <summary>
        /// DataContractSerializer does not run constructors. Without this hook, Entity would be
        /// null when the serializer assigns the DataMember properties, and each setter would throw
        /// when it dereferences Entity.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize(null);
        }
    }
}
