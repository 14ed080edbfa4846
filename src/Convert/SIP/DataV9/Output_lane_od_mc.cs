/*
 * Wraps a persistence entity object and exposes its columns as properties that raise change
 * notifications only when a value actually differs. Every primitive setter follows the same order:
 * raise PropertyChanging with an empty property name, write through to the wrapped entity, then
 * raise PropertyChanged with the property's name. The wrapper keeps no copy of the scalar data, so
 * every read and write goes to the held entity. Initialize makes that entity non-null after
 * construction and before deserialized members are set. The Output_lane_od navigation property
 * keeps two parallel links in step: the wrapper-level parent with its Output_lane_od_mcs
 * collection, and the entity-level parent with its collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference=true makes the data contract serializer preserve object identity, so a wrapper
    /// reached through several references is written once and restored as one shared instance.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Output_lane_od_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// This single instance is passed for every property, so PropertyChanging handlers always
        /// receive an empty PropertyName and cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Backing store for every primitive property. The getters dereference it without a null
        /// check, so it must be set before any property is read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_lane_od_mc entity;

        /// <summary>
        /// Wrapper-level parent, held apart from Entity.Output_lane_od; only the navigation setter
        /// keeps the two aligned.
        /// </summary>
        private Output_lane_od _Output_lane_od;
    
        #region Factory Method
        /// <summary>
        /// Create a new Output_lane_od_mc object.
        /// </summary>
        public Output_lane_od_mc()
        {
            // With no argument, Initialize creates a fresh entity, so a new wrapper starts with
            // default column values.
            Initialize();
        }

        public Output_lane_od_mc(AlroVex.SI.Entities.ProjectDB.Output_lane_od_mc entity)
        {
            // A null argument is replaced by a new entity inside Initialize, so this constructor
            // never leaves the wrapper without an entity.
            Initialize(entity);
        }
    
        #endregion
        /// <summary>
        /// Assigning this directly raises no notifications and does not touch _Output_lane_od, so
        /// the wrapper-level parent can end up unrelated to the new entity's parent.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_lane_od_mc Entity
        {
            get { return entity; }
            set { entity = value; }
        }
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [Key()]
        public Int32 Output_lane_od_mc_id
        {
            get { return Entity.Output_lane_od_mc_id; }
            set
            {
                // Equal values return early without events, e.g. setting 5 when the entity already
                // holds 5 raises nothing.
                if (Entity.Output_lane_od_mc_id != value)
                {
                    SendPropertyChanging();
                    Entity.Output_lane_od_mc_id = value;
                    SendPropertyChanged("Output_lane_od_mc_id");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Int32 Output_lane_od_id
        {
            get { return Entity.Output_lane_od_id; }
            set
            {
                if (Entity.Output_lane_od_id != value)
                {
                    SendPropertyChanging();
                    Entity.Output_lane_od_id = value;
                    SendPropertyChanged("Output_lane_od_id");
                }
            }
        }
        #endregion
        
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Int32 MC_class
        {
            get { return Entity.MC_class; }
            set
            {
                if (Entity.MC_class != value)
                {
                    SendPropertyChanging();
                    Entity.MC_class = value;
                    SendPropertyChanged("MC_class");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Boolean Calc_exists
        {
            get { return Entity.Calc_exists; }
            set
            {
                if (Entity.Calc_exists != value)
                {
                    SendPropertyChanging();
                    Entity.Calc_exists = value;
                    SendPropertyChanged("Calc_exists");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Single Flow
        {
            get { return Entity.Flow; }
            set
            {
                // Single uses exact != comparison, and NaN != NaN is true, so assigning NaN over
                // NaN raises both events again on every assignment.
                if (Entity.Flow != value)
                {
                    SendPropertyChanging();
                    Entity.Flow = value;
                    SendPropertyChanged("Flow");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Single Flow_capconstr
        {
            get { return Entity.Flow_capconstr; }
            set
            {
                if (Entity.Flow_capconstr != value)
                {
                    SendPropertyChanging();
                    Entity.Flow_capconstr = value;
                    SendPropertyChanged("Flow_capconstr");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Int32 Arrival_flow_flag
        {
            get { return Entity.Arrival_flow_flag; }
            set
            {
                if (Entity.Arrival_flow_flag != value)
                {
                    SendPropertyChanging();
                    Entity.Arrival_flow_flag = value;
                    SendPropertyChanged("Arrival_flow_flag");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Boolean Shortlane_overflow
        {
            get { return Entity.Shortlane_overflow; }
            set
            {
                if (Entity.Shortlane_overflow != value)
                {
                    SendPropertyChanging();
                    Entity.Shortlane_overflow = value;
                    SendPropertyChanged("Shortlane_overflow");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Single Sl_overflow
        {
            get { return Entity.Sl_overflow; }
            set
            {
                if (Entity.Sl_overflow != value)
                {
                    SendPropertyChanging();
                    Entity.Sl_overflow = value;
                    SendPropertyChanged("Sl_overflow");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Single Unblocked_time_ratio
        {
            get { return Entity.Unblocked_time_ratio; }
            set
            {
                if (Entity.Unblocked_time_ratio != value)
                {
                    SendPropertyChanging();
                    Entity.Unblocked_time_ratio = value;
                    SendPropertyChanged("Unblocked_time_ratio");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Single Gap_accept_cycle_time
        {
            get { return Entity.Gap_accept_cycle_time; }
            set
            {
                if (Entity.Gap_accept_cycle_time != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_accept_cycle_time = value;
                    SendPropertyChanged("Gap_accept_cycle_time");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Single Gap_accept_blocked_time
        {
            get { return Entity.Gap_accept_blocked_time; }
            set
            {
                if (Entity.Gap_accept_blocked_time != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_accept_blocked_time = value;
                    SendPropertyChanged("Gap_accept_blocked_time");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Single Gap_accept_unblocked_time
        {
            get { return Entity.Gap_accept_unblocked_time; }
            set
            {
                if (Entity.Gap_accept_unblocked_time != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_accept_unblocked_time = value;
                    SendPropertyChanged("Gap_accept_unblocked_time");
                }
            }
        }
        #endregion
        #region Primitive Properties
    
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Single Minimum_delay
        {
            get { return Entity.Minimum_delay; }
            set
            {
                if (Entity.Minimum_delay != value)
                {
                    SendPropertyChanging();
                    Entity.Minimum_delay = value;
                    SendPropertyChanged("Minimum_delay");
                }
            }
        }
        #endregion
        #region Navigation Properties
    
        public Output_lane_od Output_lane_od
        {
            get
            {
                return _Output_lane_od;
            }
            set
            {
                // Reference equality is used, so assigning a different wrapper around the same
                // parent entity still goes through the full detach and attach.
                if ((!Object.ReferenceEquals(_Output_lane_od, value)))
                {
                    SendPropertyChanging();
                    var previousValue = _Output_lane_od;
                    // Detaching from the old parent clears both graphs. The entity link and the
                    // old parent entity's collection are handled first, then the wrapper link and
                    // the old parent wrapper's collection.
                    if (previousValue != null)
                    {
                        Entity.Output_lane_od = null;
                        previousValue.Entity.Output_lane_od_mcs.Remove(Entity);
                        // The field is cleared before this wrapper leaves the old parent's
                        // collection, so anything reading Output_lane_od during that removal sees
                        // null.
                        _Output_lane_od = null;
                        previousValue.Output_lane_od_mcs.Remove(this);
                    }
                    // Assigning null stops here after the detach, leaving both the field and
                    // Entity.Output_lane_od null.
                    _Output_lane_od = value;
                    var isAttached = value != null;
                    if (isAttached)
                    {
                        // Drops any other wrapper around the same entity, so the parent's
                        // collection holds at most one wrapper per entity. If A and B both wrap
                        // entity E and A sits in P's collection, setting B.Output_lane_od = P
                        // removes A and adds B.
                        value.Output_lane_od_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Output_lane_od_mcs.Add(this);
                        // The entity link is rewritten only when it differs. This avoids adding
                        // the entity twice to the parent entity's collection when the wrapped
                        // entity already points at that parent.
                        if (!Object.ReferenceEquals(Entity.Output_lane_od, value.Entity))
                        {
                            Entity.Output_lane_od = value.Entity;
                            value.Entity.Output_lane_od_mcs.Add(Entity);
                        }
                    }
                    // Raised for null assignments as well as attachments.
                    SendPropertyChanged("Output_lane_od");
                }
            }
        }

        #endregion
        
        #region INotifyPropertyChanging Members
    
        public event PropertyChangingEventHandler PropertyChanging;
    
        /// <summary>
        /// Virtual so a subclass can change how the changing notification is raised. Callers invoke
        /// it before writing to the entity.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                // Handlers run before the new value is stored, so reading the property here still
                // gives the old value.
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        #endregion
        
        #region INotifyPropertyChanged Members
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Each call allocates new event args carrying the property name, unlike the shared empty
        /// args used for PropertyChanging.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                // Handlers run after the entity has been updated, so reading the property here
                // returns the new value.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        
        #region Extension Methods
        /// <summary>
        /// Initializes the current instance.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_lane_od_mc entity = null)
        {
            // The null-coalescing default is what guarantees Entity is never null once either
            // constructor or OnDeserializing has run.
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_lane_od_mc();
        }
        /// <summary>
        /// The data contract serializer does not run constructors, so without this callback Entity
        /// would be null when the DataMember setters write through it. OnDeserializing runs before
        /// members are populated. The navigation property has no DataMember attribute, so the
        /// parent link is not restored by deserialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
        #endregion
    }
}
