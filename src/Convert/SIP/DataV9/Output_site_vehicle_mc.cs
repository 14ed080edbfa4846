/*
 * Wraps one Entities.ProjectDB.Output_site_vehicle_mc record in a serializable object that raises
 * PropertyChanging and PropertyChanged. Every data property reads from and writes straight to the
 * wrapped entity, so the wrapper keeps no copy of the values. A setter writes and notifies only
 * when the new value differs from the one the entity holds. The one navigation property,
 * Output_site_vehicle, keeps two links in step: the entity's parent reference and collection on
 * one side, and the parent wrapper's collection on the other. Both constructors and the
 * deserialization callback go through Initialize, so an entity exists before any property is
 * touched.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using AlroVex.SI.Entities.ProjectDB;
using System.Data.Common;
using System;
namespace AlroVex.SI.Convert.SIP.DataV9 {
    
    /// <summary>
    /// IsReference=true makes the data contract serializer write each instance once and refer to
    /// repeats by id. A graph where several objects point at the same wrapper keeps that sharing,
    /// and cycles are written without endless recursion.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Output_site_vehicle_mc : INotifyPropertyChanging, INotifyPropertyChanged {
        /// <summary>
        /// One args object with an empty property name is shared by every instance and every
        /// property. PropertyChanging handlers therefore get no hint of which property is about to
        /// change; only PropertyChanged carries the name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// The wrapped record and the only store for all DataMember values; replacing it through
        /// Entity swaps every property value at once without raising any event.
        /// DebuggerBrowsable(Never) hides it from debugger variable windows, so inspect the values
        /// through the public properties.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Entities.ProjectDB.Output_site_vehicle_mc _entity;
        /// <summary>
        /// Holds the combined PropertyChanging subscriber list. It is only replaced whole by the
        /// compare-and-swap loops in the event accessors, never edited in place.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Parent wrapper on the wrapper side of the link. It has no DataMember, so serialization
        /// neither writes nor restores it. Initialize does not derive it from the entity's own
        /// parent, so it stays null until the Output_site_vehicle setter runs.
        /// </summary>
        private Output_site_vehicle _Output_site_vehicle;
        /// <summary>
        /// Initializes a new instance of the <see cref="Output_site_vehicle_mc"/> class.
        /// </summary>
        public Output_site_vehicle_mc() {
            // No entity is given, so Initialize creates a fresh empty one that starts out
            // reachable only through this wrapper's Entity property.
            this.Initialize(null);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Output_site_vehicle_mc"/> class.
        /// </summary>
        public Output_site_vehicle_mc(Entities.ProjectDB.Output_site_vehicle_mc entity) {
            // The passed entity is kept by reference, not copied, so later property sets through
            // this wrapper change that same entity object. Passing null falls back to a new entity
            // through Initialize.
            this.Initialize(entity);
        }
        /// <summary>
        /// Internal handle on the wrapped record. Every property dereferences it, so the setter
        /// must not be given null. Assigning it raises no change events, even though every property
        /// value changes with it.
        /// </summary>
        internal Entities.ProjectDB.Output_site_vehicle_mc Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        /// <summary>
        /// Subscriptions are added and removed without a lock. Each accessor reads the current
        /// delegate, builds a new one, and installs it only if no other thread replaced the field
        /// in between. Otherwise it retries with the newer delegate, so concurrent subscriptions
        /// are not lost.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler expected;
				// The snapshot is taken once, outside the loop. After a failed swap, the value
				// returned by CompareExchange becomes the next snapshot without a second read of
				// the field.
				PropertyChangingEventHandler current = this._propertyChanging;
				do {
					expected = current;
					// When expected is null, Delegate.Combine simply returns value, which covers
					// the first subscriber. The cast is needed because Combine is typed as
					// Delegate.
					PropertyChangingEventHandler combined = ((PropertyChangingEventHandler)(Delegate.Combine(expected, value)));
					// Writes combined only if the field still equals expected, and returns what
					// the field held. For example, thread A reads D1 and thread B installs D2
					// first. A's exchange then returns D2, which differs from D1, so A loops and
					// combines onto D2.
					current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, expected);
				} while ((current != expected));
            }
            remove {
                PropertyChangingEventHandler expected;
				PropertyChangingEventHandler current = this._propertyChanging;
				do {
					expected = current;
					// Delegate.Remove drops the last matching occurrence of value, and removing
					// the sole handler yields null. If value was never subscribed, expected comes
					// back unchanged; the exchange then succeeds with the same delegate and the
					// loop ends after one pass.
					PropertyChangingEventHandler remaining = ((PropertyChangingEventHandler)(Delegate.Remove(expected, value)));
					current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, remaining, expected);
				} while ((current != expected));
            }
        }
        /// <summary>
        /// Uses the same lock-free add and remove pattern as PropertyChanging, applied to the field
        /// that SendPropertyChanged invokes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler expected;
				PropertyChangedEventHandler current = this._propertyChanged;
				do {
					expected = current;
					PropertyChangedEventHandler combined = ((PropertyChangedEventHandler)(Delegate.Combine(expected, value)));
					current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, expected);
				} while ((current != expected));
            }
            remove {
                PropertyChangedEventHandler expected;
				PropertyChangedEventHandler current = this._propertyChanged;
				do {
					expected = current;
					PropertyChangedEventHandler remaining = ((PropertyChangedEventHandler)(Delegate.Remove(expected, value)));
					// If another thread adds a handler during this removal, the exchange fails.
					// The loop then removes value from the newer list, so neither change is lost.
					current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, remaining, expected);
				} while ((current != expected));
            }
        }
        /// <summary>
        /// Every setter raises this before it writes, so handlers still read the old value from the
        /// property. The method is virtual, so a subclass can change or suppress the notification.
        /// With no subscribers, nothing is raised.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this._propertyChanging != null)) {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        /// <summary>
        /// Builds a new args object on each call, carrying the given name. The setters pass literal
        /// strings, so a renamed property needs its string changed too, or name-based listeners
        /// stop matching.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Key marks this as the identifying member for DataAnnotations consumers. The setter still
        /// accepts any new value and writes it straight into the entity with the usual
        /// notifications.
        /// </summary>
        [Key()]
        [DataMember()]
        public int Output_site_vehicle_mc_id {
            // Getters read the entity live, with no cache. A change made directly on the entity by
            // other code shows up here at the next read but raises no event.
            get {
                return this.Entity.Output_site_vehicle_mc_id;
            }
            set {
                // Equal values return without any event, so repeating an assignment is silent. For
                // ints the comparison is exact: if 7 is held, setting 7 does nothing and setting 8
                // raises both events.
                if ((this.Entity.Output_site_vehicle_mc_id != value)) {
                    // If a PropertyChanging handler throws, the exception leaves the setter before
                    // the write, so the entity keeps its old value.
                    this.SendPropertyChanging();
                    this.Entity.Output_site_vehicle_mc_id = value;
                    // By the time PropertyChanged fires, the entity already holds the new value.
                    // If a handler throws here, that value stays written.
                    this.SendPropertyChanged("Output_site_vehicle_mc_id");
                }
            }
        }
        /// <summary>
        /// This id and the Output_site_vehicle navigation property are set separately in this
        /// class. Setting the id does not relink the parent wrapper, and the navigation setter
        /// never assigns this property.
        /// </summary>
        [DataMember()]
        public int Output_site_vehicle_id {
            get {
                return this.Entity.Output_site_vehicle_id;
            }
            set {
                if ((this.Entity.Output_site_vehicle_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Output_site_vehicle_id = value;
                    this.SendPropertyChanged("Output_site_vehicle_id");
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
        public float Flow_total {
            get {
                return this.Entity.Flow_total;
            }
            set {
                // For example, suppose the entity holds 120f. Assigning 120f returns silently.
                // Assigning 120.5f raises PropertyChanging with the empty name, stores 120.5f, and
                // then raises PropertyChanged with "Flow_total".
                if ((this.Entity.Flow_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_total = value;
                    this.SendPropertyChanged("Flow_total");
                }
            }
        }
        [DataMember()]
        public float Flow_total_capconstr {
            get {
                return this.Entity.Flow_total_capconstr;
            }
            set {
                if ((this.Entity.Flow_total_capconstr != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_total_capconstr = value;
                    this.SendPropertyChanged("Flow_total_capconstr");
                }
            }
        }
        [DataMember()]
        public float Capacity_effective {
            get {
                return this.Entity.Capacity_effective;
            }
            set {
                if ((this.Entity.Capacity_effective != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_effective = value;
                    this.SendPropertyChanged("Capacity_effective");
                }
            }
        }
        [DataMember()]
        public float Capacity_lane_total {
            get {
                return this.Entity.Capacity_lane_total;
            }
            set {
                if ((this.Entity.Capacity_lane_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_lane_total = value;
                    this.SendPropertyChanged("Capacity_lane_total");
                }
            }
        }
        [DataMember()]
        public float Capacity_mov_total {
            get {
                return this.Entity.Capacity_mov_total;
            }
            set {
                if ((this.Entity.Capacity_mov_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_mov_total = value;
                    this.SendPropertyChanged("Capacity_mov_total");
                }
            }
        }
        [DataMember()]
        public float Capacity_adj_worstlane {
            get {
                return this.Entity.Capacity_adj_worstlane;
            }
            set {
                if ((this.Entity.Capacity_adj_worstlane != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_adj_worstlane = value;
                    this.SendPropertyChanged("Capacity_adj_worstlane");
                }
            }
        }
        /// <summary>
        /// This is an int, unlike the float capacity values beside it. The setter stores whatever
        /// number it is given, with no check on which values are allowed.
        /// </summary>
        [DataMember()]
        public int Capacity_adj_flag_worstlane {
            get {
                return this.Entity.Capacity_adj_flag_worstlane;
            }
            set {
                if ((this.Entity.Capacity_adj_flag_worstlane != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_adj_flag_worstlane = value;
                    this.SendPropertyChanged("Capacity_adj_flag_worstlane");
                }
            }
        }
        [DataMember()]
        public float Deg_satn {
            get {
                return this.Entity.Deg_satn;
            }
            set {
                // Float comparison follows IEEE rules, and NaN never equals itself. Assigning NaN
                // while NaN is stored therefore still passes this test and raises both events on
                // every assignment.
                if ((this.Entity.Deg_satn != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Deg_satn = value;
                    this.SendPropertyChanged("Deg_satn");
                }
            }
        }
        [DataMember()]
        public float Practical_spare_capacity {
            get {
                return this.Entity.Practical_spare_capacity;
            }
            set {
                // Also by IEEE rules, 0f and -0f compare equal. Changing a stored 0f to -0f is
                // skipped, and the entity keeps 0f.
                if ((this.Entity.Practical_spare_capacity != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Practical_spare_capacity = value;
                    this.SendPropertyChanged("Practical_spare_capacity");
                }
            }
        }
        [DataMember()]
        public float Delay_control_average {
            get {
                return this.Entity.Delay_control_average;
            }
            set {
                if ((this.Entity.Delay_control_average != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_average = value;
                    this.SendPropertyChanged("Delay_control_average");
                }
            }
        }
        [DataMember()]
        public float Delay_control_average_worstmov {
            get {
                return this.Entity.Delay_control_average_worstmov;
            }
            set {
                if ((this.Entity.Delay_control_average_worstmov != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_average_worstmov = value;
                    this.SendPropertyChanged("Delay_control_average_worstmov");
                }
            }
        }
        [DataMember()]
        public float Delay_control_average_worstlane {
            get {
                return this.Entity.Delay_control_average_worstlane;
            }
            set {
                if ((this.Entity.Delay_control_average_worstlane != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_average_worstlane = value;
                    this.SendPropertyChanged("Delay_control_average_worstlane");
                }
            }
        }
        [DataMember()]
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
        [DataMember()]
        public float Delay_stopline_average {
            get {
                return this.Entity.Delay_stopline_average;
            }
            set {
                if ((this.Entity.Delay_stopline_average != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_stopline_average = value;
                    this.SendPropertyChanged("Delay_stopline_average");
                }
            }
        }
        [DataMember()]
        public float Delay_geometric_average {
            get {
                return this.Entity.Delay_geometric_average;
            }
            set {
                if ((this.Entity.Delay_geometric_average != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_geometric_average = value;
                    this.SendPropertyChanged("Delay_geometric_average");
                }
            }
        }
        /// <summary>
        /// Several Level_of_service properties follow. Each setter writes only its own entity
        /// field, so changing one never updates or notifies the others.
        /// </summary>
        [DataMember()]
        public int Level_of_service {
            get {
                return this.Entity.Level_of_service;
            }
            set {
                if ((this.Entity.Level_of_service != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service = value;
                    this.SendPropertyChanged("Level_of_service");
                }
            }
        }
        [DataMember()]
        public int Level_of_service_av_int_delay {
            get {
                return this.Entity.Level_of_service_av_int_delay;
            }
            set {
                if ((this.Entity.Level_of_service_av_int_delay != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service_av_int_delay = value;
                    this.SendPropertyChanged("Level_of_service_av_int_delay");
                }
            }
        }
        [DataMember()]
        public int Level_of_service_worstmov {
            get {
                return this.Entity.Level_of_service_worstmov;
            }
            set {
                if ((this.Entity.Level_of_service_worstmov != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service_worstmov = value;
                    this.SendPropertyChanged("Level_of_service_worstmov");
                }
            }
        }
        [DataMember()]
        public int Level_of_service_worstlane {
            get {
                return this.Entity.Level_of_service_worstlane;
            }
            set {
                if ((this.Entity.Level_of_service_worstlane != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service_worstlane = value;
                    this.SendPropertyChanged("Level_of_service_worstlane");
                }
            }
        }
        [DataMember()]
        public float Queue_cycav_mean {
            get {
                return this.Entity.Queue_cycav_mean;
            }
            set {
                if ((this.Entity.Queue_cycav_mean != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_cycav_mean = value;
                    this.SendPropertyChanged("Queue_cycav_mean");
                }
            }
        }
        [DataMember()]
        public float Queue_cycav_percentile {
            get {
                return this.Entity.Queue_cycav_percentile;
            }
            set {
                if ((this.Entity.Queue_cycav_percentile != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_cycav_percentile = value;
                    this.SendPropertyChanged("Queue_cycav_percentile");
                }
            }
        }
        [DataMember()]
        public float Queue_greenstart_mean {
            get {
                return this.Entity.Queue_greenstart_mean;
            }
            set {
                if ((this.Entity.Queue_greenstart_mean != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_greenstart_mean = value;
                    this.SendPropertyChanged("Queue_greenstart_mean");
                }
            }
        }
        [DataMember()]
        public float Queue_greenstart_percentile {
            get {
                return this.Entity.Queue_greenstart_percentile;
            }
            set {
                if ((this.Entity.Queue_greenstart_percentile != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_greenstart_percentile = value;
                    this.SendPropertyChanged("Queue_greenstart_percentile");
                }
            }
        }
        [DataMember()]
        public float Queue_maxback_mean {
            get {
                return this.Entity.Queue_maxback_mean;
            }
            set {
                if ((this.Entity.Queue_maxback_mean != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_maxback_mean = value;
                    this.SendPropertyChanged("Queue_maxback_mean");
                }
            }
        }
        [DataMember()]
        public float Queue_maxback_percentile {
            get {
                return this.Entity.Queue_maxback_percentile;
            }
            set {
                if ((this.Entity.Queue_maxback_percentile != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_maxback_percentile = value;
                    this.SendPropertyChanged("Queue_maxback_percentile");
                }
            }
        }
        [DataMember()]
        public float Queue_dist_cycav_mean {
            get {
                return this.Entity.Queue_dist_cycav_mean;
            }
            set {
                if ((this.Entity.Queue_dist_cycav_mean != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_cycav_mean = value;
                    this.SendPropertyChanged("Queue_dist_cycav_mean");
                }
            }
        }
        [DataMember()]
        public float Queue_dist_cycav_percentile {
            get {
                return this.Entity.Queue_dist_cycav_percentile;
            }
            set {
                if ((this.Entity.Queue_dist_cycav_percentile != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_cycav_percentile = value;
                    this.SendPropertyChanged("Queue_dist_cycav_percentile");
                }
            }
        }
        [DataMember()]
        public float Queue_dist_greenstart_mean {
            get {
                return this.Entity.Queue_dist_greenstart_mean;
            }
            set {
                if ((this.Entity.Queue_dist_greenstart_mean != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_greenstart_mean = value;
                    this.SendPropertyChanged("Queue_dist_greenstart_mean");
                }
            }
        }
        [DataMember()]
        public float Queue_dist_greenstart_percentile {
            get {
                return this.Entity.Queue_dist_greenstart_percentile;
            }
            set {
                if ((this.Entity.Queue_dist_greenstart_percentile != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_greenstart_percentile = value;
                    this.SendPropertyChanged("Queue_dist_greenstart_percentile");
                }
            }
        }
        [DataMember()]
        public float Queue_dist_maxback_mean {
            get {
                return this.Entity.Queue_dist_maxback_mean;
            }
            set {
                if ((this.Entity.Queue_dist_maxback_mean != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_maxback_mean = value;
                    this.SendPropertyChanged("Queue_dist_maxback_mean");
                }
            }
        }
        [DataMember()]
        public float Queue_dist_maxback_percentile {
            get {
                return this.Entity.Queue_dist_maxback_percentile;
            }
            set {
                if ((this.Entity.Queue_dist_maxback_percentile != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_maxback_percentile = value;
                    this.SendPropertyChanged("Queue_dist_maxback_percentile");
                }
            }
        }
        [DataMember()]
        public float Queue_storage_ratio_avg {
            get {
                return this.Entity.Queue_storage_ratio_avg;
            }
            set {
                // As with every float here, values are compared exactly. A result that differs
                // from the stored one only in its last bit still counts as a change and is
                // announced.
                if ((this.Entity.Queue_storage_ratio_avg != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_storage_ratio_avg = value;
                    this.SendPropertyChanged("Queue_storage_ratio_avg");
                }
            }
        }
        [DataMember()]
        public float Queue_storage_ratio_percentile {
            get {
                return this.Entity.Queue_storage_ratio_percentile;
            }
            set {
                if ((this.Entity.Queue_storage_ratio_percentile != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_storage_ratio_percentile = value;
                    this.SendPropertyChanged("Queue_storage_ratio_percentile");
                }
            }
        }
        [DataMember()]
        public float Stop_rate {
            get {
                return this.Entity.Stop_rate;
            }
            set {
                if ((this.Entity.Stop_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Stop_rate = value;
                    this.SendPropertyChanged("Stop_rate");
                }
            }
        }
        [DataMember()]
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
        [DataMember()]
        public float Proportion_queued {
            get {
                return this.Entity.Proportion_queued;
            }
            set {
                if ((this.Entity.Proportion_queued != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Proportion_queued = value;
                    this.SendPropertyChanged("Proportion_queued");
                }
            }
        }
        [DataMember()]
        public float Performance_index {
            get {
                return this.Entity.Performance_index;
            }
            set {
                // There is no range check: negative, infinite or very large floats are written to
                // the entity exactly as given.
                if ((this.Entity.Performance_index != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Performance_index = value;
                    this.SendPropertyChanged("Performance_index");
                }
            }
        }
        [DataMember()]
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
        [DataMember()]
        public float Travel_distance_average {
            get {
                return this.Entity.Travel_distance_average;
            }
            set {
                if ((this.Entity.Travel_distance_average != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_distance_average = value;
                    this.SendPropertyChanged("Travel_distance_average");
                }
            }
        }
        [DataMember()]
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
        [DataMember()]
        public float Travel_time_average {
            get {
                return this.Entity.Travel_time_average;
            }
            set {
                if ((this.Entity.Travel_time_average != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_time_average = value;
                    this.SendPropertyChanged("Travel_time_average");
                }
            }
        }
        [DataMember()]
        public float Travel_speed {
            get {
                return this.Entity.Travel_speed;
            }
            set {
                if ((this.Entity.Travel_speed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_speed = value;
                    this.SendPropertyChanged("Travel_speed");
                }
            }
        }
        [DataMember()]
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
        [DataMember()]
        public float Fuel_consumption_total {
            get {
                return this.Entity.Fuel_consumption_total;
            }
            set {
                if ((this.Entity.Fuel_consumption_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Fuel_consumption_total = value;
                    this.SendPropertyChanged("Fuel_consumption_total");
                }
            }
        }
        [DataMember()]
        public float Carbon_dioxide_total {
            get {
                return this.Entity.Carbon_dioxide_total;
            }
            set {
                if ((this.Entity.Carbon_dioxide_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_dioxide_total = value;
                    this.SendPropertyChanged("Carbon_dioxide_total");
                }
            }
        }
        [DataMember()]
        public float Hydrocarbons_total {
            get {
                return this.Entity.Hydrocarbons_total;
            }
            set {
                if ((this.Entity.Hydrocarbons_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Hydrocarbons_total = value;
                    this.SendPropertyChanged("Hydrocarbons_total");
                }
            }
        }
        [DataMember()]
        public float Carbon_monoxide_total {
            get {
                return this.Entity.Carbon_monoxide_total;
            }
            set {
                if ((this.Entity.Carbon_monoxide_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_monoxide_total = value;
                    this.SendPropertyChanged("Carbon_monoxide_total");
                }
            }
        }
        [DataMember()]
        public float Nox_total {
            get {
                return this.Entity.Nox_total;
            }
            set {
                if ((this.Entity.Nox_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Nox_total = value;
                    this.SendPropertyChanged("Nox_total");
                }
            }
        }
        [DataMember()]
        public float Operating_cost_rate {
            get {
                return this.Entity.Operating_cost_rate;
            }
            set {
                if ((this.Entity.Operating_cost_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Operating_cost_rate = value;
                    this.SendPropertyChanged("Operating_cost_rate");
                }
            }
        }
        [DataMember()]
        public float Fuel_consumption_rate {
            get {
                return this.Entity.Fuel_consumption_rate;
            }
            set {
                if ((this.Entity.Fuel_consumption_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Fuel_consumption_rate = value;
                    this.SendPropertyChanged("Fuel_consumption_rate");
                }
            }
        }
        [DataMember()]
        public float Carbon_dioxide_rate {
            get {
                return this.Entity.Carbon_dioxide_rate;
            }
            set {
                if ((this.Entity.Carbon_dioxide_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_dioxide_rate = value;
                    this.SendPropertyChanged("Carbon_dioxide_rate");
                }
            }
        }
        [DataMember()]
        public float Hydrocarbons_rate {
            get {
                return this.Entity.Hydrocarbons_rate;
            }
            set {
                if ((this.Entity.Hydrocarbons_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Hydrocarbons_rate = value;
                    this.SendPropertyChanged("Hydrocarbons_rate");
                }
            }
        }
        [DataMember()]
        public float Carbon_monoxide_rate {
            get {
                return this.Entity.Carbon_monoxide_rate;
            }
            set {
                if ((this.Entity.Carbon_monoxide_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_monoxide_rate = value;
                    this.SendPropertyChanged("Carbon_monoxide_rate");
                }
            }
        }
        [DataMember()]
        public float Nox_rate {
            get {
                return this.Entity.Nox_rate;
            }
            set {
                if ((this.Entity.Nox_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Nox_rate = value;
                    this.SendPropertyChanged("Nox_rate");
                }
            }
        }
        [DataMember()]
        public float Idling_time_average {
            get {
                return this.Entity.Idling_time_average;
            }
            set {
                if ((this.Entity.Idling_time_average != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Idling_time_average = value;
                    this.SendPropertyChanged("Idling_time_average");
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
        public float Avg_num_of_cycles_to_depart {
            get {
                return this.Entity.Avg_num_of_cycles_to_depart;
            }
            set {
                if ((this.Entity.Avg_num_of_cycles_to_depart != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Avg_num_of_cycles_to_depart = value;
                    this.SendPropertyChanged("Avg_num_of_cycles_to_depart");
                }
            }
        }
        [DataMember()]
        public int DesiredSpeedMethod {
            get {
                return this.Entity.DesiredSpeedMethod;
            }
            set {
                // Setting the method does not recompute DesiredSpeed or DesiredSpeedProgram; each
                // of the three is stored in its own entity field.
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
        public float DesiredSpeedProgram {
            get {
                return this.Entity.DesiredSpeedProgram;
            }
            set {
                if ((this.Entity.DesiredSpeedProgram != value)) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeedProgram = value;
                    this.SendPropertyChanged("DesiredSpeedProgram");
                }
            }
        }
        
        [DataMember()]
        public float Travel_time_total_at_desired_speed {
            get {
                return this.Entity.Travel_time_total_at_desired_speed;
            }
            set {
                // This is the last DataMember property. Any entity field added to the contract
                // needs the same pattern: [DataMember], a get from Entity, and a set that
                // compares, raises PropertyChanging, writes, then raises PropertyChanged with the
                // exact property name.
                if ((this.Entity.Travel_time_total_at_desired_speed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_time_total_at_desired_speed = value;
                    this.SendPropertyChanged("Travel_time_total_at_desired_speed");
                }
            }
        }
        
        /// <summary>
        /// Links this wrapper to its parent wrapper and mirrors the link on the entities. Assigning
        /// the current value does nothing, and assigning null only unlinks. Assigning a new parent
        /// first unlinks the old one, then links both sides to the new one. It raises one
        /// PropertyChanging before any change and one PropertyChanged after all of them.
        /// </summary>
        public Output_site_vehicle Output_site_vehicle {
            get {
                return this._Output_site_vehicle;
            }
            set {
                if ((this._Output_site_vehicle != value)) {
                    this.SendPropertyChanging();
                    // The old parent is held in a local because the field is cleared before the
                    // old parent's wrapper collection is updated.
                    Output_site_vehicle previous = this._Output_site_vehicle;
                    if ((previous != null)) {
                        // The entity side goes first: the child entity drops its parent reference
                        // and is removed from the old parent entity's collection.
                        this.Entity.Output_site_vehicle = null;
                        previous.Entity.Output_site_vehicle_mcs.Remove(this.Entity);
                        // The field is cleared before the wrapper-side Remove, so any code that
                        // reads this property during that removal already sees null.
                        this._Output_site_vehicle = null;
                        previous.Output_site_vehicle_mcs.Remove(this);
                    }
                    this._Output_site_vehicle = value;
                    if ((value != null)) {
                        // Before adding this wrapper, removes any wrapper in the new parent's
                        // collection whose Entity equals this wrapper's entity under ==. For
                        // example, wrappers A and B share one entity and B is already listed.
                        // Assigning the parent through A drops B and adds A, so the parent lists
                        // one wrapper for that entity.
                        value.Output_site_vehicle_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Output_site_vehicle_mcs.Add(this);
                        // Skips the entity-side link when the entity already points at the new
                        // parent's entity by reference, which avoids adding the same entity to
                        // that collection a second time. After an unlink from an old parent, this
                        // reference was just set to null, so in that case the link is rebuilt.
                        if (!object.ReferenceEquals(this.Entity.Output_site_vehicle, value.Entity)) {
                            this.Entity.Output_site_vehicle = value.Entity;
                            value.Entity.Output_site_vehicle_mcs.Add(this.Entity);
                        }
                    }
                    // Raised once, after both the wrapper side and the entity side reflect the new
                    // parent.
                    this.SendPropertyChanged("Output_site_vehicle");
                }
            }
        }
        /// <summary>
        /// This is where a non-null entity is set up: a given entity is adopted as is, and null
        /// gets a new empty one. It touches neither the event fields nor the parent wrapper field.
        /// </summary>
        private void Initialize(Entities.ProjectDB.Output_site_vehicle_mc entity = null) {
            this.Entity = (entity ?? new Entities.ProjectDB.Output_site_vehicle_mc());
        }
        /// <summary>
        /// EditorBrowsable(Never) hides this method from editor member lists. OnDeserializing makes
        /// the data contract serializer call it before it assigns any member.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context) {
            // The serializer creates the object without running a constructor, so Entity would
            // still be null. Without this call, the first DataMember setter the serializer invokes
            // would throw a NullReferenceException when it reads this.Entity.
            this.Initialize(null);
        }
    }
}
