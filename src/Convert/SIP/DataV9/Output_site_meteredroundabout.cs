/*
 * Wraps a ProjectDB Output_site_meteredroundabout entity as a serializable, change-notifying
 * object. Each primitive property reads and writes straight through to the wrapped Entity, raising
 * PropertyChanging before and PropertyChanged after a real change. The Outputset navigation
 * property keeps two pairs of links in step: the wrapper-to-wrapper link and the matching
 * entity-to-entity link with their child collections. Entity must exist before any property is
 * touched, so both constructors and the deserialization callback create it first. Event
 * subscriptions are stored with lock-free compare-and-swap loops.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    #region Using Directives
    
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;

    using AlroVex.SI.Entities.ProjectDB;
    
    #endregion

    [DataContract(IsReference = true)]
    public partial class Output_site_meteredroundabout : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Primitive Properties
        
        /// <summary>
        /// Key of the wrapped row. Like every primitive setter here, it does nothing when the value
        /// is unchanged: setting 5 when Entity already holds 5 raises no events.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public global::System.Int32 Output_site_meteredroundabout_id
        {
            get
            {
                return Entity.Output_site_meteredroundabout_id;
            }
            set
            {
                if (Entity.Output_site_meteredroundabout_id != value)
                {
                    // Raised before the write, so listeners can still read the old value from the
                    // getter; it carries the shared empty-name args rather than the property name.
                    SendPropertyChanging();
                    Entity.Output_site_meteredroundabout_id = value;
                    SendPropertyChanged("Output_site_meteredroundabout_id");
                }
            }
        }
        
        [DataMember]
        public global::System.Int32 Outputset_id
        {
            get
            {
                return Entity.Outputset_id;
            }
            set
            {
                if (Entity.Outputset_id != value)
                {
                    SendPropertyChanging();
                    Entity.Outputset_id = value;
                    SendPropertyChanged("Outputset_id");
                }
            }
        }
        
        [DataMember]
        public global::System.Int32 Metered_displayed_red
        {
            get
            {
                return Entity.Metered_displayed_red;
            }
            set
            {
                if (Entity.Metered_displayed_red != value)
                {
                    SendPropertyChanging();
                    Entity.Metered_displayed_red = value;
                    SendPropertyChanged("Metered_displayed_red");
                }
            }
        }
        
        [DataMember]
        public global::System.Int32 Metered_displayed_blank
        {
            get
            {
                return Entity.Metered_displayed_blank;
            }
            set
            {
                if (Entity.Metered_displayed_blank != value)
                {
                    SendPropertyChanging();
                    Entity.Metered_displayed_blank = value;
                    SendPropertyChanged("Metered_displayed_blank");
                }
            }
        }
        
        [DataMember]
        public global::System.Int32 Metered_effective_red
        {
            get
            {
                return Entity.Metered_effective_red;
            }
            set
            {
                if (Entity.Metered_effective_red != value)
                {
                    SendPropertyChanging();
                    Entity.Metered_effective_red = value;
                    SendPropertyChanged("Metered_effective_red");
                }
            }
        }
        
        [DataMember]
        public global::System.Int32 Metered_effective_blank
        {
            get
            {
                return Entity.Metered_effective_blank;
            }
            set
            {
                if (Entity.Metered_effective_blank != value)
                {
                    SendPropertyChanging();
                    Entity.Metered_effective_blank = value;
                    SendPropertyChanged("Metered_effective_blank");
                }
            }
        }
        
        /// <summary>
        /// Compared with exact float inequality, so 0.5f over 0.5f is skipped, but assigning NaN
        /// always counts as a change because NaN != NaN is true.
        /// </summary>
        [DataMember]
        public global::System.Single Blank_time_ratio
        {
            get
            {
                return Entity.Blank_time_ratio;
            }
            set
            {
                if (Entity.Blank_time_ratio != value)
                {
                    SendPropertyChanging();
                    Entity.Blank_time_ratio = value;
                    SendPropertyChanged("Blank_time_ratio");
                }
            }
        }
        
        [DataMember]
        public global::System.Single Controlling_queue_detection_probability
        {
            get
            {
                return Entity.Controlling_queue_detection_probability;
            }
            set
            {
                if (Entity.Controlling_queue_detection_probability != value)
                {
                    SendPropertyChanging();
                    Entity.Controlling_queue_detection_probability = value;
                    SendPropertyChanged("Controlling_queue_detection_probability");
                }
            }
        }
        
        #endregion
        #region Navigation Properties
        /// <summary>
        /// Has no DataMember attribute, so this link is not carried through serialization and must
        /// be set again afterwards.
        /// </summary>
        public Outputset Outputset
        {
            get
            {
                return _Outputset;
            }
            set
            {
                // Reference identity, not value equality, decides whether anything changes;
                // assigning the same Outputset instance raises no events.
                if (!ReferenceEquals(_Outputset, value))
                {
                    SendPropertyChanging();
                    var previousValue = _Outputset;
                    var hasPreviousValue = previousValue != null;
                    // Detaches from the old parent on both levels: the entity's parent reference,
                    // the old parent entity's child collection, and the old parent wrapper's child
                    // collection.
                    if (hasPreviousValue)
                    {
                        Entity.Outputset = null;
                        previousValue.Entity.Output_site_meteredroundabouts.Remove(Entity);
                        // The field is cleared before the old wrapper collection is changed, so
                        // any code reacting to that removal sees this object as already detached.
                        _Outputset = null;
                        previousValue.Output_site_meteredroundabouts.Remove(this);
                    }
                    _Outputset = value;
                    if (value != null)
                    {
                        // Drops any other wrapper around the same entity before adding this one,
                        // so the new parent's set holds at most one wrapper per entity.
                        value.Output_site_meteredroundabouts.RemoveWhere(o => o.Entity == Entity);
                        value.Output_site_meteredroundabouts.Add(this);
                        // Rewires the entity side only when it is not already pointing at the new
                        // parent's entity, so the entity is not added to the parent's entity
                        // collection a second time.
                        if (!ReferenceEquals(Entity.Outputset, value.Entity))
                        {
                            Entity.Outputset = value.Entity;
                            value.Entity.Output_site_meteredroundabouts.Add(Entity);
                        }
                    }

                    // Raised only after both wrapper and entity links are updated, so listeners
                    // see a consistent pair.
                    SendPropertyChanged("Outputset");
                }
            }
        }
        private Outputset _Outputset;
        #endregion

        #region Basic Methods
        /// <summary>
        /// Initializes the Entity. Used from the constructors
        /// </summary>
        /// <param name="entity">The Input Entity instance</param>
        private void Initialize(global::AlroVex.SI.Entities.ProjectDB.Output_site_meteredroundabout entity = null)
        {
            // A null argument yields a fresh empty entity; otherwise the given instance itself is
            // wrapped, so writes through this wrapper change that same object.
            Entity = entity == null ? new global::AlroVex.SI.Entities.ProjectDB.Output_site_meteredroundabout() : entity;
        }
        #endregion
        
        #region Events Handling
        /// <summary>
        /// Attributes on the deserialization callback below.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializing]
        #endregion
        public void OnDeserializing(StreamingContext context)
        {
            // Data contract deserialization does not run constructors, so without this the
            // DataMember setters would dereference a null Entity when values are written back.
            Initialize();
        }
        static Output_site_meteredroundabout()
        {
            // One shared args instance with an empty name is reused by every PropertyChanging
            // notification, avoiding an allocation per setter call.
            emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
        }
        public Output_site_meteredroundabout()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps an existing entity; the Outputset wrapper field is not filled from
        /// entity.Outputset and stays null until assigned.
        /// </summary>
        public Output_site_meteredroundabout(global::AlroVex.SI.Entities.ProjectDB.Output_site_meteredroundabout entity)
        {
            Initialize(entity);
        }
        #region PropertyChanged and PropertyChanging related

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        global::AlroVex.SI.Entities.ProjectDB.Output_site_meteredroundabout __entity;
        /// <summary>
        /// Internal so that related wrappers, such as Outputset, can reach the underlying entity
        /// and its collections.
        /// </summary>
        internal global::AlroVex.SI.Entities.ProjectDB.Output_site_meteredroundabout Entity
        {
            get
            {
                return __entity;
            }
            set
            {
                __entity = value;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        global::System.ComponentModel.PropertyChangingEventHandler __PropertyChanging;

        /// <summary>
        /// Subscription is lock-free: read the current delegate, build the combined one, and swap
        /// it in only if the field still holds what was read; otherwise another thread changed it
        /// and the loop retries with the new value.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                global::System.ComponentModel.PropertyChangingEventHandler handler;
                global::System.ComponentModel.PropertyChangingEventHandler newHandler;
                do
                {
                    handler = __PropertyChanging;
                    newHandler = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Combine(handler, value);
                }
                while (global::System.Threading.Interlocked.CompareExchange(ref __PropertyChanging, newHandler, handler) != handler);
            }
            // Same retry loop using Delegate.Remove; removing a handler that is not subscribed
            // leaves the list as it was and the swap still succeeds.
            remove
            {
                global::System.ComponentModel.PropertyChangingEventHandler handler;
                global::System.ComponentModel.PropertyChangingEventHandler newHandler;
                do
                {
                    handler = __PropertyChanging;
                    newHandler = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Remove(handler, value);
                }
                while (global::System.Threading.Interlocked.CompareExchange(ref __PropertyChanging, newHandler, handler) != handler);
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        global::System.ComponentModel.PropertyChangedEventHandler __PropertyChanged;
        /// <summary>
        /// Mirrors the PropertyChanging accessors for the after-change event, with its own backing
        /// field.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                global::System.ComponentModel.PropertyChangedEventHandler handler;
                global::System.ComponentModel.PropertyChangedEventHandler newHandler;
                do
                {
                    handler = __PropertyChanged;
                    newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(handler, value);
                }
                while (global::System.Threading.Interlocked.CompareExchange(ref __PropertyChanged, newHandler, handler) != handler);
            }
            remove
            {
                global::System.ComponentModel.PropertyChangedEventHandler handler;
                global::System.ComponentModel.PropertyChangedEventHandler newHandler;
                do
                {
                    handler = __PropertyChanged;
                    newHandler = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(handler, value);
                }
                while (global::System.Threading.Interlocked.CompareExchange(ref __PropertyChanged, newHandler, handler) != handler);
            }
        }
        
        
        static readonly global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the notification is skipped entirely.
            if (__PropertyChanging != null)
            {
                __PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (__PropertyChanged != null)
            {
                // Unlike the changing event, a new args object is built per call so listeners
                // receive the specific property name, such as "Blank_time_ratio".
                __PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
                
    }
}
