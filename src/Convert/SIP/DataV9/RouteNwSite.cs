/*
 * Wraps a persistence entity so that it can be serialized by data contract and observed by change
 * listeners. Each scalar property reads and writes straight through to the wrapped entity. Each
 * setter raises a changing and a changed notification, but only when the value really differs. The
 * two navigation properties keep the wrapper's own reference and the entity's link in step. The
 * Route link also updates the collection of wrappers held by the Route wrapper. A wrapped entity
 * exists from construction on, and again at the start of deserialization, so the property
 * accessors can rely on it.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System.Diagnostics;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// IsReference makes the serializer write each object once and refer back to it afterwards,
    /// which the two-way links between wrappers need.
    /// </summary>
    [DataContract(IsReference = true)]
    public class RouteNwSite : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared instance with an empty property name, built in the static constructor,
        /// so every changing notification reports no specific property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.RouteNwSite _entity = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged = null;

        /// <summary>
        /// Wrapper-level link targets, held apart from the entity's own links; the navigation
        /// setters compare against these, not against the entity.
        /// </summary>
        private NetworkSite _NetworkSite = null;
        private Route _Route = null;


        public RouteNwSite() { Initialize(null); }

        /// <summary>
        /// A null entity is replaced with a new empty one, the same as the parameterless
        /// constructor.
        /// </summary>
        public RouteNwSite(AlroVex.SI.Entities.ProjectDB.RouteNwSite entity) { Initialize(entity); }

        internal AlroVex.SI.Entities.ProjectDB.RouteNwSite Entity
        {
            [DebuggerNonUserCode]
            get { return _entity; }
            [DebuggerNonUserCode]
            set { _entity = value; }
        }


        /// <summary>
        /// Lock-free subscription: it reads the current delegate, builds the combined or reduced
        /// one, and swaps it in with CompareExchange, retrying if another thread changed the field
        /// between the read and the swap.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging { add { PropertyChangingEventHandler während = null; PropertyChangingEventHandler während2; do { während = this._propertyChanging; während2 = (PropertyChangingEventHandler)Delegate.Combine(während, value); } while (Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this._propertyChanging, während2, während) != während); } remove { PropertyChangingEventHandler während = null; PropertyChangingEventHandler während2; do { während = this._propertyChanging; während2 = (PropertyChangingEventHandler)Delegate.Remove(während, value); } while (Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this._propertyChanging, während2, während) != während); } }

        public event PropertyChangedEventHandler PropertyChanged { add { PropertyChangedEventHandler während = null; PropertyChangedEventHandler während2; do { während = this._propertyChanged; während2 = (PropertyChangedEventHandler)Delegate.Combine(während, value); } while (Interlocked.CompareExchange<PropertyChangedEventHandler>(ref _propertyChanged, während2, während) != während); } remove { PropertyChangedEventHandler während = null; PropertyChangedEventHandler während2; do { während = _propertyChanged; während2 = (PropertyChangedEventHandler)Delegate.Remove(während, value); } while (Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, während2, während) != während); } }

        /// <summary>
        /// Sends the shared empty-name args, so listeners cannot tell which property is about to
        /// change.
        /// </summary>
        protected virtual void SendPropertyChanging() { if (this._propertyChanging != null) this._propertyChanging(this, emptyChangingEventArgs); }

        protected virtual void SendPropertyChanged(string propertyName) { if (this._propertyChanged != null) this._propertyChanged(this, new PropertyChangedEventArgs(propertyName)); }


        /// <summary>
        /// Setting a value equal to the current one, for example 7 over 7, raises no events and
        /// leaves the entity untouched.
        /// </summary>
        [DataMember]
        [Key]
        public int RouteNwSite_id
        {
            [DebuggerStepThrough]
            get { return Entity.RouteNwSite_id; }
            [DebuggerStepThrough]
            set
            {
                if (Entity.RouteNwSite_id != value)
                {
                    SendPropertyChanging();
                    Entity.RouteNwSite_id = value;
                    SendPropertyChanged("RouteNwSite_id");
                }
            }
        }


        [DataMember]
        public int Route_id
        {
            [DebuggerStepThrough]
            get { return Entity.Route_id; }
            [DebuggerStepThrough]
            set
            {
                if (Entity.Route_id != value)
                {
                    SendPropertyChanging();
                    Entity.Route_id = value;
                    SendPropertyChanged("Route_id");
                }
            }
        }


        /// <summary>
        /// The comparison is lifted over nullable ints: null versus 3 counts as a change, while
        /// null versus null raises nothing.
        /// </summary>
        [DataMember]
        public int? NetworkSite_id
        {
            [DebuggerStepThrough]
            get { return Entity.NetworkSite_id; }
            [DebuggerStepThrough]
            set
            {
                if (Entity.NetworkSite_id != value)
                {
                    SendPropertyChanging();
                    Entity.NetworkSite_id = value;
                    SendPropertyChanged("NetworkSite_id");
                }
            }
        }


        [DataMember]
        public int Position
        {
            [DebuggerStepThrough]
            get { return Entity.Position; }
            [DebuggerStepThrough]
            set
            {
                if (Entity.Position != value)
                {
                    SendPropertyChanging();
                    Entity.Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }


        [DataMember]
        public int Origin
        {
            [DebuggerStepThrough]
            get { return Entity.Origin; }
            [DebuggerStepThrough]
            set
            {
                if (Entity.Origin != value)
                {
                    SendPropertyChanging();
                    Entity.Origin = value;
                    SendPropertyChanged("Origin");
                }
            }
        }


        [DataMember]
        public int Destination
        {
            [DebuggerStepThrough]
            get { return Entity.Destination; }
            [DebuggerStepThrough]
            set
            {
                if (Entity.Destination != value)
                {
                    SendPropertyChanging();
                    Entity.Destination = value;
                    SendPropertyChanged("Destination");
                }
            }
        }


        [DataMember]
        public bool IsRefSite
        {
            [DebuggerStepThrough]
            get { return Entity.IsRefSite; }
            [DebuggerStepThrough]
            set
            {
                if (Entity.IsRefSite != value)
                {
                    SendPropertyChanging();
                    Entity.IsRefSite = value;
                    SendPropertyChanged("IsRefSite");
                }
            }
        }


        /// <summary>
        /// Same forward-and-notify pattern as the other scalars; the new value reaches the entity
        /// between the two notifications.
        /// </summary>
        [DataMember]
        public int Offset
        {
            [DebuggerStepThrough]
            get { return Entity.Offset; }
            [DebuggerStepThrough]
            set
            {
                if (Entity.Offset != value)
                {
                    SendPropertyChanging();
                    Entity.Offset = value;
                    SendPropertyChanged("Offset");
                }
            }
        }


        [DataMember]
        public int CoordinatedOption
        {
            [DebuggerStepThrough]
            get { return Entity.CoordinatedOption; }
            [DebuggerStepThrough]
            set
            {
                if (Entity.CoordinatedOption != value)
                {
                    SendPropertyChanging();
                    Entity.CoordinatedOption = value;
                    SendPropertyChanged("CoordinatedOption");
                }
            }
        }


        /// <summary>
        /// Only reference identity counts as a change here; assigning a different wrapper over the
        /// same entity still runs the full detach and attach.
        /// </summary>
        public NetworkSite NetworkSite
        {
            [DebuggerNonUserCode]
            get { return this._NetworkSite; }
            [DebuggerNonUserCode]
            set
            {
                if (!object.ReferenceEquals(_NetworkSite, value))
                {
                    this.SendPropertyChanging();
                    NetworkSite objekt = this._NetworkSite;
                    // Detaches the old link on the entity side first, clearing the entity's
                    // reference and then removing it from the old site entity's collection; the
                    // old site wrapper itself is not touched.
                    if (objekt != null)
                    {
                        this.Entity.NetworkSite = null;
                        objekt.Entity.RouteNwSites.Remove(this.Entity);
                    }
                    this._NetworkSite = value;
                    if (value != null)
                    {
                        // Skips the add when the entity already points at the target, for example
                        // when it was loaded with that link, so the collection does not get the
                        // same entity twice.
                        if (!object.ReferenceEquals(Entity.NetworkSite, value.Entity))
                        {
                            this.Entity.NetworkSite = value.Entity;
                            value.Entity.RouteNwSites.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("NetworkSite");
                }
            }
        }

        /// <summary>
        /// Unlike NetworkSite, this keeps both levels in step: the entity link and entity
        /// collection, and also the Route wrapper's collection of these wrappers.
        /// </summary>
        public Route Route
        {
            [DebuggerNonUserCode]
            get { return this._Route; }
            [DebuggerNonUserCode]
            set
            {
                if (!object.ReferenceEquals(_Route, value))
                {
                    this.SendPropertyChanging();
                    Route objekt = this._Route;
                    if (objekt != null)
                    {
                        this.Entity.Route = null;
                        objekt.Entity.RouteNwSites.Remove(this.Entity);
                        // The field is cleared before the wrapper is removed from the old route's
                        // collection. If that removal re-enters this setter with null, the
                        // reference check then sees no change and returns.
                        this._Route = null;
                        objekt.RouteNwSites.Remove(this);
                    }
                    this._Route = value;
                    if (value != null)
                    {
                        // Drops any other wrapper for the same entity before adding this one, so
                        // the route's collection holds at most one wrapper per entity.
                        value.RouteNwSites.RemoveWhere(o => o.Entity == Entity);
                        value.RouteNwSites.Add(this);
                        // As with NetworkSite, the entity-side link is only written when it does
                        // not already point at the route's entity, which avoids adding it twice.
                        if (!object.ReferenceEquals(Entity.Route, value.Entity))
                        {
                            this.Entity.Route = value.Entity;
                            value.Entity.RouteNwSites.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Route");
                }
            }
        }


        /// <summary>
        /// A null argument yields a fresh empty entity, so the scalar getters never find the entity
        /// null.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.RouteNwSite entity = null) { Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.RouteNwSite(); }


        /// <summary>
        /// The data contract serializer creates objects without running constructors, so this hook
        /// supplies the entity before any DataMember setter dereferences it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context) => Initialize(null);
        /// <summary>
        /// Creates the shared changing args once, before any instance can raise a notification.
        /// </summary>
        static RouteNwSite() { emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty); }
    }
}
