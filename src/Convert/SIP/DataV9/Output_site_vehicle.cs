/*
 * Wraps a ProjectDB Output_site_vehicle entity in a data contract object that raises property
 * change events and links it to an Outputset parent wrapper and a set of Output_site_vehicle_mc
 * child wrappers. Every scalar property reads and writes straight through to the wrapped entity. A
 * setter raises PropertyChanging before the write and PropertyChanged after it, and only when the
 * value really differs. The Outputset setter keeps the wrapper layer and the entity layer in step.
 * Child wrappers are built lazily from the entity's own child collection. The constructors and
 * OnDeserializing all go through Initialize, so the entity exists before any property is used.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Xml.Serialization;
    using AlroVex.SI.Convert.SIP;
    using AlroVex.SI.Entities.ProjectDB;


    [DataContract(IsReference = true)]
    public partial class Output_site_vehicle : INotifyPropertyChanging, INotifyPropertyChanged {
        /// <summary>
        /// Backing store behind Entity and the single source every scalar property reads and
        /// writes. It is filled by Initialize and changed afterwards only through the Entity
        /// setter, so it is non-null after construction or deserialization unless null is assigned
        /// to Entity. It is hidden from debugger views, so inspect Entity instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
        private AlroVex.SI.Entities.ProjectDB.Output_site_vehicle entityOutput_site_vehicleInternal;

        #region Constructors

        /// <summary>
        /// Creates a fresh entity whose members hold that type's defaults. No parent is linked, and
        /// the child set is not created until it is first read.
        /// </summary>
        public Output_site_vehicle() { Initialize(); }

        /// <summary>
        /// Keeps the given entity by reference, so writes through this wrapper appear on the entity
        /// and writes to the entity appear here. A null argument falls back to a new entity through
        /// Initialize. Outputset stays null here even when the entity already points at a parent,
        /// because only the Outputset setter fills the wrapper-level link.
        /// </summary>
        public Output_site_vehicle(AlroVex.SI.Entities.ProjectDB.Output_site_vehicle entity) { Initialize(entity); }

        #endregion // Constructors

        #region Database Properties

        /// <summary>
        /// The DataAnnotations Key attribute marks this as the key for consumers that read that
        /// attribute. Changing the value rewrites only the entity member: the parent link, the
        /// child wrappers and the id stored on the children are left as they were.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int Output_site_vehicle_id {
            get { return this.Entity.Output_site_vehicle_id; }
            set {
                // The pattern shared by every scalar setter: compare, raise PropertyChanging,
                // write, raise PropertyChanged. Assigning the current value does nothing and
                // raises no events, so listeners see only real changes. Int comparisons are exact.
                // For example, with 7 stored, setting 7 fires nothing, while setting 8 fires
                // PropertyChanging, stores 8, then fires PropertyChanged.
                if (this.Entity.Output_site_vehicle_id != value) {
                    // Raised before the write, so handlers that read through this wrapper still
                    // see the old value. The event args carry an empty name, so a handler cannot
                    // tell from them which property is about to change.
                    this.SendPropertyChanging();
                    this.Entity.Output_site_vehicle_id = value;
                    // The name is a hand-typed literal in each setter. It must match the property
                    // name exactly, or listeners bound to the property will not refresh; renaming
                    // a property means updating its literal as well.
                    this.SendPropertyChanged("Output_site_vehicle_id");
                }
            }
        }

        /// <summary>
        /// Outputset_id and the Outputset property are independent in this class. This setter
        /// leaves Outputset alone, and the Outputset setter never writes Outputset_id, so nothing
        /// here keeps the two in agreement.
        /// </summary>
        [DataMember]
        public int Outputset_id {
            get { return this.Entity.Outputset_id; }
            set {
                if (this.Entity.Outputset_id != value) {
                    this.SendPropertyChanging();
                    this.Entity.Outputset_id = value;
                    this.SendPropertyChanged("Outputset_id");
                }
            }
        }

        /// <summary>
        /// Because of DataMember, the serializer calls this setter during deserialization. That
        /// only works because OnDeserializing has already created the entity, so the getter and
        /// setter have something to read and write.
        /// </summary>
        [DataMember]
        public float Flow_total {
            get { return this.Entity.Flow_total; }
            set {
                // Float setters use exact equality with no tolerance, so 1.5f followed by
                // 1.5000001f counts as a change and fires both events. Since 0f == -0f, assigning
                // -0f when 0f is stored fires nothing and leaves +0f in place. Since NaN != NaN,
                // assigning NaN over a stored NaN fires both events every time.
                if (this.Entity.Flow_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_total = value;
                    this.SendPropertyChanged("Flow_total");
                }
            }
        }

        /// <summary>
        /// Flow_total, Flow_LV and Flow_HV are separate entity members. Nothing here checks that
        /// they add up or recomputes one when another changes.
        /// </summary>
        [DataMember]
        public float Flow_LV {
            get { return this.Entity.Flow_LV; }
            set {
                if (this.Entity.Flow_LV != value) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_LV = value;
                    this.SendPropertyChanged("Flow_LV");
                }
            }
        }

        [DataMember]
        public float Flow_HV {
            get { return this.Entity.Flow_HV; }
            set {
                if (this.Entity.Flow_HV != value) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_HV = value;
                    this.SendPropertyChanged("Flow_HV");
                }
            }
        }

        /// <summary>
        /// No range check is applied, so any float, including a negative one, is stored exactly as
        /// given.
        /// </summary>
        [DataMember]
        public float Flow_HV_pct {
            get { return this.Entity.Flow_HV_pct; }
            set {
                if (this.Entity.Flow_HV_pct != value) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_HV_pct = value;
                    this.SendPropertyChanged("Flow_HV_pct");
                }
            }
        }

        /// <summary>
        /// The _capconstr members are distinct from the unsuffixed ones. Writing
        /// Flow_total_capconstr leaves Flow_total untouched, and the reverse also holds.
        /// </summary>
        [DataMember]
        public float Flow_total_capconstr {
            get { return this.Entity.Flow_total_capconstr; }
            set {
                if (this.Entity.Flow_total_capconstr != value) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_total_capconstr = value;
                    this.SendPropertyChanged("Flow_total_capconstr");
                }
            }
        }

        [DataMember]
        public float Flow_LV_capconstr {
            get { return this.Entity.Flow_LV_capconstr; }
            set {
                if (this.Entity.Flow_LV_capconstr != value) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_LV_capconstr = value;
                    this.SendPropertyChanged("Flow_LV_capconstr");
                }
            }
        }

        [DataMember]
        public float Flow_HV_capconstr {
            get { return this.Entity.Flow_HV_capconstr; }
            set {
                if (this.Entity.Flow_HV_capconstr != value) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_HV_capconstr = value;
                    this.SendPropertyChanged("Flow_HV_capconstr");
                }
            }
        }

        [DataMember]
        public float Flow_HV_pct_capconstr {
            get { return this.Entity.Flow_HV_pct_capconstr; }
            set {
                if (this.Entity.Flow_HV_pct_capconstr != value) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_HV_pct_capconstr = value;
                    this.SendPropertyChanged("Flow_HV_pct_capconstr");
                }
            }
        }

        /// <summary>
        /// Capacity_effective, Capacity_lane_total and Capacity_mov_total are each stored as
        /// assigned. None is derived from another or from the flow members.
        /// </summary>
        [DataMember]
        public float Capacity_effective {
            get { return this.Entity.Capacity_effective; }
            set {
                if (this.Entity.Capacity_effective != value) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_effective = value;
                    this.SendPropertyChanged("Capacity_effective");
                }
            }
        }

        [DataMember]
        public float Capacity_lane_total {
            get { return this.Entity.Capacity_lane_total; }
            set {
                if (this.Entity.Capacity_lane_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_lane_total = value;
                    this.SendPropertyChanged("Capacity_lane_total");
                }
            }
        }

        [DataMember]
        public float Capacity_mov_total {
            get { return this.Entity.Capacity_mov_total; }
            set {
                if (this.Entity.Capacity_mov_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_mov_total = value;
                    this.SendPropertyChanged("Capacity_mov_total");
                }
            }
        }

        [DataMember]
        public float Capacity_adj_worstlane {
            get { return this.Entity.Capacity_adj_worstlane; }
            set {
                if (this.Entity.Capacity_adj_worstlane != value) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_adj_worstlane = value;
                    this.SendPropertyChanged("Capacity_adj_worstlane");
                }
            }
        }

        /// <summary>
        /// This int is stored as given. The setter does not restrict it to any set of values, so
        /// the meaning of each number is up to the code that assigns it.
        /// </summary>
        [DataMember]
        public int Capacity_adj_flag_worstlane {
            get { return this.Entity.Capacity_adj_flag_worstlane; }
            set {
                if (this.Entity.Capacity_adj_flag_worstlane != value) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_adj_flag_worstlane = value;
                    this.SendPropertyChanged("Capacity_adj_flag_worstlane");
                }
            }
        }

        /// <summary>
        /// Stored as assigned. This class never computes it from the flow and capacity members, so
        /// a caller that changes those must set this too if it should follow.
        /// </summary>
        [DataMember]
        public float Deg_satn {
            get { return this.Entity.Deg_satn; }
            set {
                if (this.Entity.Deg_satn != value) {
                    this.SendPropertyChanging();
                    this.Entity.Deg_satn = value;
                    this.SendPropertyChanged("Deg_satn");
                }
            }
        }

        /// <summary>
        /// Like every value here, this is stored and not derived. Changing Capacity_effective or
        /// Flow_total does not refresh it.
        /// </summary>
        [DataMember]
        public float Practical_spare_capacity {
            get { return this.Entity.Practical_spare_capacity; }
            set {
                if (this.Entity.Practical_spare_capacity != value) {
                    this.SendPropertyChanging();
                    this.Entity.Practical_spare_capacity = value;
                    this.SendPropertyChanged("Practical_spare_capacity");
                }
            }
        }

        [DataMember]
        public float Delay_control_average {
            get { return this.Entity.Delay_control_average; }
            set {
                if (this.Entity.Delay_control_average != value) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_average = value;
                    this.SendPropertyChanged("Delay_control_average");
                }
            }
        }

        /// <summary>
        /// The _worstmov and _worstlane variants are independent of Delay_control_average. Setting
        /// one does not change the others, and no ordering between them is checked.
        /// </summary>
        [DataMember]
        public float Delay_control_average_worstmov {
            get { return this.Entity.Delay_control_average_worstmov; }
            set {
                if (this.Entity.Delay_control_average_worstmov != value) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_average_worstmov = value;
                    this.SendPropertyChanged("Delay_control_average_worstmov");
                }
            }
        }

        [DataMember]
        public float Delay_control_average_worstlane {
            get { return this.Entity.Delay_control_average_worstlane; }
            set {
                if (this.Entity.Delay_control_average_worstlane != value) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_average_worstlane = value;
                    this.SendPropertyChanged("Delay_control_average_worstlane");
                }
            }
        }

        /// <summary>
        /// Delay_control_total is not recalculated from Delay_control_average and any flow value.
        /// Each one holds whatever was last assigned.
        /// </summary>
        [DataMember]
        public float Delay_control_total {
            get { return this.Entity.Delay_control_total; }
            set {
                if (this.Entity.Delay_control_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_total = value;
                    this.SendPropertyChanged("Delay_control_total");
                }
            }
        }

        [DataMember]
        public float Delay_stopline_average {
            get { return this.Entity.Delay_stopline_average; }
            set {
                if (this.Entity.Delay_stopline_average != value) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_stopline_average = value;
                    this.SendPropertyChanged("Delay_stopline_average");
                }
            }
        }

        [DataMember]
        public float Delay_geometric_average {
            get { return this.Entity.Delay_geometric_average; }
            set {
                if (this.Entity.Delay_geometric_average != value) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_geometric_average = value;
                    this.SendPropertyChanged("Delay_geometric_average");
                }
            }
        }

        /// <summary>
        /// This is an int, like the other three Level_of_service members. None of them is computed
        /// from the delay values here, and any int is accepted.
        /// </summary>
        [DataMember]
        public int Level_of_service {
            get { return this.Entity.Level_of_service; }
            set {
                if (this.Entity.Level_of_service != value) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service = value;
                    this.SendPropertyChanged("Level_of_service"); 
                }
            }
        }

        [DataMember]
        public int Level_of_service_av_int_delay {
            get { return this.Entity.Level_of_service_av_int_delay; }
            set {
                if (this.Entity.Level_of_service_av_int_delay != value) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service_av_int_delay = value;
                    this.SendPropertyChanged("Level_of_service_av_int_delay");
                }
            }
        }

        [DataMember]
        public int Level_of_service_worstmov {
            get { return this.Entity.Level_of_service_worstmov; }
            set {
                if (this.Entity.Level_of_service_worstmov != value) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service_worstmov = value;
                    this.SendPropertyChanged("Level_of_service_worstmov");
                }
            }
        }

        [DataMember]
        public int Level_of_service_worstlane {
            get { return this.Entity.Level_of_service_worstlane; }
            set {
                if (this.Entity.Level_of_service_worstlane != value) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service_worstlane = value;
                    this.SendPropertyChanged("Level_of_service_worstlane");
                }
            }
        }

        /// <summary>
        /// The _mean and _percentile members are written separately. No ordering between a pair is
        /// enforced.
        /// </summary>
        [DataMember]
        public float Queue_cycav_mean {
            get { return this.Entity.Queue_cycav_mean; }
            set {
                if (this.Entity.Queue_cycav_mean != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_cycav_mean = value;
                    this.SendPropertyChanged("Queue_cycav_mean");
                }
            }
        }

        [DataMember]
        public float Queue_cycav_percentile {
            get { return this.Entity.Queue_cycav_percentile; }
            set {
                if (this.Entity.Queue_cycav_percentile != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_cycav_percentile = value;
                    this.SendPropertyChanged("Queue_cycav_percentile");
                }
            }
        }

        [DataMember]
        public float Queue_greenstart_mean {
            get { return this.Entity.Queue_greenstart_mean; }
            set {
                if (this.Entity.Queue_greenstart_mean != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_greenstart_mean = value;
                    this.SendPropertyChanged("Queue_greenstart_mean");
                }
            }
        }

        [DataMember]
        public float Queue_greenstart_percentile {
            get { return this.Entity.Queue_greenstart_percentile; }
            set {
                if (this.Entity.Queue_greenstart_percentile != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_greenstart_percentile = value;
                    this.SendPropertyChanged("Queue_greenstart_percentile");
                }
            }
        }

        [DataMember]
        public float Queue_maxback_mean {
            get { return this.Entity.Queue_maxback_mean; }
            set {
                if (this.Entity.Queue_maxback_mean != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_maxback_mean = value;
                    this.SendPropertyChanged("Queue_maxback_mean");
                }
            }
        }

        [DataMember]
        public float Queue_maxback_percentile {
            get { return this.Entity.Queue_maxback_percentile; }
            set {
                if (this.Entity.Queue_maxback_percentile != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_maxback_percentile = value;
                    this.SendPropertyChanged("Queue_maxback_percentile");
                }
            }
        }

        /// <summary>
        /// The Queue_dist_ members are separate from the plain Queue_ members. Updating
        /// Queue_cycav_mean does not touch Queue_dist_cycav_mean.
        /// </summary>
        [DataMember]
        public float Queue_dist_cycav_mean {
            get { return this.Entity.Queue_dist_cycav_mean; }
            set {
                if (this.Entity.Queue_dist_cycav_mean != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_cycav_mean = value;
                    this.SendPropertyChanged("Queue_dist_cycav_mean");
                }
            }
        }

        [DataMember]
        public float Queue_dist_cycav_percentile {
            get { return this.Entity.Queue_dist_cycav_percentile; }
            set {
                if (this.Entity.Queue_dist_cycav_percentile != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_cycav_percentile = value;
                    this.SendPropertyChanged("Queue_dist_cycav_percentile");
                }
            }
        }

        [DataMember]
        public float Queue_dist_greenstart_mean {
            get { return this.Entity.Queue_dist_greenstart_mean; }
            set {
                if (this.Entity.Queue_dist_greenstart_mean != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_greenstart_mean = value;
                    this.SendPropertyChanged("Queue_dist_greenstart_mean");
                }
            }
        }

        [DataMember]
        public float Queue_dist_greenstart_percentile {
            get { return this.Entity.Queue_dist_greenstart_percentile; }
            set {
                if (this.Entity.Queue_dist_greenstart_percentile != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_greenstart_percentile = value;
                    this.SendPropertyChanged("Queue_dist_greenstart_percentile");
                }
            }
        }

        [DataMember]
        public float Queue_dist_maxback_mean {
            get { return this.Entity.Queue_dist_maxback_mean; }
            set {
                if (this.Entity.Queue_dist_maxback_mean != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_maxback_mean = value;
                    this.SendPropertyChanged("Queue_dist_maxback_mean");
                }
            }
        }

        [DataMember]
        public float Queue_dist_maxback_percentile {
            get { return this.Entity.Queue_dist_maxback_percentile; }
            set {
                if (this.Entity.Queue_dist_maxback_percentile != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_maxback_percentile = value;
                    this.SendPropertyChanged("Queue_dist_maxback_percentile");
                }
            }
        }

        /// <summary>
        /// Stored without any range check, so any float, including a negative one, is kept as
        /// given.
        /// </summary>
        [DataMember]
        public float Queue_storage_ratio_avg {
            get { return this.Entity.Queue_storage_ratio_avg; }
            set {
                if (this.Entity.Queue_storage_ratio_avg != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_storage_ratio_avg = value;
                    this.SendPropertyChanged("Queue_storage_ratio_avg");
                }
            }
        }

        [DataMember]
        public float Queue_storage_ratio_percentile {
            get { return this.Entity.Queue_storage_ratio_percentile; }
            set {
                if (this.Entity.Queue_storage_ratio_percentile != value) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_storage_ratio_percentile = value;
                    this.SendPropertyChanged("Queue_storage_ratio_percentile"); 
                }
            }
        }

        /// <summary>
        /// Stop_rate and Stops_total are independent members. Neither is derived from the other or
        /// from a flow value.
        /// </summary>
        [DataMember]
        public float Stop_rate {
            get { return this.Entity.Stop_rate; }
            set {
                if (this.Entity.Stop_rate != value) {
                    this.SendPropertyChanging();
                    this.Entity.Stop_rate = value;
                    this.SendPropertyChanged("Stop_rate");
                }
            }
        }

        [DataMember]
        public float Stops_total {
            get { return this.Entity.Stops_total; }
            set {
                if (this.Entity.Stops_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Stops_total = value;
                    this.SendPropertyChanged("Stops_total");
                }
            }
        }

        [DataMember]
        public float Proportion_queued {
            get { return this.Entity.Proportion_queued; }
            set {
                if (this.Entity.Proportion_queued != value) {
                    this.SendPropertyChanging();
                    this.Entity.Proportion_queued = value;
                    this.SendPropertyChanged("Proportion_queued");
                }
            }
        }

        [DataMember]
        public float Performance_index {
            get { return this.Entity.Performance_index; }
            set {
                if (this.Entity.Performance_index != value) {
                    this.SendPropertyChanging();
                    this.Entity.Performance_index = value;
                    this.SendPropertyChanged("Performance_index");
                }
            }
        }

        /// <summary>
        /// The travel distance, time and speed members are all stored independently. Setting
        /// Travel_time_total does not update Travel_time_average, and Travel_speed is never
        /// computed from distance and time.
        /// </summary>
        [DataMember]
        public float Travel_distance_total {
            get { return this.Entity.Travel_distance_total; }
            set {
                if (this.Entity.Travel_distance_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_distance_total = value;
                    this.SendPropertyChanged("Travel_distance_total");
                }
            }
        }

        [DataMember]
        public float Travel_distance_average {
            get { return this.Entity.Travel_distance_average; }
            set {
                if (this.Entity.Travel_distance_average != value) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_distance_average = value;
                    this.SendPropertyChanged("Travel_distance_average");
                }
            }
        }

        [DataMember]
        public float Travel_time_total {
            get { return this.Entity.Travel_time_total; }
            set {
                if (this.Entity.Travel_time_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_time_total = value;
                    this.SendPropertyChanged("Travel_time_total");
                }
            }
        }

        [DataMember]
        public float Travel_time_average {
            get { return this.Entity.Travel_time_average; }
            set {
                if (this.Entity.Travel_time_average != value) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_time_average = value;
                    this.SendPropertyChanged("Travel_time_average");
                }
            }
        }

        [DataMember]
        public float Travel_speed {
            get { return this.Entity.Travel_speed; }
            set {
                if (this.Entity.Travel_speed != value) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_speed = value;
                    this.SendPropertyChanged("Travel_speed");
                }
            }
        }

        /// <summary>
        /// Each _total member here has a matching _rate member further down. The two are stored
        /// separately, and neither is derived from the other.
        /// </summary>
        [DataMember]
        public float Operating_cost_total {
            get { return this.Entity.Operating_cost_total; }
            set {
                if (this.Entity.Operating_cost_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Operating_cost_total = value;
                    this.SendPropertyChanged("Operating_cost_total");
                }
            }
        }

        [DataMember]
        public float Fuel_consumption_total {
            get { return this.Entity.Fuel_consumption_total; }
            set {
                if (this.Entity.Fuel_consumption_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Fuel_consumption_total = value;
                    this.SendPropertyChanged("Fuel_consumption_total");
                }
            }
        }

        [DataMember]
        public float Carbon_dioxide_total {
            get { return this.Entity.Carbon_dioxide_total; }
            set {
                if (this.Entity.Carbon_dioxide_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_dioxide_total = value;
                    this.SendPropertyChanged("Carbon_dioxide_total");
                }
            }
        }

        [DataMember]
        public float Hydrocarbons_total {
            get { return this.Entity.Hydrocarbons_total; }
            set {
                if (this.Entity.Hydrocarbons_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Hydrocarbons_total = value;
                    this.SendPropertyChanged("Hydrocarbons_total");
                }
            }
        }

        [DataMember]
        public float Carbon_monoxide_total {
            get { return this.Entity.Carbon_monoxide_total; }
            set {
                if (this.Entity.Carbon_monoxide_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_monoxide_total = value;
                    this.SendPropertyChanged("Carbon_monoxide_total");
                }
            }
        }

        [DataMember]
        public float Nox_total {
            get { return this.Entity.Nox_total; }
            set {
                if (this.Entity.Nox_total != value) {
                    this.SendPropertyChanging();
                    this.Entity.Nox_total = value;
                    this.SendPropertyChanged("Nox_total");
                }
            }
        }

        /// <summary>
        /// These rate members are written only through their own setters. Changing a matching
        /// _total value leaves them unchanged.
        /// </summary>
        [DataMember]
        public float Operating_cost_rate {
            get { return this.Entity.Operating_cost_rate; }
            set {
                if (this.Entity.Operating_cost_rate != value) {
                    this.SendPropertyChanging();
                    this.Entity.Operating_cost_rate = value;
                    this.SendPropertyChanged("Operating_cost_rate");
                }
            }
        }

        [DataMember]
        public float Fuel_consumption_rate {
            get { return this.Entity.Fuel_consumption_rate; }
            set {
                if (this.Entity.Fuel_consumption_rate != value) {
                    this.SendPropertyChanging();
                    this.Entity.Fuel_consumption_rate = value;
                    this.SendPropertyChanged("Fuel_consumption_rate");
                }
            }
        }

        [DataMember]
        public float Carbon_dioxide_rate {
            get { return this.Entity.Carbon_dioxide_rate; }
            set {
                if (this.Entity.Carbon_dioxide_rate != value) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_dioxide_rate = value;
                    this.SendPropertyChanged("Carbon_dioxide_rate");
                }
            }
        }

        [DataMember]
        public float Hydrocarbons_rate {
            get { return this.Entity.Hydrocarbons_rate; }
            set {
                if (this.Entity.Hydrocarbons_rate != value) {
                    this.SendPropertyChanging();
                    this.Entity.Hydrocarbons_rate = value;
                    this.SendPropertyChanged("Hydrocarbons_rate");
                }
            }
        }

        [DataMember]
        public float Carbon_monoxide_rate {
            get { return this.Entity.Carbon_monoxide_rate; }
            set {
                if (this.Entity.Carbon_monoxide_rate != value) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_monoxide_rate = value;
                    this.SendPropertyChanged("Carbon_monoxide_rate");
                }
            }
        }

        [DataMember]
        public float Nox_rate {
            get { return this.Entity.Nox_rate; }
            set {
                if (this.Entity.Nox_rate != value) {
                    this.SendPropertyChanging();
                    this.Entity.Nox_rate = value;
                    this.SendPropertyChanged("Nox_rate");
                }
            }
        }

        [DataMember]
        public float Idling_time_average {
            get { return this.Entity.Idling_time_average; }
            set {
                if (this.Entity.Idling_time_average != value) {
                    this.SendPropertyChanging();
                    this.Entity.Idling_time_average = value;
                    this.SendPropertyChanged("Idling_time_average");
                }
            }
        }

        /// <summary>
        /// SpeedEfficiency is a float and SpeedEfficiencyFlag is an int. They are set
        /// independently, and the setter of one never changes the other.
        /// </summary>
        [DataMember]
        public float SpeedEfficiency {
            get { return this.Entity.SpeedEfficiency; }
            set {
                if (this.Entity.SpeedEfficiency != value) {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiency = value;
                    this.SendPropertyChanged("SpeedEfficiency");
                }
            }
        }

        [DataMember]
        public int SpeedEfficiencyFlag {
            get { return this.Entity.SpeedEfficiencyFlag; }
            set {
                if (this.Entity.SpeedEfficiencyFlag != value) {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiencyFlag = value;
                    this.SendPropertyChanged("SpeedEfficiencyFlag"); 
                }
            }
        }

        [DataMember]
        public float CongestionCoefficient {
            get { return this.Entity.CongestionCoefficient; }
            set {
                if (this.Entity.CongestionCoefficient != value) {
                    this.SendPropertyChanging();
                    this.Entity.CongestionCoefficient = value;
                    this.SendPropertyChanged("CongestionCoefficient");
                }
            }
        }

        [DataMember]
        public float TravelTimeIndex {
            get { return this.Entity.TravelTimeIndex; }
            set {
                if (this.Entity.TravelTimeIndex != value) {
                    this.SendPropertyChanging();
                    this.Entity.TravelTimeIndex = value;
                    this.SendPropertyChanged("TravelTimeIndex");
                }
            }
        }

        [DataMember]
        public float Avg_num_of_cycles_to_depart {
            get { return this.Entity.Avg_num_of_cycles_to_depart; }
            set {
                if (this.Entity.Avg_num_of_cycles_to_depart != value) {
                    this.SendPropertyChanging();
                    this.Entity.Avg_num_of_cycles_to_depart = value;
                    this.SendPropertyChanged("Avg_num_of_cycles_to_depart");
                }
            }
        }

        [DataMember]
        public float Model_timing_vari_index {
            get { return this.Entity.Model_timing_vari_index; }
            set {
                if (this.Entity.Model_timing_vari_index != value) {
                    this.SendPropertyChanging();
                    this.Entity.Model_timing_vari_index = value;
                    this.SendPropertyChanged("Model_timing_vari_index");
                }
            }
        }

        /// <summary>
        /// Max_timit_dx_percent and its _prev and _prev2 members are written one at a time. Setting
        /// this one does not shift the old value into _prev, so each member holds only what was
        /// last assigned to it.
        /// </summary>
        [DataMember]
        public float Max_timit_dx_percent {
            get { return this.Entity.Max_timit_dx_percent; }
            set {
                if (this.Entity.Max_timit_dx_percent != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_timit_dx_percent = value;
                    this.SendPropertyChanged("Max_timit_dx_percent");
                }
            }
        }

        [DataMember]
        public float Max_timit_dx_percent_prev {
            get { return this.Entity.Max_timit_dx_percent_prev; }
            set {
                if (this.Entity.Max_timit_dx_percent_prev != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_timit_dx_percent_prev = value;
                    this.SendPropertyChanged("Max_timit_dx_percent_prev");
                }
            }
        }

        [DataMember]
        public float Max_timit_dx_percent_prev2 {
            get { return this.Entity.Max_timit_dx_percent_prev2; }
            set {
                if (this.Entity.Max_timit_dx_percent_prev2 != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_timit_dx_percent_prev2 = value;
                    this.SendPropertyChanged("Max_timit_dx_percent_prev2");
                }
            }
        }

        /// <summary>
        /// No relation between TimIterationsCount and Max_TimIterations is enforced: a count above
        /// the maximum, or a negative value, is stored as given.
        /// </summary>
        [DataMember]
        public int TimIterationsCount {
            get { return this.Entity.TimIterationsCount; }
            set {
                if (this.Entity.TimIterationsCount != value) {
                    this.SendPropertyChanging();
                    this.Entity.TimIterationsCount = value;
                    this.SendPropertyChanged("TimIterationsCount");
                }
            }
        }

        [DataMember]
        public int Max_TimIterations {
            get { return this.Entity.Max_TimIterations; }
            set {
                if (this.Entity.Max_TimIterations != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_TimIterations = value;
                    this.SendPropertyChanged("Max_TimIterations");
                }
            }
        }

        [DataMember]
        public float Model_flowcap_vari_index {
            get { return this.Entity.Model_flowcap_vari_index; }
            set {
                if (this.Entity.Model_flowcap_vari_index != value) {
                    this.SendPropertyChanging();
                    this.Entity.Model_flowcap_vari_index = value;
                    this.SendPropertyChanged("Model_flowcap_vari_index");
                }
            }
        }

        /// <summary>
        /// Max_subit_dx_percent and its _prev and _prev2 members follow the same rule as the timit
        /// members above. Each is assigned on its own, and nothing is shifted between them.
        /// </summary>
        [DataMember]
        public float Max_subit_dx_percent {
            get { return this.Entity.Max_subit_dx_percent; }
            set {
                if (this.Entity.Max_subit_dx_percent != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_subit_dx_percent = value;
                    this.SendPropertyChanged("Max_subit_dx_percent");
                }
            }
        }

        [DataMember]
        public float Max_subit_dx_percent_prev {
            get { return this.Entity.Max_subit_dx_percent_prev; }
            set {
                if (this.Entity.Max_subit_dx_percent_prev != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_subit_dx_percent_prev = value;
                    this.SendPropertyChanged("Max_subit_dx_percent_prev"); 
                }
            }
        }

        [DataMember]
        public float Max_subit_dx_percent_prev2 {
            get { return this.Entity.Max_subit_dx_percent_prev2; }
            set {
                if (this.Entity.Max_subit_dx_percent_prev2 != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_subit_dx_percent_prev2 = value;
                    this.SendPropertyChanged("Max_subit_dx_percent_prev2");
                }
            }
        }

        /// <summary>
        /// SubIterationsCount is not checked against Max_SubIterations, and neither is changed
        /// automatically.
        /// </summary>
        [DataMember]
        public int SubIterationsCount {
            get { return this.Entity.SubIterationsCount; }
            set {
                if (this.Entity.SubIterationsCount != value) {
                    this.SendPropertyChanging();
                    this.Entity.SubIterationsCount = value;
                    this.SendPropertyChanged("SubIterationsCount");
                }
            }
        }

        [DataMember]
        public int Max_SubIterations {
            get { return this.Entity.Max_SubIterations; }
            set {
                if (this.Entity.Max_SubIterations != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_SubIterations = value;
                    this.SendPropertyChanged("Max_SubIterations");
                }
            }
        }

        /// <summary>
        /// Max_subit_capacity_diff and Max_subit_capacity_percent are stored separately. Neither is
        /// computed from the other.
        /// </summary>
        [DataMember]
        public float Max_subit_capacity_diff {
            get { return this.Entity.Max_subit_capacity_diff; }
            set {
                if (this.Entity.Max_subit_capacity_diff != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_subit_capacity_diff = value;
                    this.SendPropertyChanged("Max_subit_capacity_diff");
                }
            }
        }

        [DataMember]
        public float Max_subit_capacity_percent {
            get { return this.Entity.Max_subit_capacity_percent; }
            set {
                if (this.Entity.Max_subit_capacity_percent != value) {
                    this.SendPropertyChanging();
                    this.Entity.Max_subit_capacity_percent = value;
                    this.SendPropertyChanged("Max_subit_capacity_percent");
                }
            }
        }

        /// <summary>
        /// DesiredSpeed and DesiredSpeedProgram are stored regardless of this int. The setter does
        /// not pick one of them or clear the other.
        /// </summary>
        [DataMember]
        public int DesiredSpeedMethod {
            get { return this.Entity.DesiredSpeedMethod; }
            set {
                if (this.Entity.DesiredSpeedMethod != value) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeedMethod = value;
                    this.SendPropertyChanged("DesiredSpeedMethod");
                }
            }
        }

        [DataMember]
        public float DesiredSpeed {
            get { return this.Entity.DesiredSpeed; }
            set {
                if (this.Entity.DesiredSpeed != value) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeed = value;
                    this.SendPropertyChanged("DesiredSpeed");
                }
            }
        }

        [DataMember]
        public float DesiredSpeedProgram {
            get { return this.Entity.DesiredSpeedProgram; }
            set {
                if (this.Entity.DesiredSpeedProgram != value) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeedProgram = value;
                    this.SendPropertyChanged("DesiredSpeedProgram"); 
                }
            }
        }

        /// <summary>
        /// Not recalculated from DesiredSpeed or Travel_distance_total. It holds the last value
        /// assigned.
        /// </summary>
        [DataMember]
        public float Travel_time_total_at_desired_speed {
            get { return this.Entity.Travel_time_total_at_desired_speed; }
            set {
                if (this.Entity.Travel_time_total_at_desired_speed != value) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_time_total_at_desired_speed = value;
                    this.SendPropertyChanged("Travel_time_total_at_desired_speed");
                }
            }
        }

        #endregion // Database Properties

        #region Parents

        /// <summary>
        /// Wrapper-level parent link, kept separately from Entity.Outputset. It has no DataMember
        /// attribute, so it is not serialized and is null after deserialization until it is
        /// assigned again.
        /// </summary>
        private Outputset _Outputset;

        /// <summary>
        /// Setting this re-links both layers. The wrapper moves between the parents'
        /// Output_site_vehicles sets, and the entity moves between their entities'
        /// Output_site_vehicles collections.
        /// </summary>
        public Outputset Outputset {
            get { return this._Outputset; }
            set {
                // Assigning the parent that is already stored is a no-op, with no events and no
                // collection changes.
                if (this._Outputset != value) {
                    this.SendPropertyChanging();
                    Outputset previousValue = this._Outputset;
                    // Detaching from the old parent happens only when there was one. On a first
                    // assignment the entity's own link is left as it was and checked against the
                    // new parent further down.
                    if (previousValue != null) {
                        // The entity link is cleared and the entity is removed from the old parent
                        // entity's collection first, before the wrapper-level link is touched.
                        this.Entity.Outputset = null;
                        previousValue.Entity.Output_site_vehicles.Remove(this.Entity);
                        // The field is cleared before this wrapper is removed from the old
                        // parent's set. During that removal, reads of Outputset already return
                        // null instead of the old parent.
                        this._Outputset = null;
                        previousValue.Output_site_vehicles.Remove(this);
                    }
                    // The new parent is stored before the adds below, so any read of Outputset
                    // during them returns the new parent. When the value is null, the wrapper ends
                    // up detached with both links cleared.
                    this._Outputset = value;
                    if (value != null) {
                        // Drops every wrapper in the new parent's set that wraps this same entity,
                        // including this one if present, so the set holds at most one wrapper per
                        // entity. For example, if a lazily loaded wrapper W1 for entity E is
                        // already there and a second wrapper W2 for E is assigned, W1 is removed
                        // and W2 is added.
                        value.Output_site_vehicles.RemoveWhere(o => o.Entity == Entity);
                        value.Output_site_vehicles.Add(this);
                        // The entity link is changed only when it differs. An entity that already
                        // points at the new parent entity, such as one loaded with that parent, is
                        // not added to the entity collection a second time.
                        if (this.Entity.Outputset != value.Entity) {
                            this.Entity.Outputset = value.Entity;
                            value.Entity.Output_site_vehicles.Add(this.Entity);
                        }
                    }
                    // Fired once, after both layers are consistent, including when the parent is
                    // set to null. PropertyChanging fired earlier with empty args.
                    SendPropertyChanged("Outputset");
                }
            }
        }

        #endregion // Parents

        #region Children

        /// <summary>
        /// Null means the children have not been loaded yet. Once the set exists, the getter never
        /// reloads, so entity children added later do not get wrappers through the getter.
        /// </summary>
        private HashSet<Output_site_vehicle_mc> _Output_site_vehicle_mcs;

        /// <summary>
        /// The serializer reads this getter, so serializing an instance also triggers the lazy
        /// load. The getter never returns null.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Output_site_vehicle_mc> Output_site_vehicle_mcs {
            get {
                // The set is assigned before the load runs for two reasons. The load reads the
                // field to find existing wrappers, and any re-entrant read of this property during
                // the load sees a non-null set and returns it instead of loading again.
                if (this._Output_site_vehicle_mcs == null) {
                    this._Output_site_vehicle_mcs = new HashSet<Output_site_vehicle_mc>();
                    this.LoadOutput_site_vehicle_mcs();
                    // New child collections are loaded in entirety.
                }
                return this._Output_site_vehicle_mcs;
            }
        }

        /// <summary>
        /// Wraps each entity child that has no wrapper yet. The set is filled only through each new
        /// child's Output_site_vehicle setter; this method never adds to it directly.
        /// </summary>
        private void LoadOutput_site_vehicle_mcs() {
            // With no entity there is nothing to load. The set stays empty but non-null, so the
            // getter will not try again later.
            if (this.Entity != null) {
                // Collects the entities already wrapped. When called from the getter the set is
                // brand new, so this list is empty and every entity child gets a wrapper.
                var currentEntities = this._Output_site_vehicle_mcs.Select(o => o.Entity).ToList();
                // ToList takes a snapshot, so the loop below does not enumerate the entity's child
                // collection while the parent assignments inside it run. Contains is a linear
                // search; for example, with entity children A, B and C where B is already wrapped,
                // wrappers are made only for A and C.
                var newEntities = this.Entity.Output_site_vehicle_mcs.Where(e => !currentEntities.Contains(e)).ToList();
                foreach (var e in newEntities) {
                    Output_site_vehicle_mc o = new Output_site_vehicle_mc(e);
                    // Assigning the parent is the single step that links the new wrapper into this
                    // object's set.
                    o.Output_site_vehicle = this;
                }
            }
        }

        /// <summary>
        /// Same effect as assigning obj.Output_site_vehicle directly. There is no null check, so a
        /// null obj throws NullReferenceException.
        /// </summary>
        public void AddOutput_site_vehicle_mc(Output_site_vehicle_mc obj) {
            obj.Output_site_vehicle = this;
        }

        #endregion // Children

        #region Base Methods

        /// <summary>
        /// Shared by both constructors and OnDeserializing. A null entity, whether passed in or
        /// defaulted, is replaced by a new one, so Entity is never left null here.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_site_vehicle entity = null) {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_site_vehicle();
        }

        /// <summary>
        /// The data contract serializer builds the object without running a constructor, so this
        /// callback, which runs before any member is set, is the only place the entity is created
        /// during deserialization. Without it, the first DataMember setter would throw on a null
        /// Entity.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context) { Initialize(entity: null); }

        #endregion // Base Methods

        #region Status Properties and Methods

        /// <summary>
        /// Internal so that other wrapper types, such as the old and new parent in the Outputset
        /// setter, can reach the raw entity. Assigning it raises no events and does not rewire the
        /// parent link or the child set, so every scalar property silently switches to the new
        /// entity's values.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_site_vehicle Entity {
            get { return entityOutput_site_vehicleInternal; }
            set { entityOutput_site_vehicleInternal = value; }
        }

        /// <summary>
        /// Builds the single PropertyChanging args object shared by all instances.
        /// PropertyChangingEventArgs has a read-only name, so sharing one object is harmless.
        /// </summary>
        static Output_site_vehicle() { emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty); }

        /// <summary>
        /// Carries String.Empty as its property name and is passed on every PropertyChanging event.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;

        /// <summary>
        /// Invocation list for PropertyChanging. Multicast delegates are immutable, so each add or
        /// remove replaces this field with a new delegate instead of changing the old one.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler propertyChanging;

        /// <summary>
        /// Handlers are added without a lock. The loop reads the current list, combines the new
        /// handler into it, and installs the result only if the field still holds the list that was
        /// read.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler handler;
                PropertyChangingEventHandler oldHandler;
                // When another thread changes the field between the read and the CompareExchange,
                // the exchange fails and the loop rebuilds from the newer list. For example, if
                // threads X and Y add at the same time and Y wins, X combines again with Y's list,
                // so both handlers end up registered.
                do {
                    oldHandler = this.propertyChanging;
                    handler = (PropertyChangingEventHandler)Delegate.Combine(oldHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.propertyChanging, handler, oldHandler) != oldHandler);
            }
            // Uses the same retry loop. Removing a handler that was never added, or removing null,
            // returns the same delegate, so the exchange succeeds without any change.
            remove {
                PropertyChangingEventHandler handler;
                PropertyChangingEventHandler oldHandler;
                do {
                    oldHandler = this.propertyChanging;
                    handler = (PropertyChangingEventHandler)Delegate.Remove(oldHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.propertyChanging, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Invocation list for PropertyChanged. It is replaced through the compare-and-swap loop
        /// below, in the same way as propertyChanging.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Same lock-free add and remove as PropertyChanging, applied to the propertyChanged field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler oldHandler;
                do {
                    oldHandler = this.propertyChanged;
                    handler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.propertyChanged, handler, oldHandler) != oldHandler);
            }
            remove {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler oldHandler;
                do {
                    oldHandler = this.propertyChanged;
                    handler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.propertyChanged, handler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Virtual, so a derived class can change how the notice is sent. Every setter in this
        /// class calls it before writing to the entity.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this.propertyChanging != null)) {
                this.propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike the changing notice, this allocates new args carrying the property name on each
        /// call. Listeners can therefore tell which property changed.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this.propertyChanged != null)) {
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
