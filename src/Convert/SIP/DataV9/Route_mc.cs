/*
 * Wraps a ProjectDB Route_mc entity in a serializable object that raises change notifications, so
 * that callers edit the entity through the wrapper. Each scalar property reads and writes straight
 * through to the wrapped Entity. On a write that changes the value, it raises PropertyChanging
 * before the store and PropertyChanged after it. The Route navigation property keeps two link
 * graphs in step: the wrapper-level Route/Route_mcs pair and the entity-level Route/Route_mcs
 * pair. Both constructors and the deserialization hook call Initialize, so Entity is assigned
 * before any property is read or written.
 */
using System.ComponentModel;
using System;
using System.Diagnostics;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Threading;

using AlroVex.SI.Resources;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference makes the data contract serializer keep object identity, so an instance reached
    /// more than once in a graph is written once and then referenced.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Route_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Wraps a brand-new empty entity through Initialize's null default.
        /// </summary>
        public Route_mc()
        {
            Initialize();

        }

        /// <summary>
        ///     Constructor bound to entity
        /// </summary>
        /// <param name="entity">the Route_mc entity instance</param>
        public Route_mc(AlroVex.SI.Entities.ProjectDB.Route_mc entity)
        {
            // A null entity falls through to Initialize, which then creates a fresh one instead of
            // storing null.
            Initialize(entity);
        }

        #endregion Constructor

        #region Event Handling

        /// <summary>
        /// One shared args object with an empty property name is reused for every PropertyChanging
        /// raise, so listeners are not told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        // Backing field for the PropertyChanging event
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEvent;

        /// <summary>
        /// An event indicting that a property change is about to occur
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            // Lock-free subscribe: it combines the handler into a snapshot of the field and
            // publishes the result only if the field still holds that snapshot. If another thread
            // swapped it first, CompareExchange returns the newer list and the loop retries on
            // that list, so neither subscription is lost.
            add
            {
                PropertyChangingEventHandler handler=PropertyChangingEvent;
                PropertyChangingEventHandler handler2;

                do
                {
                    handler2=handler;
                    PropertyChangingEventHandler handler3=(PropertyChangingEventHandler)Delegate.Combine(handler2, value);
                    handler=Interlocked.CompareExchange(ref PropertyChangingEvent, handler3, handler2);
                }
                while((object)handler!=(object)handler2);

            }

            // Same compare-and-swap retry as add. Removing a handler that is not subscribed leaves
            // the invocation list unchanged, because Delegate.Remove then returns its source.
            remove
            {
                PropertyChangingEventHandler handler=PropertyChangingEvent;
                PropertyChangingEventHandler handler2;

                do
                {
                    handler2=handler;
                    PropertyChangingEventHandler handler3=(PropertyChangingEventHandler)Delegate.Remove(handler2, value);
                    handler=Interlocked.CompareExchange(ref PropertyChangingEvent, handler3, handler2);
                }
                while((object)handler!=(object)handler2);

            }
        }

        /// <summary>
        /// A wrapper around firing the PropertyChanging event to encapsulate and 
        /// reduce subsequent code changes.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers nothing is raised. Otherwise every handler gets the shared
            // empty-name args.
            if ((PropertyChangingEvent != null))
            {
                PropertyChangingEvent(this, emptyChangingEventArgs);
            }

        }


        // Backing field for the PropertyChanged event
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]

        private PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// An event indicting that a property change occurred
        /// </summary>

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler=PropertyChangedEvent;
                PropertyChangedEventHandler handler2;

                do
                {
                    handler2=handler;
                    PropertyChangedEventHandler handler3=(PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler=Interlocked.CompareExchange(ref PropertyChangedEvent, handler3, handler2);
                }
                while((object)handler!=(object)handler2);
            }

            remove
            {
                PropertyChangedEventHandler handler=PropertyChangedEvent;
                PropertyChangedEventHandler handler2;

                do
                {
                    handler2=handler;
                    PropertyChangedEventHandler handler3=(PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler=Interlocked.CompareExchange(ref PropertyChangedEvent, handler3, handler2);
                }
                while((object)handler!=(object)handler2);

            }
        }

        /// <summary>
        /// A wrapper around firing the PropertyChanged event to encapsulate and 
        /// reduce subsequent code changes.
        /// </summary>
        /// <param name="propertyName">The name of the affected property</param>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            // Unlike the changing event, this allocates fresh args on each raise carrying the
            // actual property name, such as "Route".
            if ((PropertyChangedEvent != null))
            {
                PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }

        }
        #endregion Event Handling

        #region Entity Property Handlers

        /// <summary>
        /// Route_mc_id property handler
        /// </summary>
        [DataMember]
        [Key]
        public Int32 Route_mc_id {
            get
            {
                return this.Entity.Route_mc_id;
            }

            set
            {
                // The equality guard suppresses both events for no-op writes. For example,
                // assigning 5 when the entity already holds 5 stores nothing and notifies nobody.
                if ((Entity.Route_mc_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Route_mc_id=value;
                    this.SendPropertyChanged("Route_mc_id");
                }

            }
        }

        /// <summary>
        /// Route_id property handler
        /// </summary>
        [DataMember]
        public Int32 Route_id {
            get
            {
                return this.Entity.Route_id;
            }

            set
            {
                if ((Entity.Route_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Route_id=value;
                    this.SendPropertyChanged("Route_id");
                }

            }
        }

        /// <summary>
        /// MC_class property handler
        /// </summary>
        [DataMember]
        public Int32 MC_class {
            get
            {
                return this.Entity.MC_class;
            }

            set
            {
                if ((Entity.MC_class != value)) {
                    this.SendPropertyChanging();
                    this.Entity.MC_class=value;
                    this.SendPropertyChanged("MC_class");
                }

            }
        }

        /// <summary>
        /// DesiredSpeedMethod property handler
        /// </summary>
        [DataMember]
        public Int32 DesiredSpeedMethod {
            get
            {
                return this.Entity.DesiredSpeedMethod;
            }

            set
            {
                if ((Entity.DesiredSpeedMethod != value)) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeedMethod=value;
                    this.SendPropertyChanged("DesiredSpeedMethod");
                }

            }
        }

        /// <summary>
        /// DesiredSpeed property handler
        /// </summary>
        [DataMember]
        public Single DesiredSpeed {
            get
            {
                return this.Entity.DesiredSpeed;
            }

            set
            {
                // Single values are compared exactly, so 1.0f versus 1.0000001f counts as a
                // change. Because NaN never equals itself, assigning NaN over NaN passes the guard
                // and raises both events again.
                if ((Entity.DesiredSpeed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeed=value;
                    this.SendPropertyChanged("DesiredSpeed");
                }

            }
        }

        /// <summary>
        /// LowerLimitOfSpeedEfficiency property handler
        /// </summary>
        [DataMember]
        public Single LowerLimitOfSpeedEfficiency {
            get
            {
                return this.Entity.LowerLimitOfSpeedEfficiency;
            }

            set
            {
                if ((Entity.LowerLimitOfSpeedEfficiency != value)) {
                    this.SendPropertyChanging();
                    this.Entity.LowerLimitOfSpeedEfficiency=value;
                    this.SendPropertyChanged("LowerLimitOfSpeedEfficiency");
                }

            }
        }
        #endregion Entity Property Handlers

        #region Navigation Property Handlers
        /// <summary>
        /// Wrapper-side parent link, held apart from Entity.Route so that the getter returns the
        /// wrapper object and not the raw entity.
        /// </summary>
        private AlroVex.SI.Convert.SIP.DataV9.Route _Route;
        /// <summary>
        /// Route property handler
        /// </summary>
        public AlroVex.SI.Convert.SIP.DataV9.Route Route {
            get
            {
                return _Route;
            }
            set
            {
                // Only a different value triggers the detach/attach sequence and the events.
                // PropertyChanging fires before any link is touched.
                if ((_Route != value)) {
                    this.SendPropertyChanging();
                    AlroVex.SI.Convert.SIP.DataV9.Route _PreviousRoute=_Route;
                    // Detaches from the old parent on both levels: it clears the entity's parent
                    // link, drops the entity from the old parent entity's collection, then clears
                    // the field and drops this wrapper from the old parent wrapper's set.
                    if ((_PreviousRoute != null)) {
                        Entity.Route=null;
                        _PreviousRoute.Entity.Route_mcs.Remove(Entity);
                        _Route=null;
                        _PreviousRoute.Route_mcs.Remove(this);
                    }
                    _Route=value;
                    if ((value != null)) {
                        // Before adding this wrapper, RemoveWhere purges any other wrapper around
                        // the same entity. This keeps one wrapper per entity in the new parent's
                        // Route_mcs.
                        value.Route_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Route_mcs.Add(this);
                        // The entity graph is touched only when the entity is not already linked
                        // to the new parent's entity. This avoids adding the same entity twice to
                        // value.Entity.Route_mcs.
                        if ((Entity.Route != value.Entity)) {
                            Entity.Route=value.Entity;
                            value.Entity.Route_mcs.Add(Entity);
                        }
                    }
                    // Raised after both graphs are consistent. Assigning null performs only the
                    // detach branch and then notifies.
                    this.SendPropertyChanged("Route");
                }

            }
        }
        #endregion Navigation Property Handlers

        /// <summary>
        /// Property to hold the inner entity instance.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Route_mc Entity { get; set; }

        /// <summary>
        /// This method bootstraps the object as it is being deserialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            // The data contract serializer does not run constructors, so this hook creates the
            // Entity before deserialized DataMember values are written through the property
            // setters into it.
            Initialize();
        }
        #region Constructor Helpers

        /// <summary>
        /// This method is used to initialise the object.  The initialisation
        /// can be performed on a newly created object or a deserialized 
        /// object.
        /// </summary>
        /// <param name="entity">The Route_mc entity object that will be wrapped</param>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Route_mc entity = null)
        {
            // Falls back to a new entity when none is supplied, so Entity is non-null after every
            // constructor and after deserialization begins.
            Entity=(entity ?? new AlroVex.SI.Entities.ProjectDB.Route_mc());
        }
        #endregion Constructor Helpers

    }
}
