/*
 * Wraps one ResourcesDB site model-setting entity in a data-contract object that raises change
 * notifications, so it can be serialized and bound without copying the entity's values. Every
 * scalar property reads and writes straight through to the wrapped Entity, so the wrapper holds no
 * copy of that state. Setters compare first and only raise PropertyChanging, then store, then
 * raise PropertyChanged when the value really differs. The Model property is the one piece of
 * state kept in the wrapper. Its setter keeps the wrapper-level and entity-level parent links and
 * child collections in step on both the old and the new owner.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using SIEntities = AlroVex.SI.Entities;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference makes the data contract serializer write a shared instance once and refer back
    /// to it. This lets a setting reached both from its Model and from elsewhere come back as one
    /// object.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Model_site_modelsetting : INotifyPropertyChanging, INotifyPropertyChanged
    {

        #region Serialization events handling

        /// <summary>
        /// The data contract serializer creates instances without running a constructor, so without
        /// this hook Entity would be null. Every DataMember setter called while reading would then
        /// fail when it touches Entity.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // Runs before any member values are applied, giving the incoming property values a
            // fresh entity to land in.
            Initialize();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The single place Entity is assigned, shared by both constructors and the deserialization
        /// hook. With no argument or a null argument it falls back to a new, empty entity, so
        /// Entity is never null after construction.
        /// </summary>
        private void Initialize(SIEntities.ResourcesDB.Model_site_modelsetting entity = null)
        {
            Entity = entity ?? new SIEntities.ResourcesDB.Model_site_modelsetting();
        }

        /// <summary>
        /// Creates a wrapper around a brand new, detached entity.
        /// </summary>
        public Model_site_modelsetting()
        {
            Initialize();
        }

        /// <summary>
        /// Adopts an existing entity rather than copying it. Later writes through this wrapper
        /// change that same entity object, and a null argument behaves like the parameterless
        /// constructor.
        /// </summary>
        public Model_site_modelsetting(SIEntities.ResourcesDB.Model_site_modelsetting entity)
        {
            Initialize(entity);
        }

        #endregion

        #region Auto properties

        /// <summary>
        /// Backing store for every DataMember property below. It is not itself a data member, so
        /// its values travel only through the forwarding properties. The private setter keeps
        /// Initialize as the only way to replace it.
        /// </summary>
        internal SIEntities.ResourcesDB.Model_site_modelsetting Entity { get; private set; }

        #endregion

        #region Event handling

        /// <summary>
        /// One shared instance is reused for every PropertyChanging event. Its empty name tells
        /// listeners that the specific property is not identified, and reusing it avoids an
        /// allocation per change.
        /// </summary>
        private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by each setter before the entity is modified, so listeners still see the old
        /// value while handling the event. Derived classes can override it to add behavior.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        /// <summary>
        /// Unlike the changing event, this one carries the property name, so listeners can tell
        /// which value changed. A new args object is allocated on each call.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Properties

        /// <summary>
        /// The Key attribute marks this as the identifying value for DataAnnotations-aware
        /// consumers. Changing it here only rewrites the entity's field and does not re-key any
        /// related rows.
        /// </summary>
        [DataMember]
        [Key]
        public int Model_site_modelsetting_id
        {
            get
            {
                return Entity.Model_site_modelsetting_id;
            }
            set
            {
                // The inequality guard makes assigning the current value a no-op with no events
                // raised. Every scalar setter below follows this same compare, notify, store,
                // notify pattern.
                if (Entity.Model_site_modelsetting_id != value)
                {
                    // The order matters: changing fires before the write and changed fires after
                    // it. Reversing them would give changing-listeners the new value.
                    SendPropertyChanging();
                    Entity.Model_site_modelsetting_id = value;
                    SendPropertyChanged("Model_site_modelsetting_id");
                }
            }
        }

        /// <summary>
        /// This changes only the entity's foreign-key number. It does not move the setting between
        /// Model collections; that relinking happens only in the Model property setter.
        /// </summary>
        [DataMember]
        public int Model_id
        {
            get
            {
                return Entity.Model_id;
            }
            set
            {
                if (Entity.Model_id != value)
                {
                    SendPropertyChanging();
                    Entity.Model_id = value;
                    SendPropertyChanged("Model_id");
                }
            }
        }

        /// <summary>
        /// An integer code stored as given, with no range check in this wrapper, so any int value
        /// reaches the entity.
        /// </summary>
        [DataMember]
        public int Los_method
        {
            get
            {
                return Entity.Los_method;
            }
            set
            {
                if (Entity.Los_method != value)
                {
                    SendPropertyChanging();
                    Entity.Los_method = value;
                    SendPropertyChanged("Los_method");
                }
            }
        }

        [DataMember]
        public int Los_target
        {
            get
            {
                return Entity.Los_target;
            }
            set
            {
                if (Entity.Los_target != value)
                {
                    SendPropertyChanging();
                    Entity.Los_target = value;
                    SendPropertyChanged("Los_target");
                }
            }
        }

        /// <summary>
        /// Same forwarding pattern as the vehicle fields above, applied to the pedestrian-related
        /// code.
        /// </summary>
        [DataMember]
        public int Ped_los_method
        {
            get
            {
                return Entity.Ped_los_method;
            }
            set
            {
                if (Entity.Ped_los_method != value)
                {
                    SendPropertyChanging();
                    Entity.Ped_los_method = value;
                    SendPropertyChanged("Ped_los_method");
                }
            }
        }

        [DataMember]
        public int Ped_los_target
        {
            get
            {
                return Entity.Ped_los_target;
            }
            set
            {
                if (Entity.Ped_los_target != value)
                {
                    SendPropertyChanging();
                    Entity.Ped_los_target = value;
                    SendPropertyChanged("Ped_los_target");
                }
            }
        }

        [DataMember]
        public int Performance_measure
        {
            get
            {
                return Entity.Performance_measure;
            }
            set
            {
                if (Entity.Performance_measure != value)
                {
                    SendPropertyChanging();
                    Entity.Performance_measure = value;
                    SendPropertyChanged("Performance_measure");
                }
            }
        }

        [DataMember]
        public int Percentile_queue_option
        {
            get
            {
                return Entity.Percentile_queue_option;
            }
            set
            {
                if (Entity.Percentile_queue_option != value)
                {
                    SendPropertyChanging();
                    Entity.Percentile_queue_option = value;
                    SendPropertyChanged("Percentile_queue_option");
                }
            }
        }

        [DataMember]
        public int Percentile_queue
        {
            get
            {
                return Entity.Percentile_queue;
            }
            set
            {
                if (Entity.Percentile_queue != value)
                {
                    SendPropertyChanging();
                    Entity.Percentile_queue = value;
                    SendPropertyChanged("Percentile_queue");
                }
            }
        }

        /// <summary>
        /// Any int, including zero or negative, is accepted and stored unchanged.
        /// </summary>
        [DataMember]
        public int Hours_per_year
        {
            get
            {
                return Entity.Hours_per_year;
            }
            set
            {
                if (Entity.Hours_per_year != value)
                {
                    SendPropertyChanging();
                    Entity.Hours_per_year = value;
                    SendPropertyChanged("Hours_per_year");
                }
            }
        }

        /// <summary>
        /// For bools the guard means toggling to the same state raises nothing, so listeners only
        /// see real flips.
        /// </summary>
        [DataMember]
        public bool Is_uturn_giveway
        {
            get
            {
                return Entity.Is_uturn_giveway;
            }
            set
            {
                if (Entity.Is_uturn_giveway != value)
                {
                    SendPropertyChanging();
                    Entity.Is_uturn_giveway = value;
                    SendPropertyChanged("Is_uturn_giveway");
                }
            }
        }

        /// <summary>
        /// The only reference-typed scalar here. The string inequality operator compares contents,
        /// so assigning an equal but distinct string raises no events. Null and the empty string
        /// count as different values, so switching between them does raise events.
        /// </summary>
        [DataMember]
        public string Resource_calibration_note
        {
            get
            {
                return Entity.Resource_calibration_note;
            }
            set
            {
                // Null is accepted here and stored as is.
                if (Entity.Resource_calibration_note != value)
                {
                    SendPropertyChanging();
                    Entity.Resource_calibration_note = value;
                    SendPropertyChanged("Resource_calibration_note");
                }
            }
        }

        [DataMember]
        public int Reduct_opposing_flow_rate_level
        {
            get
            {
                return Entity.Reduct_opposing_flow_rate_level;
            }
            set
            {
                if (Entity.Reduct_opposing_flow_rate_level != value)
                {
                    SendPropertyChanging();
                    Entity.Reduct_opposing_flow_rate_level = value;
                    SendPropertyChanged("Reduct_opposing_flow_rate_level");
                }
            }
        }

        /// <summary>
        /// Float comparison is exact. A value differing only in the last bit counts as a change,
        /// and because NaN is never equal to itself, assigning NaN again raises both events every
        /// time.
        /// </summary>
        [DataMember]
        public float Major_road_turn_flow_factor
        {
            get
            {
                return Entity.Major_road_turn_flow_factor;
            }
            set
            {
                if (Entity.Major_road_turn_flow_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Major_road_turn_flow_factor = value;
                    SendPropertyChanged("Major_road_turn_flow_factor");
                }
            }
        }

        [DataMember]
        public int Gap_acceptance_capacity
        {
            get
            {
                return Entity.Gap_acceptance_capacity;
            }
            set
            {
                if (Entity.Gap_acceptance_capacity != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_acceptance_capacity = value;
                    SendPropertyChanged("Gap_acceptance_capacity");
                }
            }
        }

        [DataMember]
        public int Gap_acceptance_capacity_opposing_ped
        {
            get
            {
                return Entity.Gap_acceptance_capacity_opposing_ped;
            }
            set
            {
                if (Entity.Gap_acceptance_capacity_opposing_ped != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_acceptance_capacity_opposing_ped = value;
                    SendPropertyChanged("Gap_acceptance_capacity_opposing_ped");
                }
            }
        }

        [DataMember]
        public int Gap_acceptance_hvmethod
        {
            get
            {
                return Entity.Gap_acceptance_hvmethod;
            }
            set
            {
                if (Entity.Gap_acceptance_hvmethod != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_acceptance_hvmethod = value;
                    SendPropertyChanged("Gap_acceptance_hvmethod");
                }
            }
        }

        [DataMember]
        public int Rou_capacity_model
        {
            get
            {
                return Entity.Rou_capacity_model;
            }
            set
            {
                if (Entity.Rou_capacity_model != value)
                {
                    SendPropertyChanging();
                    Entity.Rou_capacity_model = value;
                    SendPropertyChanged("Rou_capacity_model");
                }
            }
        }

        [DataMember]
        public int Rou_los_method
        {
            get
            {
                return Entity.Rou_los_method;
            }
            set
            {
                if (Entity.Rou_los_method != value)
                {
                    SendPropertyChanging();
                    Entity.Rou_los_method = value;
                    SendPropertyChanged("Rou_los_method");
                }
            }
        }

        /// <summary>
        /// The flags in this group are stored independently, and this wrapper applies no rule that
        /// only one of them may be true.
        /// </summary>
        [DataMember]
        public bool Rou_hcm_2010_od_pattern_effects_included
        {
            get
            {
                return Entity.Rou_hcm_2010_od_pattern_effects_included;
            }
            set
            {
                if (Entity.Rou_hcm_2010_od_pattern_effects_included != value)
                {
                    SendPropertyChanging();
                    Entity.Rou_hcm_2010_od_pattern_effects_included = value;
                    SendPropertyChanged("Rou_hcm_2010_od_pattern_effects_included");
                }
            }
        }

        [DataMember]
        public bool Rou_hcm_2015_od_pattern_effects_included
        {
            get
            {
                return Entity.Rou_hcm_2015_od_pattern_effects_included;
            }
            set
            {
                if (Entity.Rou_hcm_2015_od_pattern_effects_included != value)
                {
                    SendPropertyChanging();
                    Entity.Rou_hcm_2015_od_pattern_effects_included = value;
                    SendPropertyChanged("Rou_hcm_2015_od_pattern_effects_included");
                }
            }
        }

        [DataMember]
        public bool Rou_fhwa_2000_model_applied
        {
            get
            {
                return Entity.Rou_fhwa_2000_model_applied;
            }
            set
            {
                if (Entity.Rou_fhwa_2000_model_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Rou_fhwa_2000_model_applied = value;
                    SendPropertyChanged("Rou_fhwa_2000_model_applied");
                }
            }
        }

        [DataMember]
        public bool Rou_fhwa_2000_urban_compact_applied
        {
            get
            {
                return Entity.Rou_fhwa_2000_urban_compact_applied;
            }
            set
            {
                if (Entity.Rou_fhwa_2000_urban_compact_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Rou_fhwa_2000_urban_compact_applied = value;
                    SendPropertyChanged("Rou_fhwa_2000_urban_compact_applied");
                }
            }
        }

        [DataMember]
        public bool Rou_hcm_2000_model_applied
        {
            get
            {
                return Entity.Rou_hcm_2000_model_applied;
            }
            set
            {
                if (Entity.Rou_hcm_2000_model_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Rou_hcm_2000_model_applied = value;
                    SendPropertyChanged("Rou_hcm_2000_model_applied");
                }
            }
        }

        [DataMember]
        public bool Rou_naasra_1986_model_applied
        {
            get
            {
                return Entity.Rou_naasra_1986_model_applied;
            }
            set
            {
                if (Entity.Rou_naasra_1986_model_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Rou_naasra_1986_model_applied = value;
                    SendPropertyChanged("Rou_naasra_1986_model_applied");
                }
            }
        }

        [DataMember]
        public bool Is_ped_cost_included
        {
            get
            {
                return Entity.Is_ped_cost_included;
            }
            set
            {
                if (Entity.Is_ped_cost_included != value)
                {
                    SendPropertyChanging();
                    Entity.Is_ped_cost_included = value;
                    SendPropertyChanged("Is_ped_cost_included");
                }
            }
        }

        [DataMember]
        public float Ped_average_income
        {
            get
            {
                return Entity.Ped_average_income;
            }
            set
            {
                if (Entity.Ped_average_income != value)
                {
                    SendPropertyChanging();
                    Entity.Ped_average_income = value;
                    SendPropertyChanged("Ped_average_income");
                }
            }
        }

        [DataMember]
        public float Ped_time_value_factor
        {
            get
            {
                return Entity.Ped_time_value_factor;
            }
            set
            {
                if (Entity.Ped_time_value_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Ped_time_value_factor = value;
                    SendPropertyChanged("Ped_time_value_factor");
                }
            }
        }

        [DataMember]
        public bool Shortlane_queue_storage_ratio_incl
        {
            get
            {
                return Entity.Shortlane_queue_storage_ratio_incl;
            }
            set
            {
                if (Entity.Shortlane_queue_storage_ratio_incl != value)
                {
                    SendPropertyChanging();
                    Entity.Shortlane_queue_storage_ratio_incl = value;
                    SendPropertyChanged("Shortlane_queue_storage_ratio_incl");
                }
            }
        }

        [DataMember]
        public float Platoon_front_factor
        {
            get
            {
                return Entity.Platoon_front_factor;
            }
            set
            {
                if (Entity.Platoon_front_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Platoon_front_factor = value;
                    SendPropertyChanged("Platoon_front_factor");
                }
            }
        }

        [DataMember]
        public bool Platoon_disp_applied
        {
            get
            {
                return Entity.Platoon_disp_applied;
            }
            set
            {
                if (Entity.Platoon_disp_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Platoon_disp_applied = value;
                    SendPropertyChanged("Platoon_disp_applied");
                }
            }
        }

        /// <summary>
        /// The minimum and maximum are stored separately with no ordering check, so a min above the
        /// max reaches the entity unchanged.
        /// </summary>
        [DataMember]
        public float Platoon_disp_factor_min
        {
            get
            {
                return Entity.Platoon_disp_factor_min;
            }
            set
            {
                if (Entity.Platoon_disp_factor_min != value)
                {
                    SendPropertyChanging();
                    Entity.Platoon_disp_factor_min = value;
                    SendPropertyChanged("Platoon_disp_factor_min");
                }
            }
        }

        [DataMember]
        public float Platoon_disp_factor_max
        {
            get
            {
                return Entity.Platoon_disp_factor_max;
            }
            set
            {
                if (Entity.Platoon_disp_factor_max != value)
                {
                    SendPropertyChanging();
                    Entity.Platoon_disp_factor_max = value;
                    SendPropertyChanged("Platoon_disp_factor_max");
                }
            }
        }

        [DataMember]
        public float Platoon_disp_distance_min
        {
            get
            {
                return Entity.Platoon_disp_distance_min;
            }
            set
            {
                if (Entity.Platoon_disp_distance_min != value)
                {
                    SendPropertyChanging();
                    Entity.Platoon_disp_distance_min = value;
                    SendPropertyChanged("Platoon_disp_distance_min");
                }
            }
        }

        [DataMember]
        public float Platoon_disp_distance_max
        {
            get
            {
                return Entity.Platoon_disp_distance_max;
            }
            set
            {
                if (Entity.Platoon_disp_distance_max != value)
                {
                    SendPropertyChanging();
                    Entity.Platoon_disp_distance_max = value;
                    SendPropertyChanged("Platoon_disp_distance_max");
                }
            }
        }

        [DataMember]
        public float Platoon_disp_n
        {
            get
            {
                return Entity.Platoon_disp_n;
            }
            set
            {
                if (Entity.Platoon_disp_n != value)
                {
                    SendPropertyChanging();
                    Entity.Platoon_disp_n = value;
                    SendPropertyChanged("Platoon_disp_n");
                }
            }
        }

        /// <summary>
        /// Same exact float comparison as the other float properties.
        /// </summary>
        [DataMember]
        public float Midblock_eff_det_zone_len
        {
            get
            {
                return Entity.Midblock_eff_det_zone_len;
            }
            set
            {
                if (Entity.Midblock_eff_det_zone_len != value)
                {
                    SendPropertyChanging();
                    Entity.Midblock_eff_det_zone_len = value;
                    SendPropertyChanged("Midblock_eff_det_zone_len");
                }
            }
        }

        [DataMember]
        public bool Is_hcm6_extended_applied
        {
            get
            {
                return Entity.Is_hcm6_extended_applied;
            }
            set
            {
                if (Entity.Is_hcm6_extended_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Is_hcm6_extended_applied = value;
                    SendPropertyChanged("Is_hcm6_extended_applied");
                }
            }
        }

        [DataMember]
        public bool Shortlane_upstream_delay_stops_included
        {
            get
            {
                return Entity.Shortlane_upstream_delay_stops_included;
            }
            set
            {
                if (Entity.Shortlane_upstream_delay_stops_included != value)
                {
                    SendPropertyChanging();
                    Entity.Shortlane_upstream_delay_stops_included = value;
                    SendPropertyChanged("Shortlane_upstream_delay_stops_included");
                }
            }
        }

        /// <summary>
        /// Wrapper-level parent reference. It is not a data member, so it is not serialized by the
        /// data contract serializer and is null after deserialization until something assigns it.
        /// </summary>
        private Model _Model;
        /// <summary>
        /// Setting this relinks the setting on two layers: the wrapper's Model_site_modelsettings
        /// collections and the underlying entities' Model reference and collection. Assigning null
        /// detaches from the current owner on both layers.
        /// </summary>
        public Model Model
        {
            get
            {
                return _Model;
            }
            set
            {
                // Reference inequality, so reassigning the same Model object does nothing and
                // raises no events.
                if (_Model != value)
                {
                    SendPropertyChanging();
                    Model previousValue = _Model;
                    // Only an existing owner needs to be detached. On the first assignment the
                    // detach block is skipped entirely.
                    bool isHolding = previousValue != null;
                    if (isHolding)
                    {
                        // The entity-side link is cleared first, then the old owner's entity
                        // collection drops this entity. The old owner's entities no longer
                        // reference this row.
                        Entity.Model = null;
                        previousValue.Entity.Model_site_modelsettings.Remove(Entity);
                        // The wrapper field is cleared before the old owner's wrapper collection
                        // removes this object, so at that moment this setting already reports no
                        // Model.
                        _Model = null;
                        previousValue.Model_site_modelsettings.Remove(this);
                    }
                    // The new owner is recorded before it is added to its collection, so while
                    // that add runs this object already reports the new Model.
                    _Model = value;
                    if (value != null)
                    {
                        // The wrapper-level add always happens for a non-null value. The
                        // entity-level add below is conditional.
                        value.Model_site_modelsettings.Add(this);
                        // This skips re-linking when the entity already points at the new owner's
                        // entity. Example: a setting wrapped around an entity already attached to
                        // model entity E, with _Model still null, is assigned a Model whose Entity
                        // is E. The wrapper list gains this object, but E's collection is not
                        // touched, so the entity is not added twice. After a detach above,
                        // Entity.Model is null, so this test is true whenever the new owner has a
                        // non-null entity.
                        bool isHoldingForeign = Entity.Model != value.Entity;
                        if (isHoldingForeign)
                        {
                            // The entity's parent reference and the parent entity's collection are
                            // updated together, so both ends of the entity relation agree.
                            Entity.Model = value.Entity;
                            value.Entity.Model_site_modelsettings.Add(Entity);
                        }
                    }
                    // Raised only after both layers are consistent, so handlers reading Model or
                    // the collections see the finished state.
                    SendPropertyChanged("Model");
                }
            }
        }

        #endregion

    }
}
