/*
 * Wraps an entity-model record of pedestrian annual output totals and exposes its fields as
 * data-contract properties that raise change notifications. Every scalar property reads and writes
 * straight through to the wrapped Entity, so the entity holds the values and this class holds only
 * the event handlers and the link to its parent Outputset wrapper. The Outputset setter keeps the
 * parent link in step at two levels: the wrapper collection on the parent wrapper and the entity
 * collection on the parent entity. Constructors and deserialization both run Initialize so that an
 * entity exists before any property is used.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System.Collections.Generic;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    
    
    /// <summary>
    /// Class for representation of an entity of the type
    /// 
    /// Output_site_pedestrian_annual
    /// 
    /// </summary>
    [System.Runtime.Serialization.DataContract(IsReference=true)]
    public partial class Output_site_pedestrian_annual : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Shared by every SendPropertyChanging call and created once in the static constructor
        /// with an empty property name, so changing listeners are not told which property is about
        /// to change.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
        
        /// <summary>
        /// Backing store for every scalar property; getters and setters dereference it directly, so
        /// a null entity makes any of them throw NullReferenceException.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_site_pedestrian_annual _Entity;
        
        /// <summary>
        /// Handler chains are kept in fields so the custom event accessors can replace them
        /// atomically with CompareExchange.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _PropertyChanging;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _PropertyChanged;
        
        /// <summary>
        /// Parent wrapper, kept only on this wrapper; the Outputset setter pairs it with
        /// Entity.Outputset on the entity side.
        /// </summary>
        private AlroVex.SI.Convert.SIP.DataV9.Outputset _Outputset;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Output_site_pedestrian_annual"/> class.
        /// </summary>
        public Output_site_pedestrian_annual(
        ) {
            // With no argument Initialize creates a fresh, default entity.
            this.Initialize();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Output_site_pedestrian_annual"/> class.
        /// </summary>
        /// <param name="entity">
        /// An entity containing properties for this instance
        /// </param>
        public Output_site_pedestrian_annual(AlroVex.SI.Entities.ProjectDB.Output_site_pedestrian_annual entity) {
            // Passing null behaves like the parameterless constructor, because Initialize falls
            // back to a new entity.
            this.Initialize(entity);
        }
        
        /// <summary>
        /// Gets or sets a reference to corresponding entity model object
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_site_pedestrian_annual Entity {
            get {
                return this._Entity;
            }
            set {
                // Swapping the entity raises no change events and leaves the Outputset links
                // untouched.
                this._Entity = value;
            }
        }
        
        /// <summary>
        /// The event provides notification that a property value is about to be changed
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging {
            // Lock-free add: it builds a combined chain from the chain it read and publishes it
            // only if the field still holds that chain. If another thread changed the field
            // meanwhile, CompareExchange returns the newer chain and the loop recombines onto it.
            // For example, when two subscribers add at once, the loser retries on the winner's
            // chain, so neither handler is dropped.
            add {
                PropertyChangingEventHandler original;
                PropertyChangingEventHandler current = this._PropertyChanging;
                do {
                    original = current;
                    PropertyChangingEventHandler updated = ((PropertyChangingEventHandler)(Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, updated, original);
                }
                while ((object.ReferenceEquals(current, original) == false));
            }
            // Same retry scheme for removal; Delegate.Remove returns the chain unchanged when the
            // handler is absent and null when the last handler goes.
            remove {
                PropertyChangingEventHandler original;
                PropertyChangingEventHandler current = this._PropertyChanging;
                do {
                    original = current;
                    PropertyChangingEventHandler updated = ((PropertyChangingEventHandler)(Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, updated, original);
                }
                while ((object.ReferenceEquals(current, original) == false));
            }
        }
        
        /// <summary>
        /// The event provides notification that a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            // Same compare-and-swap loop as PropertyChanging, applied to the changed-event chain.
            add {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler current = this._PropertyChanged;
                do {
                    original = current;
                    PropertyChangedEventHandler updated = ((PropertyChangedEventHandler)(Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, updated, original);
                }
                while ((object.ReferenceEquals(current, original) == false));
            }
            remove {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler current = this._PropertyChanged;
                do {
                    original = current;
                    PropertyChangedEventHandler updated = ((PropertyChangedEventHandler)(Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, updated, original);
                }
                while ((object.ReferenceEquals(current, original) == false));
            }
        }
        
        /// <summary>
        /// Reinitializes the instance before deserializing
        /// </summary>
        /// <param name="context">Streaming context for serialization</param>
        [System.Runtime.Serialization.OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) {
            // The data-contract serializer does not run constructors, so without this hook Entity
            // would be null when data members are assigned and every setter would throw.
            this.Initialize();
        }
        
        /// <summary>
        /// Sends notification on starting client property changing
        /// </summary>
        protected virtual void SendPropertyChanging() {
            // No-op when nobody has subscribed.
            if ((this._PropertyChanging != null)) {
                this._PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Sends notification on client property changed
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this._PropertyChanged != null)) {
                // Unlike the changing event, each call allocates new args that carry the property
                // name.
                this._PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Key of the wrapped entity. Each setter below follows one pattern: compare with the
        /// entity value, and only on a real change raise PropertyChanging, write to the entity,
        /// then raise PropertyChanged.
        /// </summary>
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        [System.Runtime.Serialization.DataMember()]
        public int Output_site_pedestrian_annual_id {
            get {
                return this.Entity.Output_site_pedestrian_annual_id;
            }
            set {
                // Equal values skip both events, so assigning the same id twice notifies only
                // once.
                if ((this.Entity.Output_site_pedestrian_annual_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Output_site_pedestrian_annual_id = value;
                    this.SendPropertyChanged("Output_site_pedestrian_annual_id");
                }
            }
        }
        
        /// <summary>
        /// Written independently of the Outputset property; changing this id does not relink the
        /// parent wrapper, and setting Outputset does not write this id here.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public int Outputset_id {
            get {
                return this.Entity.Outputset_id;
            }
            set {
                if ((this.Entity.Outputset_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Outputset_id = value;
                    this.SendPropertyChanged("Outputset_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public float Demand_flow_total {
            get {
                return this.Entity.Demand_flow_total;
            }
            set {
                // With float values, NaN != NaN is true, so assigning NaN over an existing NaN
                // raises both events every time.
                if ((this.Entity.Demand_flow_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Demand_flow_total = value;
                    this.SendPropertyChanged("Demand_flow_total");
                }
            }
        }
        
        /// <summary>
        /// Same notify-on-change pattern as the other float totals.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public float Delay_control_total {
            get {
                return this.Entity.Delay_control_total;
            }
            set {
                if ((this.Entity.Delay_control_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_total = value;
                    this.SendPropertyChanged("Delay_control_total");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public float Stops_total {
            get {
                return this.Entity.Stops_total;
            }
            set {
                if ((this.Entity.Stops_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Stops_total = value;
                    this.SendPropertyChanged("Stops_total");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public float Travel_distance_total {
            get {
                return this.Entity.Travel_distance_total;
            }
            set {
                if ((this.Entity.Travel_distance_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_distance_total = value;
                    this.SendPropertyChanged("Travel_distance_total");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public float Travel_time_total {
            get {
                return this.Entity.Travel_time_total;
            }
            set {
                if ((this.Entity.Travel_time_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_time_total = value;
                    this.SendPropertyChanged("Travel_time_total");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember()]
        public float Operating_cost_total {
            get {
                return this.Entity.Operating_cost_total;
            }
            set {
                if ((this.Entity.Operating_cost_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Operating_cost_total = value;
                    this.SendPropertyChanged("Operating_cost_total");
                }
            }
        }
        
        /// <summary>
        /// Not marked as a data member, so the parent link is not part of the serialized data.
        /// </summary>
        public AlroVex.SI.Convert.SIP.DataV9.Outputset Outputset {
            get {
                return this._Outputset;
            }
            set {
                AlroVex.SI.Convert.SIP.DataV9.Outputset previousValue = this._Outputset;
                // Reference comparison: assigning the same wrapper does nothing, while a different
                // wrapper around the same entity still triggers a full relink.
                if ((object.ReferenceEquals(previousValue, value) == false)) {
                    this.SendPropertyChanging();
                    // Detaches from the old parent at both levels before attaching, so this record
                    // is never listed under two parents.
                    if ((previousValue != null)) {
                        this.Entity.Outputset = null;
                        previousValue.Entity.Output_site_pedestrian_annuals.Remove(this.Entity);
                        this._Outputset = null;
                        previousValue.Output_site_pedestrian_annuals.Remove(this);
                    }
                    this._Outputset = value;
                    if ((value != null)) {
                        // Drops any other wrapper of this same entity from the new parent before
                        // adding this one. For example, if the parent holds wrapper A for entity E
                        // and this is wrapper B for E, A is removed and B added, leaving one
                        // wrapper per entity.
                        value.Output_site_pedestrian_annuals.RemoveWhere(o => o.Entity == Entity);
                        value.Output_site_pedestrian_annuals.Add(this);
                        // The entity side is relinked only when it does not already point at the
                        // new parent entity, which prevents adding the entity to the parent
                        // entity's collection a second time.
                        if ((object.ReferenceEquals(this.Entity.Outputset, value.Entity) == false)) {
                            this.Entity.Outputset = value.Entity;
                            value.Entity.Output_site_pedestrian_annuals.Add(this.Entity);
                        }
                    }
                    // Raised after both levels are updated; assigning null only detaches, leaving
                    // the entity's Outputset null.
                    this.SendPropertyChanged("Outputset");
                }
            }
        }
        
        /// <summary>
        /// Initializes instance
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_site_pedestrian_annual entity = null) {
            // A null argument yields a new default entity, so Entity is set after construction.
            this.Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Output_site_pedestrian_annual());
        }
        
        static Output_site_pedestrian_annual() {
            // Runs once for the type before first use, so every instance shares this single args
            // object.
            emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
        }
    }
}
