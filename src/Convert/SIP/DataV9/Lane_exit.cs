/*
 * Wraps a ProjectDB Lane_exit entity as a data-contract object whose scalar properties read and
 * write straight through to that entity, raising change notifications around each real change. The
 * Lane navigation property keeps two graphs in step: the wrapper graph and the underlying entity
 * graph. It detaches this exit from the previous lane in both and attaches it to the new one. The
 * child collections are built lazily on first read by wrapping each child entity not yet wrapped.
 * Entity must be set by a constructor or by OnDeserializing before any property is touched.
 */
#pragma warning disable CS1591

namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using System.ComponentModel.DataAnnotations;
    using AlroVex.SI.Entities.ProjectDB;

    #region Metadata

    [DataContract(IsReference = true)]
    public class Lane_exit : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name, so every PropertyChanging event carries
        /// no name and listeners cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        #endregion
        
        #region Construction/initialization
        
        public Lane_exit() { Initialize(); }
        /// <summary>
        /// A null entity is accepted here; Initialize then substitutes a fresh empty entity.
        /// </summary>
        public Lane_exit(Entities.ProjectDB.Lane_exit entity) { Initialize(entity); }
        #endregion
        
        #region Public entity access
        
        /// <summary>
        /// Every scalar getter and setter dereferences this without a null check.
        /// </summary>
        internal Entities.ProjectDB.Lane_exit Entity { get; set; }
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        
        #endregion
        
        #region Notification things
        
        protected virtual void SendPropertyChanging()
        {
            // A null delegate means nobody has subscribed, so no event is raised.
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        
        #region Private members

        private Lane _Lane;
        private HashSet<Lane_exit_mc> _Lane_exit_mcs;
        private HashSet<Lane_exit_merge_param> _Lane_exit_merge_params;
        #endregion
        
        #region Properties
        
        [Key]
        [DataMember]
        public int Lane_exit_id
        {
            get { return Entity.Lane_exit_id; }
            set
            {
                // Equal values skip both notifications. For example, setting 5 when the entity
                // already holds 5 raises nothing.
                if (Entity.Lane_exit_id != value)
                {
                    SendPropertyChanging();
                    Entity.Lane_exit_id = value;
                    SendPropertyChanged("Lane_exit_id");
                }
            }
        }
        
        [DataMember]
        public int Lane_id
        {
            get { return Entity.Lane_id; }
            set
            {
                if (Entity.Lane_id != value)
                {
                    SendPropertyChanging();
                    Entity.Lane_id = value;
                    SendPropertyChanged("Lane_id");
                }
            }
        }
        
        [DataMember]
        public bool Is_merge_applied
        {
            get { return Entity.Is_merge_applied; }
            set
            {
                if (Entity.Is_merge_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Is_merge_applied = value;
                    SendPropertyChanged("Is_merge_applied");
                }
            }
        }
        
        [DataMember]
        public int Merge_type
        {
            get { return Entity.Merge_type; }
            set
            {
                if (Entity.Merge_type != value)
                {
                    SendPropertyChanging();
                    Entity.Merge_type = value;
                    SendPropertyChanged("Merge_type");
                }
            }
        }
        #endregion
        
        #region Navigation Properties
        
        public Lane Lane
        {
            get { return _Lane; }
            set
            {
                // Assigning the lane already held does nothing and raises no events.
                if (_Lane != value)
                {
                    SendPropertyChanging();
                    var previousValue = _Lane;
                    if (previousValue != null)
                    {
                        // Detaches in both graphs. The entity link and the old lane's entity
                        // collection are cleared first, then _Lane is nulled before the wrapper
                        // leaves the old lane's wrapper set.
                        Entity.Lane = null;
                        previousValue.Entity.Lane_exits.Remove(Entity);
                        _Lane = null;
                        previousValue.Lane_exits.Remove(this);
                    }
                    _Lane = value;
                    if (value != null)
                    {
                        // Drops any other wrapper of this same entity from the new lane, so the
                        // lane's set holds at most one wrapper per entity.
                        value.Lane_exits.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_exits.Add(this);
                        // The entity link is rewritten only when it differs. This avoids adding
                        // the entity again to a lane that already holds it.
                        if (Entity.Lane != value.Entity)
                        {
                            Entity.Lane = value.Entity;
                            value.Entity.Lane_exits.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Lane");
                }
            }
        }
        
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Lane_exit_mc> Lane_exit_mcs
        {
            get
            {
                // The first read creates the set and fills it from the entity. Later reads return
                // the same set without reloading.
                if (_Lane_exit_mcs == null)
                {
                    _Lane_exit_mcs = new HashSet<Lane_exit_mc>();
                    LoadLane_exit_mcs();
                }
                return _Lane_exit_mcs;
            }
        }
        private void LoadLane_exit_mcs()
        {
            if ((Entity != null))
            {
                // Matches by wrapped entity. If the entity holds children A, B and C and the set
                // already wraps B, new wrappers are made only for A and C. ToList snapshots the
                // filtered entities before any assignment runs.
                var currentEntities = _Lane_exit_mcs.Select(o => o.Entity).ToList();
                foreach (var o in Entity.Lane_exit_mcs.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    var newObject = new Lane_exit_mc(o);
                    // Nothing is added to the set here; only the child's Lane_exit is assigned.
                    newObject.Lane_exit = this;
                }
            }
        }
        public void AddLane_exit_mc(Lane_exit_mc obj)
        {
            // Attaching is done solely by assigning the child's back-reference.
            obj.Lane_exit = this;
        }
        
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Lane_exit_merge_param> Lane_exit_merge_params
        {
            get
            {
                if (_Lane_exit_merge_params == null)
                {
                    _Lane_exit_merge_params = new HashSet<Lane_exit_merge_param>();
                    LoadLane_exit_merge_params();
                }
                return _Lane_exit_merge_params;
            }
        }
        private void LoadLane_exit_merge_params()
        {
            if ((Entity != null))
            {
                var currentEntities = _Lane_exit_merge_params.Select(o => o.Entity).ToList();
                // Works the same way as the mc loader: only merge-param entities not yet wrapped
                // in the set get a new wrapper.
                foreach (var o in Entity.Lane_exit_merge_params.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    var newObject = new Lane_exit_merge_param(o);
                    newObject.Lane_exit = this;
                }
            }
        }
        public void AddLane_exit_merge_param(Lane_exit_merge_param obj)
        {
            // Mirrors AddLane_exit_mc for merge params.
            obj.Lane_exit = this;
        }
        #endregion
        
        #region Model

        private void Initialize(Entities.ProjectDB.Lane_exit entity = null)
        {
            // With no entity given, the wrapper owns a new empty one.
            Entity = entity ?? new Entities.ProjectDB.Lane_exit();
        }
        
        /// <summary>
        /// The data contract serializer does not run constructors, so without this hook Entity
        /// would be null when member values are assigned during deserialization.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize(null);
        }
        #endregion
        
        #region Complex types
        #endregion
    }
}
