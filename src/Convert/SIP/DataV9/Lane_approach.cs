/*
 * Wraps a ProjectDB lane approach entity so its columns can be bound, tracked and serialized.
 * Every scalar property reads and writes straight through to the wrapped entity, and raises
 * PropertyChanging before and PropertyChanged after the write, but only when the value actually
 * differs. The Lane setter keeps two graphs in step: the wrapper graph (_Lane and the parent's
 * wrapper set) and the entity graph (Entity.Lane and the parent entity's collection). The child
 * sets are filled lazily from the entity's children on first access, and each new child wrapper is
 * attached through its own Lane_approach setter. Every accessor dereferences Entity, so the
 * constructors and OnDeserializing all run Initialize first. The read-only properties near the end
 * classify the approach from its movements and its lane's type.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.ComponentModel;
    
    
    /// <summary>
    /// IsReference makes the data contract serializer keep object identity, so a wrapper reached
    /// through both Lane and a parent's collection is written once and then referenced, which lets
    /// this cyclic parent/child graph serialize.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Lane_approach : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// A single instance, built once by the static constructor, is reused for every changing
        /// notification, so a PropertyChanging handler cannot tell from it which property is about
        /// to change; only PropertyChanged carries the name.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Lane_approach _Entity;
        
        [field: System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private event System.ComponentModel.PropertyChangingEventHandler _PropertyChanging;
        
        [field: System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private event System.ComponentModel.PropertyChangedEventHandler _PropertyChanged;
        
        /// <summary>
        /// Wrapper-level parent, held apart from Entity.Lane; only the Lane setter keeps the two
        /// consistent, so assigning either one elsewhere can leave them pointing at different
        /// lanes.
        /// </summary>
        private Lane _Lane;
        
        /// <summary>
        /// Null means not loaded yet, which differs from an empty set; the Lane_approach_mcs getter
        /// uses the null to decide when to load from the entity.
        /// </summary>
        private System.Collections.Generic.HashSet<Lane_approach_mc> _Lane_approach_mcs;
        
        private System.Collections.Generic.HashSet<Lane_approach_movement> _Lane_approach_movements;
        
        /// <summary>
        /// Starts with a fresh, empty entity, so the property accessors can be used at once without
        /// a NullReferenceException.
        /// </summary>
        public Lane_approach() {
            this.Initialize();
        }
        
        /// <summary>
        /// Wraps an existing entity; passing null is allowed, because Initialize then falls back to
        /// a new entity.
        /// </summary>
        public Lane_approach(AlroVex.SI.Entities.ProjectDB.Lane_approach entity) {
            this.Initialize(entity);
        }
        
        /// <summary>
        /// Internal, so only this assembly can swap the backing entity. The setter raises no
        /// notifications and does not reset the cached child sets, so sets already loaded keep
        /// wrappers of the old entity's children.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Lane_approach Entity {
            get {
                return this._Entity;
            }
            set {
                this._Entity = value;
            }
        }
        
        /// <summary>
        /// Subscribing and unsubscribing combine delegates under a lock on this instance, so two
        /// threads adding handlers at once do not overwrite each other's combined delegate.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
            add {
                lock(this) {
                    this._PropertyChanging += value;
                }
            }
            remove {
                lock(this) {
                    this._PropertyChanging -= value;
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                lock(this) {
                    this._PropertyChanged += value;
                }
            }
            remove {
                lock(this) {
                    this._PropertyChanged -= value;
                }
            }
        }
        
        /// <summary>
        /// Does nothing when there are no subscribers; otherwise it passes the shared empty-named
        /// arguments.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this._PropertyChanging != null)) {
                this._PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Allocates new arguments on each call so that every handler receives the exact property
        /// name given.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this._PropertyChanged != null)) {
                this._PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Marks the identity column. Like every scalar property below, the setter compares first
        /// and does nothing on an equal value. For example, setting 5 over 5 raises no events,
        /// while setting 7 over 5 raises Changing while the entity still holds 5, writes 7, then
        /// raises Changed with the name.
        /// </summary>
        [Key()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Lane_approach_id {
            get {
                return this.Entity.Lane_approach_id;
            }
            set {
                if ((this.Entity.Lane_approach_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Lane_approach_id = value;
                    this.SendPropertyChanged("Lane_approach_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Lane_id {
            get {
                return this.Entity.Lane_id;
            }
            set {
                if ((this.Entity.Lane_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Lane_id = value;
                    this.SendPropertyChanged("Lane_id");
                }
            }
        }
        
        /// <summary>
        /// Stored as a plain int with no range check; any value is written through unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Slip_control_type {
            get {
                return this.Entity.Slip_control_type;
            }
            set {
                if ((this.Entity.Slip_control_type != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Slip_control_type = value;
                    this.SendPropertyChanged("Slip_control_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Basic_saturation_flow {
            get {
                return this.Entity.Basic_saturation_flow;
            }
            set {
                if ((this.Entity.Basic_saturation_flow != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Basic_saturation_flow = value;
                    this.SendPropertyChanged("Basic_saturation_flow");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Utilisation_user {
            get {
                return this.Entity.Utilisation_user;
            }
            set {
                if ((this.Entity.Utilisation_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Utilisation_user = value;
                    this.SendPropertyChanged("Utilisation_user");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Utilisation {
            get {
                return this.Entity.Utilisation;
            }
            set {
                if ((this.Entity.Utilisation != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Utilisation = value;
                    this.SendPropertyChanged("Utilisation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Saturation_speed_user {
            get {
                return this.Entity.Saturation_speed_user;
            }
            set {
                if ((this.Entity.Saturation_speed_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Saturation_speed_user = value;
                    this.SendPropertyChanged("Saturation_speed_user");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Saturation_speed {
            get {
                return this.Entity.Saturation_speed;
            }
            set {
                if ((this.Entity.Saturation_speed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Saturation_speed = value;
                    this.SendPropertyChanged("Saturation_speed");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Capacity_adjustment {
            get {
                return this.Entity.Capacity_adjustment;
            }
            set {
                if ((this.Entity.Capacity_adjustment != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_adjustment = value;
                    this.SendPropertyChanged("Capacity_adjustment");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_capacity_adj_for_network {
            get {
                return this.Entity.Is_capacity_adj_for_network;
            }
            set {
                if ((this.Entity.Is_capacity_adj_for_network != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_capacity_adj_for_network = value;
                    this.SendPropertyChanged("Is_capacity_adj_for_network");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Initial_demand_flow_rate_user {
            get {
                return this.Entity.Initial_demand_flow_rate_user;
            }
            set {
                if ((this.Entity.Initial_demand_flow_rate_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Initial_demand_flow_rate_user = value;
                    this.SendPropertyChanged("Initial_demand_flow_rate_user");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Initial_demand_flow_rate {
            get {
                return this.Entity.Initial_demand_flow_rate;
            }
            set {
                if ((this.Entity.Initial_demand_flow_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Initial_demand_flow_rate = value;
                    this.SendPropertyChanged("Initial_demand_flow_rate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Arrival_flow_rate_user {
            get {
                return this.Entity.Arrival_flow_rate_user;
            }
            set {
                if ((this.Entity.Arrival_flow_rate_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Arrival_flow_rate_user = value;
                    this.SendPropertyChanged("Arrival_flow_rate_user");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Arrival_flow_rate {
            get {
                return this.Entity.Arrival_flow_rate;
            }
            set {
                if ((this.Entity.Arrival_flow_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Arrival_flow_rate = value;
                    this.SendPropertyChanged("Arrival_flow_rate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Saturation_flow_rate_user {
            get {
                return this.Entity.Saturation_flow_rate_user;
            }
            set {
                if ((this.Entity.Saturation_flow_rate_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Saturation_flow_rate_user = value;
                    this.SendPropertyChanged("Saturation_flow_rate_user");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Saturation_flow_rate {
            get {
                return this.Entity.Saturation_flow_rate;
            }
            set {
                if ((this.Entity.Saturation_flow_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Saturation_flow_rate = value;
                    this.SendPropertyChanged("Saturation_flow_rate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Initial_demand_vol_user {
            get {
                return this.Entity.Initial_demand_vol_user;
            }
            set {
                if ((this.Entity.Initial_demand_vol_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Initial_demand_vol_user = value;
                    this.SendPropertyChanged("Initial_demand_vol_user");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Initial_demand_vol {
            get {
                return this.Entity.Initial_demand_vol;
            }
            set {
                if ((this.Entity.Initial_demand_vol != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Initial_demand_vol = value;
                    this.SendPropertyChanged("Initial_demand_vol");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Has_bike_box {
            get {
                return this.Entity.Has_bike_box;
            }
            set {
                if ((this.Entity.Has_bike_box != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Has_bike_box = value;
                    this.SendPropertyChanged("Has_bike_box");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Bike_box_length {
            get {
                return this.Entity.Bike_box_length;
            }
            set {
                if ((this.Entity.Bike_box_length != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Bike_box_length = value;
                    this.SendPropertyChanged("Bike_box_length");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Satn_flow_factor_gp1 {
            get {
                return this.Entity.Satn_flow_factor_gp1;
            }
            set {
                if ((this.Entity.Satn_flow_factor_gp1 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Satn_flow_factor_gp1 = value;
                    this.SendPropertyChanged("Satn_flow_factor_gp1");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Satn_flow_factor_gp2 {
            get {
                return this.Entity.Satn_flow_factor_gp2;
            }
            set {
                if ((this.Entity.Satn_flow_factor_gp2 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Satn_flow_factor_gp2 = value;
                    this.SendPropertyChanged("Satn_flow_factor_gp2");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_dominant_lane {
            get {
                return this.Entity.Is_dominant_lane;
            }
            set {
                if ((this.Entity.Is_dominant_lane != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_dominant_lane = value;
                    this.SendPropertyChanged("Is_dominant_lane");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_sliplane_included_in_entry_lane_count {
            get {
                return this.Entity.Is_sliplane_included_in_entry_lane_count;
            }
            set {
                if ((this.Entity.Is_sliplane_included_in_entry_lane_count != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_sliplane_included_in_entry_lane_count = value;
                    this.SendPropertyChanged("Is_sliplane_included_in_entry_lane_count");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Buses_stopping_user {
            get {
                return this.Entity.Buses_stopping_user;
            }
            set {
                if ((this.Entity.Buses_stopping_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Buses_stopping_user = value;
                    this.SendPropertyChanged("Buses_stopping_user");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Buses_stopping {
            get {
                return this.Entity.Buses_stopping;
            }
            set {
                if ((this.Entity.Buses_stopping != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Buses_stopping = value;
                    this.SendPropertyChanged("Buses_stopping");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Parking_manoeuvres_user {
            get {
                return this.Entity.Parking_manoeuvres_user;
            }
            set {
                if ((this.Entity.Parking_manoeuvres_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Parking_manoeuvres_user = value;
                    this.SendPropertyChanged("Parking_manoeuvres_user");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Parking_manoeuvres {
            get {
                return this.Entity.Parking_manoeuvres;
            }
            set {
                if ((this.Entity.Parking_manoeuvres != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Parking_manoeuvres = value;
                    this.SendPropertyChanged("Parking_manoeuvres");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_sliplane_excluded_from_signal_analysis {
            get {
                return this.Entity.Is_sliplane_excluded_from_signal_analysis;
            }
            set {
                if ((this.Entity.Is_sliplane_excluded_from_signal_analysis != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_sliplane_excluded_from_signal_analysis = value;
                    this.SendPropertyChanged("Is_sliplane_excluded_from_signal_analysis");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Shortlane_green_constraint {
            get {
                return this.Entity.Shortlane_green_constraint;
            }
            set {
                if ((this.Entity.Shortlane_green_constraint != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Shortlane_green_constraint = value;
                    this.SendPropertyChanged("Shortlane_green_constraint");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Slip_min_departure_per_cycle {
            get {
                return this.Entity.Slip_min_departure_per_cycle;
            }
            set {
                if ((this.Entity.Slip_min_departure_per_cycle != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Slip_min_departure_per_cycle = value;
                    this.SendPropertyChanged("Slip_min_departure_per_cycle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Departure_headway_awsc {
            get {
                return this.Entity.Departure_headway_awsc;
            }
            set {
                if ((this.Entity.Departure_headway_awsc != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Departure_headway_awsc = value;
                    this.SendPropertyChanged("Departure_headway_awsc");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_satn_flow_estimation_applied {
            get {
                return this.Entity.Is_satn_flow_estimation_applied;
            }
            set {
                if ((this.Entity.Is_satn_flow_estimation_applied != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_satn_flow_estimation_applied = value;
                    this.SendPropertyChanged("Is_satn_flow_estimation_applied");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Shortlane_capacity_option {
            get {
                return this.Entity.Shortlane_capacity_option;
            }
            set {
                if ((this.Entity.Shortlane_capacity_option != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Shortlane_capacity_option = value;
                    this.SendPropertyChanged("Shortlane_capacity_option");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Shortlane_capacity_factor {
            get {
                return this.Entity.Shortlane_capacity_factor;
            }
            set {
                if ((this.Entity.Shortlane_capacity_factor != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Shortlane_capacity_factor = value;
                    this.SendPropertyChanged("Shortlane_capacity_factor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Delay_model_param_user {
            get {
                return this.Entity.Delay_model_param_user;
            }
            set {
                if ((this.Entity.Delay_model_param_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_model_param_user = value;
                    this.SendPropertyChanged("Delay_model_param_user");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Delay_model_param {
            get {
                return this.Entity.Delay_model_param;
            }
            set {
                if ((this.Entity.Delay_model_param != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_model_param = value;
                    this.SendPropertyChanged("Delay_model_param");
                }
            }
        }
        
        /// <summary>
        /// Reassigns the parent lane while keeping the wrapper and entity graphs in step. Setting
        /// the same wrapper again does nothing. Changing is raised before any detaching, and
        /// Changed only after the new links exist. Setting null only detaches, and leaves
        /// Entity.Lane null.
        /// </summary>
        public Lane Lane {
            get {
                return this._Lane;
            }
            set {
                if ((this._Lane != value)) {
                    this.SendPropertyChanging();
                    Lane previousValue = this._Lane;
                    // The old links are cleared on both sides: first the entity link and the old
                    // parent entity's collection, then the wrapper link and the old parent
                    // wrapper's set.
                    if ((previousValue != null)) {
                        this.Entity.Lane = null;
                        previousValue.Entity.Lane_approaches.Remove(this.Entity);
                        // _Lane is cleared before the wrapper-side removal, so that during that
                        // removal this object no longer reports the old parent.
                        this._Lane = null;
                        previousValue.Lane_approaches.Remove(this);
                    }
                    this._Lane = value;
                    if ((value != null)) {
                        // Any other wrapper over the same entity is removed first, so the parent's
                        // set holds one wrapper per entity. For example, if wrapper A over entity
                        // E is already in the set and wrapper B over E is assigned, A is dropped
                        // and B added, and the count stays at 1.
                        value.Lane_approaches.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_approaches.Add(this);
                        // Skipped when the entity is already linked, for instance for a wrapper
                        // built over a loaded entity whose Lane is already value.Entity, which
                        // avoids a second Add to the parent entity's collection.
                        if ((this.Entity.Lane != value.Entity)) {
                            this.Entity.Lane = value.Entity;
                            value.Entity.Lane_approaches.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Lane");
                }
            }
        }
        
        /// <summary>
        /// Loads lazily. The field is assigned before the load, so any access to this property
        /// during that load returns the same set and does not start another load.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.HashSet<Lane_approach_mc> Lane_approach_mcs {
            get {
                if ((this._Lane_approach_mcs == null)) {
                    this._Lane_approach_mcs = new System.Collections.Generic.HashSet<Lane_approach_mc>();
                    this.LoadLane_approach_mcs();
                }
                return this._Lane_approach_mcs;
            }
        }
        
        /// <summary>
        /// Only entities with no wrapper yet get one, which is why the snapshot of already wrapped
        /// entities is taken first. Wrappers are not added here; the child's Lane_approach
        /// assignment attaches each one. The filtered query is materialized with ToList before the
        /// loop, so changes to the entity collection during the assignments cannot break the
        /// enumeration. When Entity is null, the set stays empty.
        /// </summary>
        private void LoadLane_approach_mcs() {
            if ((this.Entity != null)) {
                System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Lane_approach_mc> currentEntities = this._Lane_approach_mcs.Select(o => o.Entity).ToList();
                foreach (var entity in this.Entity.Lane_approach_mcs.Where(e => !currentEntities.Contains(e)).ToList()) {
                    var wrapper = new Lane_approach_mc(entity);
                    wrapper.Lane_approach = this;
                }
            }
        }
        
        /// <summary>
        /// Attaches through the child's own setter instead of inserting into the set directly, so
        /// the wrapper and entity links are made by one code path.
        /// </summary>
        public void AddLane_approach_mc(Lane_approach_mc obj) {
            obj.Lane_approach = this;
        }
        
        /// <summary>
        /// Works the same way as Lane_approach_mcs: the set is created first, then filled once from
        /// the entity's movements.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Collections.Generic.HashSet<Lane_approach_movement> Lane_approach_movements {
            get {
                if ((this._Lane_approach_movements == null)) {
                    this._Lane_approach_movements = new System.Collections.Generic.HashSet<Lane_approach_movement>();
                    this.LoadLane_approach_movements();
                }
                return this._Lane_approach_movements;
            }
        }
        
        /// <summary>
        /// Mirrors LoadLane_approach_mcs: it skips movements that are already wrapped, materializes
        /// the list before looping, and attaches each new wrapper by setting its Lane_approach.
        /// </summary>
        private void LoadLane_approach_movements() {
            if ((this.Entity != null)) {
                System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Lane_approach_movement> currentEntities = this._Lane_approach_movements.Select(o => o.Entity).ToList();
                foreach (var entity in this.Entity.Lane_approach_movements.Where(e => !currentEntities.Contains(e)).ToList()) {
                    var wrapper = new Lane_approach_movement(entity);
                    wrapper.Lane_approach = this;
                }
            }
        }
        
        /// <summary>
        /// Uses the child's setter, so the wrapper set and the entity collection are both updated
        /// there.
        /// </summary>
        public void AddLane_approach_movement(Lane_approach_movement obj) {
            obj.Lane_approach = this;
        }
        
        /// <summary>
        /// Given null, it creates a new entity, so after this call Entity is never null.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Lane_approach entity = null) {
            this.Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Lane_approach());
        }
        
        /// <summary>
        /// The data contract serializer creates the object without running a constructor, so Entity
        /// would be null and the first member setter would throw. This runs before any member is
        /// set, and gives those values a fresh entity to write into.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializingAttribute()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) {
            this.Initialize(null);
        }
        
        /// <summary>
        /// Counts the movements that are possible and also have HasMovMC; more than one means
        /// shared. For example, with three movements where one is impossible and two qualify, the
        /// count is 2 and the result is true; if only one qualifies, it is false. Reading this
        /// triggers the lazy movement load.
        /// </summary>
        public bool IsShared {
            get {
                return (this.Lane_approach_movements.Count(
                            delegate(Lane_approach_movement m) {
                                if ((m.IsPossible == false)) {
                                    return false;
                                }
                                return m.HasMovMC;
                            }) > 1);
            }
        }
        
        /// <summary>
        /// Lane types 2 and 3 give true and every other value gives false. Lane must be set,
        /// because a null Lane makes this throw a NullReferenceException.
        /// </summary>
        public bool IsSlipLane {
            get {
                return (this.Lane.Type switch {
                            2 => true,
                            3 => true,
                            _ => false,
                        });
            }
        }
        
        /// <summary>
        /// The &amp;&amp; stops early, so IsShared, and with it the movement load, is evaluated
        /// only for slip lanes.
        /// </summary>
        public bool IsExclusiveSlipLane {
            get {
                return (this.IsSlipLane 
                            && (this.IsShared == false));
            }
        }
        
        /// <summary>
        /// A deferred query that runs again on each enumeration, so it reflects the set as it is at
        /// that moment. OrderBy is stable, so movements with equal sort keys keep the set's
        /// enumeration order, which a HashSet does not define.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Lane_approach_movement> SortedPossibleLaneApproachMovements {
            get {
                return this.Lane_approach_movements.OrderBy((mov) => mov.LocalDestinationForSorting).Where((mov) => mov.IsPossible);
            }
        }
        
        /// <summary>
        /// ToList snapshots the possible movements when this is read. Sorting again by the same key
        /// keeps that order, since OrderBy is stable, and the HasMovMC filter leaves exactly the
        /// movements that IsShared counts, in destination order.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Lane_approach_movement> SortedPossibleLaneApproachMovements_AllMC {
            get {
                return this.SortedPossibleLaneApproachMovements.ToList().OrderBy((mov) => mov.LocalDestinationForSorting).Where((mov) => mov.HasMovMC);
            }
        }
        
        /// <summary>
        /// Runs once, before the first instance or static use, so the shared changing arguments
        /// exist before any setter can raise an event.
        /// </summary>
        static Lane_approach() {
            emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
        }
    }
}
