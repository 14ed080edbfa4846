/*
 * Wraps a ProjectDB Phasemovement_vehicle entity in a data contract whose properties raise change
 * notifications. Every scalar property reads and writes straight through to the wrapped entity. A
 * write raises PropertyChanging before it and PropertyChanged after it, and only when the value
 * actually differs. The Phase property keeps two graphs in step: this wrapper's link to a Phase
 * wrapper, and the entity's link to that phase's entity, with both sides' collections updated.
 * Every way of creating an instance guarantees an entity exists first, because every accessor
 * dereferences it.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {

    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Threading;

    using AlroVex.SI.Entities;

    
    /// <summary>
    /// IsReference=true makes the serializer preserve object identity, so an instance reached twice
    /// in one graph is written once and then referenced.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Phasemovement_vehicle : INotifyPropertyChanging, INotifyPropertyChanged {
        
        /// <summary>
        /// One shared instance with an empty property name is reused for every PropertyChanging
        /// raise, so setters allocate nothing for it.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Backing store for every scalar property; Initialize keeps it non-null after construction
        /// and after deserialization.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Phasemovement_vehicle _entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Wrapper-level phase link, held apart from Entity.Phase and reconciled with it only
        /// inside the Phase setter.
        /// </summary>
        private Phase _Phase;

        public Phasemovement_vehicle() {
            this.Initialize();
        }

        /// <summary>
        /// Wraps an existing entity; passing null yields a fresh empty entity, the same as the
        /// parameterless constructor.
        /// </summary>
        public Phasemovement_vehicle(AlroVex.SI.Entities.ProjectDB.Phasemovement_vehicle entity) {
            this.Initialize(entity);
        }

        /// <summary>
        /// The setter swaps the wrapped entity without raising any notification, so bound listeners
        /// will not see the new values.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Phasemovement_vehicle Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }

        /// <summary>
        /// Lock-free subscription: build the combined delegate from a snapshot and publish it with
        /// CompareExchange only if the field still holds that snapshot. If another thread changed
        /// it meanwhile, the loop retries with the fresh value, so no concurrent add or remove is
        /// lost.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler original;
                PropertyChangingEventHandler current = this._propertyChanging;
                do {
                    original = current;
                    PropertyChangingEventHandler updated = ((PropertyChangingEventHandler)(Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, updated, original);
                } while ((current != original));
            }
            // Same retry loop; removing a handler that was never added leaves the list as it was,
            // and the exchange then succeeds on the first pass.
            remove {
                PropertyChangingEventHandler original;
                PropertyChangingEventHandler current = this._propertyChanging;
                do {
                    original = current;
                    PropertyChangingEventHandler updated = ((PropertyChangingEventHandler)(Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, updated, original);
                } while ((current != original));
            }
        }

        /// <summary>
        /// Mirrors the PropertyChanging accessors, with the same compare-and-retry loop on the
        /// other field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler current = this._propertyChanged;
                do {
                    original = current;
                    PropertyChangedEventHandler updated = ((PropertyChangedEventHandler)(Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, updated, original);
                } while ((current != original));
            }
            remove {
                PropertyChangedEventHandler original;
                PropertyChangedEventHandler current = this._propertyChanged;
                do {
                    original = current;
                    PropertyChangedEventHandler updated = ((PropertyChangedEventHandler)(Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, updated, original);
                } while ((current != original));
            }
        }

        /// <summary>
        /// Always passes the shared empty-name arguments, so listeners learn that a change is
        /// coming but not which property it concerns.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this._propertyChanging != null)) {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike SendPropertyChanging, this allocates fresh arguments carrying the name of the
        /// property just written.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Each setter below follows one pattern: compare with the entity's current value, and only
        /// if it differs, raise changing, write through, then raise changed. Assigning 5 when the
        /// value is already 5 raises nothing.
        /// </summary>
        [DataMember()]
        [Key]
        public int Phasemovement_vehicle_id {
            get {
                return this.Entity.Phasemovement_vehicle_id;
            }
            set {
                if ((this.Entity.Phasemovement_vehicle_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Phasemovement_vehicle_id = value;
                    this.SendPropertyChanged("Phasemovement_vehicle_id");
                }
            }
        }

        [DataMember()]
        public int Phase_id {
            get {
                return this.Entity.Phase_id;
            }
            set {
                if ((this.Entity.Phase_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Phase_id = value;
                    this.SendPropertyChanged("Phase_id");
                }
            }
        }

        [DataMember()]
        public int MC_class {
            get {
                return this.Entity.MC_class;
            }
            set {
                if ((this.Entity.MC_class != value)) {
                    this.SendPropertyChanging();
                    this.Entity.MC_class = value;
                    this.SendPropertyChanged("MC_class");
                }
            }
        }

        [DataMember()]
        public int Movement_vehicle_origin {
            get {
                return this.Entity.Movement_vehicle_origin;
            }
            set {
                if ((this.Entity.Movement_vehicle_origin != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Movement_vehicle_origin = value;
                    this.SendPropertyChanged("Movement_vehicle_origin");
                }
            }
        }

        [DataMember()]
        public int Movement_vehicle_destination {
            get {
                return this.Entity.Movement_vehicle_destination;
            }
            set {
                if ((this.Entity.Movement_vehicle_destination != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Movement_vehicle_destination = value;
                    this.SendPropertyChanged("Movement_vehicle_destination");
                }
            }
        }

        [DataMember()]
        public bool Running {
            get {
                return this.Entity.Running;
            }
            set {
                if ((this.Entity.Running != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Running = value;
                    this.SendPropertyChanged("Running");
                }
            }
        }

        [DataMember()]
        public bool Terminates {
            get {
                return this.Entity.Terminates;
            }
            set {
                if ((this.Entity.Terminates != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Terminates = value;
                    this.SendPropertyChanged("Terminates");
                }
            }
        }

        [DataMember()]
        public bool Undetected {
            get {
                return this.Entity.Undetected;
            }
            set {
                if ((this.Entity.Undetected != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Undetected = value;
                    this.SendPropertyChanged("Undetected");
                }
            }
        }

        [DataMember()]
        public bool Is_red_arrow_drop_off_enabled {
            get {
                return this.Entity.Is_red_arrow_drop_off_enabled;
            }
            set {
                if ((this.Entity.Is_red_arrow_drop_off_enabled != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_red_arrow_drop_off_enabled = value;
                    this.SendPropertyChanged("Is_red_arrow_drop_off_enabled");
                }
            }
        }

        [DataMember()]
        public int Red_arrow_drop_off {
            get {
                return this.Entity.Red_arrow_drop_off;
            }
            set {
                if ((this.Entity.Red_arrow_drop_off != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Red_arrow_drop_off = value;
                    this.SendPropertyChanged("Red_arrow_drop_off");
                }
            }
        }

        /// <summary>
        /// Not a DataMember, so this link is not serialized and starts out null on a deserialized
        /// instance.
        /// </summary>
        public Phase Phase {
            get {
                return this._Phase;
            }
            set {
                if ((this._Phase != value)) {
                    this.SendPropertyChanging();
                    Phase previousValue = this._Phase;
                    // Detaching from the old phase takes four steps: clear the entity's link, drop
                    // the entity from the old phase entity's collection, null the field, then
                    // remove this wrapper from the old phase's wrapper collection.
                    if ((previousValue != null)) {
                        this.Entity.Phase = null;
                        previousValue.Entity.Phasemovement_vehicles.Remove(this.Entity);
                        this._Phase = null;
                        previousValue.Phasemovement_vehicles.Remove(this);
                    }
                    // Assigning null stops here after the detach, skipping the attach block, and
                    // PropertyChanged still fires.
                    this._Phase = value;
                    if ((value != null)) {
                        // Drops any other wrapper around the same entity before adding this one,
                        // so the new phase's wrapper collection holds one wrapper per entity. A
                        // stale wrapper over the same entity would be replaced by this one.
                        value.Phasemovement_vehicles.RemoveWhere(o => o.Entity == Entity);
                        value.Phasemovement_vehicles.Add(this);
                        // The entity-level link is written only when the entity is not already
                        // attached to this phase's entity, as it may be when the wrapper was built
                        // over an already-linked entity. This avoids adding the entity to that
                        // collection a second time.
                        if ((this.Entity.Phase != value.Entity)) {
                            this.Entity.Phase = value.Entity;
                            value.Entity.Phasemovement_vehicles.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Phase");
                }
            }
        }

        /// <summary>
        /// The one place that guarantees a non-null entity; the parameterless constructor and
        /// deserialization both reach it with the null default.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Phasemovement_vehicle entity = null) {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Phasemovement_vehicle();
        }

        /// <summary>
        /// DataContractSerializer builds instances without running a constructor, so this callback
        /// creates the entity before any DataMember setter writes into it. Without it, the first
        /// setter would dereference a null Entity.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context) {
            this.Initialize();
        }
    }
}
