/*
 * Wraps one ProjectDB route-movement entity row in a data-contract object that raises change
 * notifications. Scalar properties read and write straight through to the wrapped entity, raising
 * PropertyChanging before and PropertyChanged after a write, and only when the value actually
 * differs. The NetworkOutput reference and the child collection keep two parallel graphs in step:
 * the wrapper graph and the underlying entity graph. Setting NetworkOutput detaches both layers
 * from the old parent and attaches both to the new one. The child set is filled lazily on first
 * read, by wrapping every entity child that is not yet wrapped.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using entity = AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle;

    /// <summary>
    /// IsReference=true makes the serializer preserve object identity, so the cycle between this
    /// object, its NetworkOutput and its child wrappers is written once instead of recursing.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Output_route_movement_based_vehicle : INotifyPropertyChanging, INotifyPropertyChanged {
        
        /// <summary>
        /// One shared instance is reused for every changing notification, so a setter allocates
        /// nothing for it; handlers get an empty property name, not the name of the property about
        /// to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private entity _entity;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// The parent at wrapper level, kept apart from Entity.NetworkOutput; the NetworkOutput
        /// setter keeps the two consistent.
        /// </summary>
        private NetworkOutput _NetworkOutput;
        
        /// <summary>
        /// Null means the children have not been loaded yet; the property getter uses that to
        /// decide whether to load.
        /// </summary>
        private HashSet<Output_route_movement_based_vehicle_mc> _Output_route_movement_based_vehicle_mcs;
        
        /// <summary>
        /// Starts with a new, empty entity, so property reads work at once.
        /// </summary>
        public Output_route_movement_based_vehicle() {
            this.Initialize();
        }
        
        /// <summary>
        /// Wraps an existing row; a null argument falls back to a new entity in Initialize.
        /// </summary>
        public Output_route_movement_based_vehicle(entity entity) {
            this.Initialize(entity);
        }
        
        /// <summary>
        /// Internal so other wrapper types in the assembly can reach the row, as the NetworkOutput
        /// setter and the child load do; assigning here swaps the row without raising any
        /// notification.
        /// </summary>
        internal entity Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        /// <summary>
        /// Handlers are combined and removed without a lock: each pass builds a new delegate from
        /// the last value seen and publishes it only if the field still holds that value.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler previous;PropertyChangingEventHandler current = this._propertyChanging;
                do {
                    previous = current;
                    // If another thread adds a handler after current was read, CompareExchange
                    // returns that newer delegate, which differs from previous, so the loop
                    // retries and combines with it; no handler is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, ((PropertyChangingEventHandler)(Delegate.Combine(previous, value))), previous);
                } while ((current != previous));
            }
            remove {
                 PropertyChangingEventHandler previous;PropertyChangingEventHandler current = this._propertyChanging;
                do {
                    previous = current;
                    // Delegate.Remove on a handler that was never added returns the same list, so
                    // the exchange succeeds and nothing changes.
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, ((PropertyChangingEventHandler)(Delegate.Remove(previous, value))), previous);
                } while ((current != previous));
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler previous;PropertyChangedEventHandler current = this._propertyChanged;
                do {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, ((PropertyChangedEventHandler)(Delegate.Combine(previous, value))), previous);
                } while ((current != previous));
            }
            remove {
                 PropertyChangedEventHandler previous;PropertyChangedEventHandler current = this._propertyChanged;
                do {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, ((PropertyChangedEventHandler)(Delegate.Remove(previous, value))), previous);
                } while ((current != previous));
            }
        }
        
        /// <summary>
        /// Called before the entity is written, so a handler still reads the old value through the
        /// getter.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this._propertyChanging != null)) {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Unlike the changing event, this allocates fresh args that carry the specific property
        /// name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Marks the row id as the key for data-annotation consumers.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [DataMember()]
        public int Output_route_movement_based_vehicle_id {
            get {
                return this.Entity.Output_route_movement_based_vehicle_id;
            }
            set {
                // Assigning the current value raises no events and leaves the entity untouched.
                if ((this.Entity.Output_route_movement_based_vehicle_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Output_route_movement_based_vehicle_id = value;
                    this.SendPropertyChanged("Output_route_movement_based_vehicle_id");
                }
            }
        }
        
        [DataMember()]
        public int NetworkOutput_id {
            get {
                return this.Entity.NetworkOutput_id;
            }
            set {
                // Only the foreign-key number changes here; the NetworkOutput reference and both
                // parent collections are left as they are.
                if ((this.Entity.NetworkOutput_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.NetworkOutput_id = value;
                    this.SendPropertyChanged("NetworkOutput_id");
                }
            }
        }
        
        [DataMember()]
        public float TravelSpeed {
            get {
                return this.Entity.TravelSpeed;
            }
            set {
                // Float fields compare with !=, so for NaN the test is always true and assigning
                // NaN over NaN still raises both events.
                if ((this.Entity.TravelSpeed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.TravelSpeed = value;
                    this.SendPropertyChanged("TravelSpeed");
                }
            }
        }
        
        [DataMember()]
        public float TravelDistanceAverage {
            get {
                return this.Entity.TravelDistanceAverage;
            }
            set {
                if ((this.Entity.TravelDistanceAverage != value)) {
                    this.SendPropertyChanging();
                    this.Entity.TravelDistanceAverage = value;
                    this.SendPropertyChanged("TravelDistanceAverage");
                }
            }
        }
        
        [DataMember()]
        public float TravelTimeAverage {
            get {
                return this.Entity.TravelTimeAverage;
            }
            set {
                if ((this.Entity.TravelTimeAverage != value)) {
                    this.SendPropertyChanging();
                    this.Entity.TravelTimeAverage = value;
                    this.SendPropertyChanged("TravelTimeAverage");
                }
            }
        }
        
        [DataMember()]
        public float TravelTimeAverage_rate {
            get {
                return this.Entity.TravelTimeAverage_rate;
            }
            set {
                if ((this.Entity.TravelTimeAverage_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.TravelTimeAverage_rate = value;
                    this.SendPropertyChanged("TravelTimeAverage_rate");
                }
            }
        }
        
        [DataMember()]
        public float TravelDistanceTotal {
            get {
                return this.Entity.TravelDistanceTotal;
            }
            set {
                if ((this.Entity.TravelDistanceTotal != value)) {
                    this.SendPropertyChanging();
                    this.Entity.TravelDistanceTotal = value;
                    this.SendPropertyChanged("TravelDistanceTotal");
                }
            }
        }
        
        [DataMember()]
        public float TravelTimeTotal {
            get {
                return this.Entity.TravelTimeTotal;
            }
            set {
                if ((this.Entity.TravelTimeTotal != value)) {
                    this.SendPropertyChanging();
                    this.Entity.TravelTimeTotal = value;
                    this.SendPropertyChanged("TravelTimeTotal");
                }
            }
        }
        
        [DataMember()]
        public float TravelDelayAverage {
            get {
                return this.Entity.TravelDelayAverage;
            }
            set {
                if ((this.Entity.TravelDelayAverage != value)) {
                    this.SendPropertyChanging();
                    this.Entity.TravelDelayAverage = value;
                    this.SendPropertyChanged("TravelDelayAverage");
                }
            }
        }
        
        [DataMember()]
        public float TravelDelayAverage_rate {
            get {
                return this.Entity.TravelDelayAverage_rate;
            }
            set {
                if ((this.Entity.TravelDelayAverage_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.TravelDelayAverage_rate = value;
                    this.SendPropertyChanged("TravelDelayAverage_rate");
                }
            }
        }
        
        [DataMember()]
        public float RouteStopRate {
            get {
                return this.Entity.RouteStopRate;
            }
            set {
                if ((this.Entity.RouteStopRate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.RouteStopRate = value;
                    this.SendPropertyChanged("RouteStopRate");
                }
            }
        }
        
        [DataMember()]
        public float RouteStopRate_rate {
            get {
                return this.Entity.RouteStopRate_rate;
            }
            set {
                if ((this.Entity.RouteStopRate_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.RouteStopRate_rate = value;
                    this.SendPropertyChanged("RouteStopRate_rate");
                }
            }
        }
        
        [DataMember()]
        public int DesiredSpeedMethod {
            get {
                return this.Entity.DesiredSpeedMethod;
            }
            set {
                if ((this.Entity.DesiredSpeedMethod != value)) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeedMethod = value;
                    this.SendPropertyChanged("DesiredSpeedMethod");
                }
            }
        }
        
        [DataMember()]
        public float DesiredSpeed {
            get {
                return this.Entity.DesiredSpeed;
            }
            set {
                if ((this.Entity.DesiredSpeed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeed = value;
                    this.SendPropertyChanged("DesiredSpeed");
                }
            }
        }
        
        [DataMember()]
        public int LevelOfService {
            get {
                return this.Entity.LevelOfService;
            }
            set {
                if ((this.Entity.LevelOfService != value)) {
                    this.SendPropertyChanging();
                    this.Entity.LevelOfService = value;
                    this.SendPropertyChanged("LevelOfService");
                }
            }
        }
        
        [DataMember()]
        public float TravelTimeIndex {
            get {
                return this.Entity.TravelTimeIndex;
            }
            set {
                if ((this.Entity.TravelTimeIndex != value)) {
                    this.SendPropertyChanging();
                    this.Entity.TravelTimeIndex = value;
                    this.SendPropertyChanged("TravelTimeIndex");
                }
            }
        }
        
        [DataMember()]
        public float SpeedEfficiency {
            get {
                return this.Entity.SpeedEfficiency;
            }
            set {
                if ((this.Entity.SpeedEfficiency != value)) {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiency = value;
                    this.SendPropertyChanged("SpeedEfficiency");
                }
            }
        }
        
        [DataMember()]
        public int SpeedEfficiencyFlag {
            get {
                return this.Entity.SpeedEfficiencyFlag;
            }
            set {
                if ((this.Entity.SpeedEfficiencyFlag != value)) {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiencyFlag = value;
                    this.SendPropertyChanged("SpeedEfficiencyFlag");
                }
            }
        }
        
        [DataMember()]
        public float CongestionCoefficient {
            get {
                return this.Entity.CongestionCoefficient;
            }
            set {
                if ((this.Entity.CongestionCoefficient != value)) {
                    this.SendPropertyChanging();
                    this.Entity.CongestionCoefficient = value;
                    this.SendPropertyChanged("CongestionCoefficient");
                }
            }
        }
        
        /// <summary>
        /// It has no DataMember attribute, so the data-contract serializer does not write the
        /// parent directly; it travels only as NetworkOutput_id.
        /// </summary>
        public NetworkOutput NetworkOutput {
            get {
                return this._NetworkOutput;
            }
            set {
                // Reference comparison: assigning the same parent object again does nothing and
                // raises nothing.
                if ((this._NetworkOutput != value)) {
                    this.SendPropertyChanging();
                    NetworkOutput tempOutput = this._NetworkOutput;
                    // Detaches from the old parent at both layers. It clears the entity's parent,
                    // removes the entity from the old parent entity's collection, and then removes
                    // this wrapper from the old parent's wrapper set.
                    if ((tempOutput != null)) {
                        this.Entity.NetworkOutput = null;
                        tempOutput.Entity.Output_route_movement_based_vehicles.Remove(this.Entity);
                        this._NetworkOutput = null;
                        tempOutput.Output_route_movement_based_vehicles.Remove(this);
                    }
                    this._NetworkOutput = value;
                    if ((value != null)) {
                        // The new parent's set may already hold a different wrapper around the
                        // same entity. Removing it first keeps one wrapper per entity in the set
                        // before this one is added.
                        value.Output_route_movement_based_vehicles.RemoveWhere(o => o.Entity == Entity);
                        value.Output_route_movement_based_vehicles.Add(this);
                        // The entity link is rewritten only when it differs. A wrapper built
                        // around an entity that already points at this parent, with no previous
                        // wrapper parent, therefore does not add the entity to the parent's entity
                        // collection a second time.
                        if ((this.Entity.NetworkOutput != value.Entity)) {
                            this.Entity.NetworkOutput = value.Entity;
                            value.Entity.Output_route_movement_based_vehicles.Add(this.Entity);
                        }
                    }
                    // Raised only after both layers point at the new parent, so handlers see a
                    // consistent graph.
                    this.SendPropertyChanged("NetworkOutput");
                }
            }
        }
        
        /// <summary>
        /// Because the getter loads on first read, serialization itself triggers the lazy load; the
        /// set written contains wrappers for all entity children.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Output_route_movement_based_vehicle_mc> Output_route_movement_based_vehicle_mcs {
            get {
                // The field is assigned before loading because the load reads it. Any read of this
                // property during the load returns this same set instead of starting a second
                // load.
                if ((this._Output_route_movement_based_vehicle_mcs == null)) {
                    this._Output_route_movement_based_vehicle_mcs = new HashSet<Output_route_movement_based_vehicle_mc>();
                    this.LoadOutput_route_movement_based_vehicle_mcs();
                }
                return this._Output_route_movement_based_vehicle_mcs;
            }
        }
        
        /// <summary>
        /// It takes a snapshot of the entities already wrapped, then wraps each entity child that
        /// is missing. For example, if the entity has children A and B and the set already wraps A,
        /// only B gets a new wrapper. The loop never adds to the set itself; a new wrapper gets
        /// there only through the assignment of its parent.
        /// </summary>
        private void LoadOutput_route_movement_based_vehicle_mcs() {
            if ((this.Entity != null)) {
                // Contains on a List is a linear scan, so the cost grows with the number of
                // wrapped children times the number of entity children.
                List<AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc> currentEntities = this._Output_route_movement_based_vehicle_mcs.Select(o => o.Entity).ToList();
                {
                    // ToList copies the filtered children before the loop. Parent assignments that
                    // change the entity's child collection therefore cannot disturb the
                    // enumeration.
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc e in this.Entity.Output_route_movement_based_vehicle_mcs
                                .Where(e => !currentEntities.Contains(e))
                                .ToList()) {
                        Output_route_movement_based_vehicle_mc o = new Output_route_movement_based_vehicle_mc(e);
                        o.Output_route_movement_based_vehicle = this;
                    }
                }
            }
        }

        /// <summary>
        /// Only sets the child's parent reference; whether the child lands in this set depends on
        /// that assignment, as in the load.
        /// </summary>
        public void AddOutput_route_movement_based_vehicle_mc(Output_route_movement_based_vehicle_mc obj) {
            obj.Output_route_movement_based_vehicle = this;
        }
        
        /// <summary>
        /// A null argument yields a new blank row, so Entity is non-null after any constructor.
        /// </summary>
        private void Initialize(entity entity = null) {
            this.Entity = entity ?? new entity();
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context) {
            this.Initialize();
        }
    }
}
