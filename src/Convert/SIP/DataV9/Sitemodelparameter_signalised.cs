/*
 * Wraps a ProjectDB entity of the same name: each data-contract property reads and writes the
 * wrapped entity, and raises INotifyPropertyChanging and INotifyPropertyChanged around every real
 * change. An instance has an entity from the moment it exists, either the one passed in or a new
 * one, and deserialization creates a new one before any member is filled. The Sitemodelparameter
 * navigation property keeps two graphs in step on each assignment. One is the wrapper link plus
 * the parent's Sitemodelparameter_signaliseds set; the other is the entity link plus the parent
 * entity's collection. Event subscriptions are held in private delegate fields and updated by
 * lock-free compare-exchange loops.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {

    [global::System.Runtime.Serialization.DataContract(IsReference=true)]
    public class Sitemodelparameter_signalised : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// One shared instance, reused by every SendPropertyChanging call, so no allocation is made
        /// per change. It carries an empty property name, so changing handlers cannot tell which
        /// property is about to change.
        /// </summary>
        private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(string.Empty);
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised _entity;
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangingEventHandler _propertyChangingHandler;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangedEventHandler _propertyChangedHandler;
        
        /// <summary>
        /// Wrapper-level parent link. It has no DataMember attribute, so DataContractSerializer
        /// neither writes nor restores it.
        /// </summary>
        private Sitemodelparameter _Sitemodelparameter;
        
        /// <summary>
        /// Starts with a new, empty entity.
        /// </summary>
        public Sitemodelparameter_signalised() {
            this.Initialize(null);
        }
        
        /// <summary>
        /// Passing null gives the same result as the parameterless constructor.
        /// </summary>
        public Sitemodelparameter_signalised(global::AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised entity) {
            this.Initialize(entity);
        }

        /// <summary>
        /// Internal, so only this assembly can swap the backing entity. The setter raises no change
        /// notifications, so listeners are not told that every property value may now differ.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            add {
                // Reads the current delegate, builds a combined one, and publishes it only if the
                // field still holds the snapshot. If another thread changed the field in between,
                // CompareExchange returns the newer value and the loop retries with it. Delegates
                // are immutable, so Combine never alters the snapshot it was given.
                global::System.ComponentModel.PropertyChangingEventHandler current, snapshot, updated;
                current = this._propertyChangingHandler;
                do {
                    snapshot = current;
                    updated = ((global::System.ComponentModel.PropertyChangingEventHandler)(global::System.Delegate.Combine(snapshot, value)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this._propertyChangingHandler, updated, snapshot);
                } while ((current != snapshot));
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            remove {
                // Mirrors the add loop. If the handler is not subscribed, Remove returns the
                // snapshot unchanged, so CompareExchange succeeds and the loop ends after one
                // pass.
                global::System.ComponentModel.PropertyChangingEventHandler current, snapshot, updated;
                current = this._propertyChangingHandler;
                do {
                    snapshot = current;
                    updated = ((global::System.ComponentModel.PropertyChangingEventHandler)(global::System.Delegate.Remove(snapshot, value)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this._propertyChangingHandler, updated, snapshot);
                } while ((current != snapshot));
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            add {
                // Same compare-exchange retry loop as PropertyChanging, applied to the
                // changed-handler field.
                global::System.ComponentModel.PropertyChangedEventHandler current, snapshot, updated;
                current = this._propertyChangedHandler;
                do {
                    snapshot = current;
                    updated = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(snapshot, value)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this._propertyChangedHandler, updated, snapshot);
                } while ((current != snapshot));
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            remove {
                // Same removal loop as for PropertyChanging.
                global::System.ComponentModel.PropertyChangedEventHandler current, snapshot, updated;
                current = this._propertyChangedHandler;
                do {
                    snapshot = current;
                    updated = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(snapshot, value)));
                    current = global::System.Threading.Interlocked.CompareExchange(ref this._propertyChangedHandler, updated, snapshot);
                } while ((current != snapshot));
            }
        }
        
        protected virtual void SendPropertyChanging() {
            // Does nothing when no handler is subscribed. It is virtual, so a subclass can extend
            // or replace the notification.
            if ((this._propertyChangingHandler != null)) {
                this._propertyChangingHandler(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(string propertyName) {
            if ((this._propertyChangedHandler != null)) {
                // Unlike the changing event, each call allocates new arguments that carry the
                // property name.
                _propertyChangedHandler(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// DataAnnotations Key marks this id as the entity key for consumers that read that
        /// attribute.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.Key]
        [global::System.Runtime.Serialization.DataMember]
        public int Sitemodelparameter_signalised_id {
            get {
                return this.Entity.Sitemodelparameter_signalised_id;
            }
            set {
                // The pattern used by every scalar setter. If the value equals the entity's
                // current value, no events fire. Otherwise the order is Changing, write to the
                // entity, then Changed, so Changing handlers still see the old value.
                if ((this.Entity.Sitemodelparameter_signalised_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Sitemodelparameter_signalised_id = value;
                    this.SendPropertyChanged("Sitemodelparameter_signalised_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public int Sitemodelparameter_id {
            get {
                return this.Entity.Sitemodelparameter_id;
            }
            set {
                if ((this.Entity.Sitemodelparameter_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Sitemodelparameter_id = value;
                    this.SendPropertyChanged("Sitemodelparameter_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public float ALPMIN {
            get {
                return this.Entity.ALPMIN;
            }
            set {
                // Float comparison with != treats NaN as unequal to itself. If ALPMIN already
                // holds NaN, assigning NaN again passes this check and raises both events.
                if ((this.Entity.ALPMIN != value)) {
                    this.SendPropertyChanging();
                    this.Entity.ALPMIN = value;
                    this.SendPropertyChanged("ALPMIN");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float ALPMAX {
            get {
                return this.Entity.ALPMAX;
            }
            set {
                if ((this.Entity.ALPMAX != value)) {
                    this.SendPropertyChanging();
                    this.Entity.ALPMAX = value;
                    this.SendPropertyChanged("ALPMAX");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float BETMIN {
            get {
                return this.Entity.BETMIN;
            }
            set {
                if ((this.Entity.BETMIN != value)) {
                    this.SendPropertyChanging();
                    this.Entity.BETMIN = value;
                    this.SendPropertyChanged("BETMIN");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float BETMAX {
            get {
                return this.Entity.BETMAX;
            }
            set {
                if ((this.Entity.BETMAX != value)) {
                    this.SendPropertyChanging();
                    this.Entity.BETMAX = value;
                    this.SendPropertyChanged("BETMAX");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float Def_lane_width {
            get {
                return this.Entity.Def_lane_width;
            }
            set {
                if ((this.Entity.Def_lane_width != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Def_lane_width = value;
                    this.SendPropertyChanged("Def_lane_width");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float Xp {
            get {
                return this.Entity.Xp;
            }
            set {
                if ((this.Entity.Xp != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Xp = value;
                    this.SendPropertyChanged("Xp");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float Xp_uninterrupted {
            get {
                return this.Entity.Xp_uninterrupted;
            }
            set {
                if ((this.Entity.Xp_uninterrupted != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Xp_uninterrupted = value;
                    this.SendPropertyChanged("Xp_uninterrupted");
                }
            }
        }
        
        /// <summary>
        /// Integer field, so the equality check is exact.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public int Def_min_green_veh {
            get {
                return this.Entity.Def_min_green_veh;
            }
            set {
                if ((this.Entity.Def_min_green_veh != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Def_min_green_veh = value;
                    this.SendPropertyChanged("Def_min_green_veh");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float Def_tor_alpha {
            get {
                return this.Entity.Def_tor_alpha;
            }
            set {
                if ((this.Entity.Def_tor_alpha != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Def_tor_alpha = value;
                    this.SendPropertyChanged("Def_tor_alpha");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float Def_tor_beta {
            get {
                return this.Entity.Def_tor_beta;
            }
            set {
                if ((this.Entity.Def_tor_beta != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Def_tor_beta = value;
                    this.SendPropertyChanged("Def_tor_beta");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float Def_tor_endeps {
            get {
                return this.Entity.Def_tor_endeps;
            }
            set {
                if ((this.Entity.Def_tor_endeps != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Def_tor_endeps = value;
                    this.SendPropertyChanged("Def_tor_endeps");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float Min_walk_time {
            get {
                return this.Entity.Min_walk_time;
            }
            set {
                if ((this.Entity.Min_walk_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Min_walk_time = value;
                    this.SendPropertyChanged("Min_walk_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float Ped_clear_overlap {
            get {
                return this.Entity.Ped_clear_overlap;
            }
            set {
                if ((this.Entity.Ped_clear_overlap != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Ped_clear_overlap = value;
                    this.SendPropertyChanged("Ped_clear_overlap");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public float Ped_min_clear_time {
            get {
                return this.Entity.Ped_min_clear_time;
            }
            set {
                if ((this.Entity.Ped_min_clear_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Ped_min_clear_time = value;
                    this.SendPropertyChanged("Ped_min_clear_time");
                }
            }
        }
        
        /// <summary>
        /// Navigation to the parent wrapper, kept consistent with the entity-level relation on
        /// every assignment.
        /// </summary>
        public Sitemodelparameter Sitemodelparameter {
            get {
                return this._Sitemodelparameter;
            }
            set {
                // Assigning the current parent again does nothing, not even raising events.
                if ((this._Sitemodelparameter != value)) {
                    this.SendPropertyChanging();
                    Sitemodelparameter previousValue = this._Sitemodelparameter;
                    // Detaches from the old parent at both levels. It clears the entity link and
                    // drops the entity from the old parent entity's collection. It then clears the
                    // wrapper field and drops this wrapper from the old parent's wrapper set.
                    if ((previousValue != null)) {
                        this.Entity.Sitemodelparameter = null;
                        previousValue.Entity.Sitemodelparameter_signaliseds.Remove(this.Entity);
                        this._Sitemodelparameter = null;
                        previousValue.Sitemodelparameter_signaliseds.Remove(this);
                    }
                    this._Sitemodelparameter = value;
                    if ((value != null)) {
                        // Removes any wrapper already in the set that wraps the same entity. This
                        // keeps one wrapper per entity. Example: wrappers A and B both wrap entity
                        // E and A is linked; assigning the same parent to B removes A, then adds
                        // B.
                        value.Sitemodelparameter_signaliseds.RemoveWhere(o => o.Entity == Entity);
                        value.Sitemodelparameter_signaliseds.Add(this);
                        // The entity link is written only when it differs. When E already points
                        // at the parent entity, its collection is not added to a second time.
                        if ((Entity.Sitemodelparameter != value.Entity)) {
                            this.Entity.Sitemodelparameter = value.Entity;
                            value.Entity.Sitemodelparameter_signaliseds.Add(this.Entity);
                        }
                    }
                    // Raised only after both graphs are updated. Assigning null just detaches and
                    // then reports the change.
                    this.SendPropertyChanged("Sitemodelparameter");
                }
            }
        }
        
        /// <summary>
        /// The optional null default lets both constructors and the deserialization hook share this
        /// one path. A null argument always yields a new entity.
        /// </summary>
        private void Initialize(global::AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised entity = null) {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised();
        }
        
        /// <summary>
        /// DataContractSerializer creates objects without running constructors. Without this hook,
        /// _entity would be null when the DataMember setters run, and each setter's Entity access
        /// would throw.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializing()]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context) {
            this.Initialize(null);
        }
    }
}
