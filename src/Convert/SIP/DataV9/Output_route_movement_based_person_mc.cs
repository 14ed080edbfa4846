/*
 * Wraps a ProjectDB entity record and exposes its columns as properties that raise change
 * notifications, reading and writing straight through to the wrapped entity instead of keeping
 * copies. Each scalar setter acts only when the new value differs from the stored one. It then
 * raises PropertyChanging, writes the entity, and raises PropertyChanged with the property name.
 * Both constructors and the deserialization hook set up an entity before any property is touched.
 * The parent setter keeps two links in step: this wrapper and the parent wrapper's collection, and
 * the wrapped entity and the parent entity's collection.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
    
    /// <summary>
    /// Entity class Output_route_movement_based_person_mc.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Output_route_movement_based_person_mc :  INotifyPropertyChanging,  INotifyPropertyChanged
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Output_route_movement_based_person_mc" /> class.
        /// </summary>
        public Output_route_movement_based_person_mc()
        {
            // Initialize is called with its default null argument, so this wrapper starts around a
            // brand new, empty ProjectDB entity.
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Output_route_movement_based_person_mc" /> class.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public Output_route_movement_based_person_mc(global::AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc entity)
        {
            // Passing null here also yields a new empty entity, because Initialize falls back with
            // ??. Otherwise the given instance is wrapped as is, so every property write later
            // changes that same shared entity object.
            this.Initialize(entity);
        }
        
        #endregion
        
        /// <summary>
        /// Every scalar property reads and writes through this reference. Replacing it swaps all
        /// values at once but raises no PropertyChanging or PropertyChanged events, and it does not
        /// touch the parent link held by the wrapper.
        /// </summary>
        internal global::AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }
        
        #region Private fields
        /// <summary>
        /// A single static args object is reused for every PropertyChanging raise. Because its name
        /// is String.Empty, changing notifications never say which property is about to change,
        /// unlike PropertyChanged.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc _entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// This parent link is held separately from the entity's own parent reference. Only the
        /// Output_route_movement_based_person setter keeps the two aligned.
        /// </summary>
        private global::AlroVex.SI.Convert.SIP.DataV9.Output_route_movement_based_person _Output_route_movement_based_person;
        #endregion

        #region PropertyChanging

        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            // Subscribes without a lock. The loop reads the handler list, builds a combined
            // delegate, and swaps it in only if the field still holds what was read. If another
            // thread changed it in between, CompareExchange returns that newer value and the loop
            // retries from it, so neither subscription is lost.
            add  { PropertyChangingEventHandler expected, current = _propertyChanging;  do { expected = current; var combined = (PropertyChangingEventHandler) Delegate.Combine(expected, value);  current = Interlocked.CompareExchange(ref _propertyChanging, combined, expected); } while ((expected != current)); }
            // Uses the same compare-and-swap retry as add. Removing a handler that is not
            // subscribed leaves the list unchanged, and removing the last one leaves the field
            // null.
            remove { PropertyChangingEventHandler expected, current = _propertyChanging;  do { expected = current; var reduced = (PropertyChangingEventHandler) Delegate.Remove(expected, value);  current = Interlocked.CompareExchange(ref _propertyChanging, reduced, expected); } while ((expected != current)); }
        }

        /// <summary>
        /// Sends a PropertyChanging notification with empty event args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the field is null and nothing is raised.
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        #endregion
        #region PropertyChanged
        /// <summary>
        /// Occurs when a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Uses the same lock-free compare-and-swap subscription pattern as PropertyChanging,
            // applied to the changed-notification list.
            add  { PropertyChangedEventHandler expected, current = _propertyChanged;  do { expected = current; var combined = (PropertyChangedEventHandler) Delegate.Combine(expected, value);  current = Interlocked.CompareExchange(ref _propertyChanged, combined, expected); } while ((expected != current)); }
            remove { PropertyChangedEventHandler expected, current = _propertyChanged;  do { expected = current; var reduced = (PropertyChangedEventHandler) Delegate.Remove(expected, value);  current = Interlocked.CompareExchange(ref _propertyChanged, reduced, expected); } while ((expected != current)); }
        }

        /// <summary>
        /// Sends a PropertyChanged notification.
        /// </summary>
        /// <param name="propertyName">The property's name.</param>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this._propertyChanged != null))
            {
                // A new args object is built on each call so that it carries the specific property
                // name, for example "TravelSpeed".
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region Properties
        
        /// <summary>
        /// Gets or sets the Output_route_movement_based_person_mc_id.
        /// </summary>
        [DataMember()]
        [Key()]
        public int Output_route_movement_based_person_mc_id
        {
            // Marked as the key. It reads Entity directly, which relies on Initialize having run,
            // so Entity is not null.
            get { return Entity.Output_route_movement_based_person_mc_id; }
            set 
            {
                // Assigning the value already stored raises no events. For example, setting the id
                // to 5 when it is already 5 does nothing.
                if ((Entity.Output_route_movement_based_person_mc_id != value))
                {
                    // Changing is sent before the write and Changed after it, so handlers of the
                    // changing event still see the old value.
                    SendPropertyChanging();
                    Entity.Output_route_movement_based_person_mc_id = value;
                    SendPropertyChanged("Output_route_movement_based_person_mc_id");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the Output_route_movement_based_person_id.
        /// </summary>
        [DataMember()]
        public int Output_route_movement_based_person_id
        {
            get { return Entity.Output_route_movement_based_person_id; }
            set 
            {
                if ((Entity.Output_route_movement_based_person_id != value))
                {
                    SendPropertyChanging();
                    Entity.Output_route_movement_based_person_id = value;
                    SendPropertyChanged("Output_route_movement_based_person_id");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the MC_class.
        /// </summary>
        [DataMember()]
        public int MC_class
        {
            get { return Entity.MC_class; }
            set 
            {
                if ((Entity.MC_class != value))
                {
                    SendPropertyChanging();
                    Entity.MC_class = value;
                    SendPropertyChanged("MC_class");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the TravelSpeed.
        /// </summary>
        [DataMember()]
        public float TravelSpeed
        {
            get { return Entity.TravelSpeed; }
            set 
            {
                // Float values are compared with !=. Because NaN is never equal to itself,
                // assigning NaN when the value is already NaN writes it again and raises both
                // events every time.
                if ((Entity.TravelSpeed != value))
                {
                    SendPropertyChanging();
                    Entity.TravelSpeed = value;
                    SendPropertyChanged("TravelSpeed");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the TravelDistanceAverage.
        /// </summary>
        [DataMember()]
        public float TravelDistanceAverage
        {
            get { return Entity.TravelDistanceAverage; }
            set 
            {
                if ((Entity.TravelDistanceAverage != value))
                {
                    SendPropertyChanging();
                    Entity.TravelDistanceAverage = value;
                    SendPropertyChanged("TravelDistanceAverage");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the TravelTimeAverage.
        /// </summary>
        [DataMember()]
        public float TravelTimeAverage
        {
            get { return Entity.TravelTimeAverage; }
            set 
            {
                if ((Entity.TravelTimeAverage != value))
                {
                    SendPropertyChanging();
                    Entity.TravelTimeAverage = value;
                    SendPropertyChanged("TravelTimeAverage");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the TravelDistanceTotal.
        /// </summary>
        [DataMember()]
        public float TravelDistanceTotal
        {
            get { return Entity.TravelDistanceTotal; }
            set 
            {
                if ((Entity.TravelDistanceTotal != value))
                {
                    SendPropertyChanging();
                    Entity.TravelDistanceTotal = value;
                    SendPropertyChanged("TravelDistanceTotal");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the TravelTimeTotal.
        /// </summary>
        [DataMember()]
        public float TravelTimeTotal
        {
            get { return Entity.TravelTimeTotal; }
            set 
            {
                if ((Entity.TravelTimeTotal != value))
                {
                    SendPropertyChanging();
                    Entity.TravelTimeTotal = value;
                    SendPropertyChanged("TravelTimeTotal");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the TravelDelayAverage.
        /// </summary>
        [DataMember()]
        public float TravelDelayAverage
        {
            get { return Entity.TravelDelayAverage; }
            set 
            {
                if ((Entity.TravelDelayAverage != value))
                {
                    SendPropertyChanging();
                    Entity.TravelDelayAverage = value;
                    SendPropertyChanged("TravelDelayAverage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the RouteStopRate.
        /// </summary>
        [DataMember()]
        public float RouteStopRate
        {
            get { return Entity.RouteStopRate; }
            set 
            {
                if ((Entity.RouteStopRate != value))
                {
                    SendPropertyChanging();
                    Entity.RouteStopRate = value;
                    SendPropertyChanged("RouteStopRate");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the RouteStopRate_rate.
        /// </summary>
        [DataMember()]
        public float RouteStopRate_rate
        {
            get { return Entity.RouteStopRate_rate; }
            set 
            {
                if ((Entity.RouteStopRate_rate != value))
                {
                    SendPropertyChanging();
                    Entity.RouteStopRate_rate = value;
                    SendPropertyChanged("RouteStopRate_rate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Output_route_movement_based_person.
        /// </summary>
        public global::AlroVex.SI.Convert.SIP.DataV9.Output_route_movement_based_person Output_route_movement_based_person
        {
            // This property has no DataMember attribute, so it is not part of the serialized
            // contract and stays null on a deserialized instance.
            get { return this._Output_route_movement_based_person; }
            set 
            {
                // The body only runs when the new parent differs from the current one, so
                // reassigning the same parent changes no collections and raises no events.
                if ((this._Output_route_movement_based_person != value))
                {
                    this.SendPropertyChanging();
                    global::AlroVex.SI.Convert.SIP.DataV9.Output_route_movement_based_person _Output_route_movement_based_person_;
                    _Output_route_movement_based_person_ = this._Output_route_movement_based_person;
                    // Detaches from the old parent on both levels first. It clears the entity's
                    // parent, removes the entity from the old parent entity's collection, clears
                    // the wrapper link, and removes this wrapper from the old parent wrapper's
                    // collection.
                    if ((_Output_route_movement_based_person_ != null))
                    {
                        this.Entity.Output_route_movement_based_person = null;
                        _Output_route_movement_based_person_.Entity.Output_route_movement_based_person_mcs.Remove(this.Entity);
                        this._Output_route_movement_based_person = null;
                        _Output_route_movement_based_person_.Output_route_movement_based_person_mcs.Remove(this);
                    }
                    // Assigning null ends here after the detach, leaving the record with no parent
                    // on either level.
                    this._Output_route_movement_based_person = value;
                    if ((value != null))
                    {
                        // Any other wrapper in the new parent's collection that wraps this same
                        // entity is dropped before this one is added. This keeps one wrapper per
                        // entity in that collection.
                        value.Output_route_movement_based_person_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Output_route_movement_based_person_mcs.Add(this);
                        // The entity side is only updated if the entity does not already point at
                        // the new parent's entity. For example, a wrapper built around an entity
                        // already attached to P's entity skips this step, so the entity is not
                        // added to P's entity collection a second time.
                        bool setNewEntity = (this.Entity.Output_route_movement_based_person != value.Entity);
                        if (setNewEntity)
                        {
                            this.Entity.Output_route_movement_based_person = value.Entity;
                            value.Entity.Output_route_movement_based_person_mcs.Add(this.Entity);
                        }
                    }
                    // Changed is raised only after both the wrapper and entity links point at the
                    // new parent.
                    this.SendPropertyChanged("Output_route_movement_based_person");
                }
            }
        }

        #endregion

        #region Basic methods
        
        /// <summary>
        /// Initialize this instance using the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        private void Initialize(global::AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc entity = null)
        {
            // A null argument, including the default, produces a fresh entity, so Entity is never
            // null after this runs.
            this.Entity = entity ?? new global::AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc();
        }
        
        /// <summary>
        /// Called when deserializing.
        /// </summary>
        /// <param name="context">The context.</param>
        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // Data contract deserialization does not run constructors. Without this hook Entity
            // would still be null when the DataMember setters are applied, and the first one would
            // throw NullReferenceException. Because the hook runs before members are read, the
            // incoming values land in a fresh entity.
            this.Initialize();
        }
        #endregion
    }
}
