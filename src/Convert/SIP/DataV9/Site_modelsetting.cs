/*
 * Wraps a project-database site model-settings entity in an object that reports changes and can be
 * serialized. Every scalar property reads and writes straight through to the one wrapped entity,
 * and a setter given a new value raises PropertyChanging, stores the value, then raises
 * PropertyChanged with the property name. The Site property keeps the link between this wrapper
 * and a Site wrapper consistent at two levels, the wrappers and their underlying entities. A
 * constructor or the deserialization callback must run Initialize before any property is used,
 * because every scalar accessor dereferences the entity.
 */
using AlroVex.SI.Entities.ProjectDB;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{

    /// <summary>
    /// IsReference keeps object identity in the data contract, so an instance reached twice in a
    /// graph is written once and restored as one shared object. Only DataMember properties are
    /// serialized; Site and Entity are not, so a deserialized instance starts with a fresh entity
    /// and no site link.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Site_modelsetting : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// One shared args object with an empty property name is passed for every PropertyChanging.
        /// Handlers learn that something is about to change but not which property; by the usual
        /// INotifyPropertyChanging convention, an empty name stands for the whole object.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        /// <summary>
        /// Backing entity that holds every scalar value; the wrapper keeps no copies of its own.
        /// Initialize sets it and Entity can replace it, and it must stay non-null because each
        /// scalar accessor reads it without a check.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Entities.ProjectDB.Site_modelsetting _entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Wrapper-level site link, held apart from the entity's own Site reference; only the Site
        /// setter brings the two into line.
        /// </summary>
        private Site _Site;

        /// <summary>
        /// Starts with a new, empty entity to wrap.
        /// </summary>
        public Site_modelsetting()
        {
            this.Initialize();
        }

        /// <summary>
        /// Wraps the given entity without copying it, so writes through this wrapper land in that
        /// same entity object; a null argument falls back to a new entity through Initialize.
        /// </summary>
        public Site_modelsetting(Entities.ProjectDB.Site_modelsetting entity)
        {
            this.Initialize(entity);
        }

        /// <summary>
        /// Assigning this swaps the whole backing store at once and raises no change events; after
        /// null is assigned, every later scalar property access throws a NullReferenceException.
        /// </summary>
        internal Entities.ProjectDB.Site_modelsetting Entity
        {
            get
            {
                return this._entity;
            }
            set
            {
                this._entity = value;
            }
        }

        /// <summary>
        /// Handlers live in a private delegate field that is updated without a lock, so
        /// subscriptions made from several threads at once don't overwrite each other.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler lhs;
                // The loop takes a snapshot, builds a combined delegate from it, and publishes it
                // only if the field still holds that snapshot; CompareExchange returns what it
                // found, so when another thread changed the field in between, rhs differs from lhs
                // and the loop retries on the newer list. Example: thread A reads list L, thread B
                // stores L+h2, A's exchange finds L+h2 instead of L and fails, and A retries and
                // stores L+h2+h1.
                PropertyChangingEventHandler rhs = this._propertyChanging;
                do
                {
                    lhs = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, (PropertyChangingEventHandler)System.Delegate.Combine(lhs, value), lhs);
                }
                while (rhs != lhs);
            }
            remove
            {
                PropertyChangingEventHandler lhs;
                // Same retry loop as add, but Delegate.Remove drops the last occurrence of the
                // handler; removing a handler that was never added leaves the list as it was, and
                // removing the only handler leaves the field null.
                PropertyChangingEventHandler rhs = this._propertyChanging;
                do
                {
                    lhs = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, (PropertyChangingEventHandler)System.Delegate.Remove(lhs, value), lhs);
                }
                while (rhs != lhs);
            }
        }

        /// <summary>
        /// Mirrors PropertyChanging with its own field and the same lock-free add and remove loops.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler lhs;
                PropertyChangedEventHandler rhs = this._propertyChanged;
                do
                {
                    lhs = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, (PropertyChangedEventHandler)System.Delegate.Combine(lhs, value), lhs);
                }
                while (rhs != lhs);
            }
            remove
            {
                PropertyChangedEventHandler lhs;
                PropertyChangedEventHandler rhs = this._propertyChanged;
                do
                {
                    lhs = rhs;
                    rhs = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, (PropertyChangedEventHandler)System.Delegate.Remove(lhs, value), lhs);
                }
                while (rhs != lhs);
            }
        }

        /// <summary>
        /// Called by each setter before the entity is written, so handlers still see the old value;
        /// the null check skips the call when nobody has subscribed.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Called after the entity holds the new value; unlike the changing event, it carries the
        /// property name and allocates new args on every call.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Key marks this as the identifying property for data-annotations consumers; the wrapper
        /// enforces no uniqueness and lets the id change like any other value.
        /// </summary>
        [DataMember(), System.ComponentModel.DataAnnotations.Key]
        public int Site_modelsetting_id
        {
            get
            {
                return this.Entity.Site_modelsetting_id;
            }
            set
            {
                // The setter compares with the stored value first, so assigning an equal value
                // raises neither event; every scalar property below follows this same pattern.
                if ((this.Entity.Site_modelsetting_id != value))
                {
                    // The order matters: changing fires while the entity still holds the old
                    // value, and changed fires only after the write.
                    this.SendPropertyChanging();
                    this.Entity.Site_modelsetting_id = value;
                    this.SendPropertyChanged("Site_modelsetting_id");
                }
            }
        }

        /// <summary>
        /// The Site setter below never writes this id, so assigning Site leaves it as it was.
        /// </summary>
        [DataMember()]
        public int Site_id
        {
            get
            {
                return this.Entity.Site_id;
            }
            set
            {
                if ((this.Entity.Site_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Site_id = value;
                    this.SendPropertyChanged("Site_id");
                }
            }
        }

        [DataMember()]
        public int Los_method
        {
            get
            {
                return this.Entity.Los_method;
            }
            set
            {
                if ((this.Entity.Los_method != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Los_method = value;
                    this.SendPropertyChanged("Los_method");
                }
            }
        }

        [DataMember()]
        public int Los_target
        {
            get
            {
                return this.Entity.Los_target;
            }
            set
            {
                if ((this.Entity.Los_target != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Los_target = value;
                    this.SendPropertyChanged("Los_target");
                }
            }
        }

        [DataMember()]
        public int Ped_los_method
        {
            get
            {
                return this.Entity.Ped_los_method;
            }
            set
            {
                if ((this.Entity.Ped_los_method != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Ped_los_method = value;
                    this.SendPropertyChanged("Ped_los_method");
                }
            }
        }

        [DataMember()]
        public int Ped_los_target
        {
            get
            {
                return this.Entity.Ped_los_target;
            }
            set
            {
                if ((this.Entity.Ped_los_target != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Ped_los_target = value;
                    this.SendPropertyChanged("Ped_los_target");
                }
            }
        }

        [DataMember()]
        public int Performance_measure
        {
            get
            {
                return this.Entity.Performance_measure;
            }
            set
            {
                if ((this.Entity.Performance_measure != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Performance_measure = value;
                    this.SendPropertyChanged("Performance_measure");
                }
            }
        }

        [DataMember()]
        public int Percentile_queue_option
        {
            get
            {
                return this.Entity.Percentile_queue_option;
            }
            set
            {
                if ((this.Entity.Percentile_queue_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Percentile_queue_option = value;
                    this.SendPropertyChanged("Percentile_queue_option");
                }
            }
        }

        [DataMember()]
        public int Percentile_queue
        {
            get
            {
                return this.Entity.Percentile_queue;
            }
            set
            {
                if ((this.Entity.Percentile_queue != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Percentile_queue = value;
                    this.SendPropertyChanged("Percentile_queue");
                }
            }
        }

        [DataMember()]
        public int Hours_per_year
        {
            get
            {
                return this.Entity.Hours_per_year;
            }
            set
            {
                if ((this.Entity.Hours_per_year != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Hours_per_year = value;
                    this.SendPropertyChanged("Hours_per_year");
                }
            }
        }

        /// <summary>
        /// Booleans compare by value, so only a real flip raises the events.
        /// </summary>
        [DataMember()]
        public bool Is_uturn_giveway
        {
            get
            {
                return this.Entity.Is_uturn_giveway;
            }
            set
            {
                if ((this.Entity.Is_uturn_giveway != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_uturn_giveway = value;
                    this.SendPropertyChanged("Is_uturn_giveway");
                }
            }
        }

        /// <summary>
        /// String != compares content, not reference, so assigning an equal string from another
        /// instance raises no events; null and an empty string count as different values.
        /// </summary>
        [DataMember()]
        public string Calibration_note
        {
            get
            {
                return this.Entity.Calibration_note;
            }
            set
            {
                if ((this.Entity.Calibration_note != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Calibration_note = value;
                    this.SendPropertyChanged("Calibration_note");
                }
            }
        }

        [DataMember()]
        public int Reduct_opposing_flow_rate_level
        {
            get
            {
                return this.Entity.Reduct_opposing_flow_rate_level;
            }
            set
            {
                if ((this.Entity.Reduct_opposing_flow_rate_level != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Reduct_opposing_flow_rate_level = value;
                    this.SendPropertyChanged("Reduct_opposing_flow_rate_level");
                }
            }
        }

        /// <summary>
        /// Floats are compared exactly, so a value that differs only in its last bit counts as a
        /// change. NaN never equals itself, so assigning NaN raises both events every time, even
        /// when NaN is already stored.
        /// </summary>
        [DataMember()]
        public float Major_road_turn_flow_factor
        {
            get
            {
                return this.Entity.Major_road_turn_flow_factor;
            }
            set
            {
                if ((this.Entity.Major_road_turn_flow_factor != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Major_road_turn_flow_factor = value;
                    this.SendPropertyChanged("Major_road_turn_flow_factor");
                }
            }
        }

        [DataMember()]
        public int Gap_acceptance_capacity
        {
            get
            {
                return this.Entity.Gap_acceptance_capacity;
            }
            set
            {
                if ((this.Entity.Gap_acceptance_capacity != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gap_acceptance_capacity = value;
                    this.SendPropertyChanged("Gap_acceptance_capacity");
                }
            }
        }

        [DataMember()]
        public int Gap_acceptance_capacity_opposing_ped
        {
            get
            {
                return this.Entity.Gap_acceptance_capacity_opposing_ped;
            }
            set
            {
                if ((this.Entity.Gap_acceptance_capacity_opposing_ped != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gap_acceptance_capacity_opposing_ped = value;
                    this.SendPropertyChanged("Gap_acceptance_capacity_opposing_ped");
                }
            }
        }

        [DataMember()]
        public int Gap_acceptance_hvmethod
        {
            get
            {
                return this.Entity.Gap_acceptance_hvmethod;
            }
            set
            {
                if ((this.Entity.Gap_acceptance_hvmethod != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gap_acceptance_hvmethod = value;
                    this.SendPropertyChanged("Gap_acceptance_hvmethod");
                }
            }
        }

        [DataMember()]
        public int Rou_capacity_model
        {
            get
            {
                return this.Entity.Rou_capacity_model;
            }
            set
            {
                if ((this.Entity.Rou_capacity_model != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_capacity_model = value;
                    this.SendPropertyChanged("Rou_capacity_model");
                }
            }
        }

        [DataMember()]
        public int Rou_los_method
        {
            get
            {
                return this.Entity.Rou_los_method;
            }
            set
            {
                if ((this.Entity.Rou_los_method != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_los_method = value;
                    this.SendPropertyChanged("Rou_los_method");
                }
            }
        }

        [DataMember()]
        public bool Rou_hcm_2010_od_pattern_effects_included
        {
            get
            {
                return this.Entity.Rou_hcm_2010_od_pattern_effects_included;
            }
            set
            {
                if ((this.Entity.Rou_hcm_2010_od_pattern_effects_included != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_hcm_2010_od_pattern_effects_included = value;
                    this.SendPropertyChanged("Rou_hcm_2010_od_pattern_effects_included");
                }
            }
        }

        [DataMember()]
        public bool Rou_hcm_2015_od_pattern_effects_included
        {
            get
            {
                return this.Entity.Rou_hcm_2015_od_pattern_effects_included;
            }
            set
            {
                if ((this.Entity.Rou_hcm_2015_od_pattern_effects_included != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_hcm_2015_od_pattern_effects_included = value;
                    this.SendPropertyChanged("Rou_hcm_2015_od_pattern_effects_included");
                }
            }
        }

        /// <summary>
        /// Each of these boolean flags is stored on its own; setting one does not clear the others,
        /// and nothing here keeps them mutually exclusive.
        /// </summary>
        [DataMember()]
        public bool Rou_fhwa_2000_model_applied
        {
            get
            {
                return this.Entity.Rou_fhwa_2000_model_applied;
            }
            set
            {
                if ((this.Entity.Rou_fhwa_2000_model_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_fhwa_2000_model_applied = value;
                    this.SendPropertyChanged("Rou_fhwa_2000_model_applied");
                }
            }
        }

        [DataMember()]
        public bool Rou_fhwa_2000_urban_compact_applied
        {
            get
            {
                return this.Entity.Rou_fhwa_2000_urban_compact_applied;
            }
            set
            {
                if ((this.Entity.Rou_fhwa_2000_urban_compact_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_fhwa_2000_urban_compact_applied = value;
                    this.SendPropertyChanged("Rou_fhwa_2000_urban_compact_applied");
                }
            }
        }

        [DataMember()]
        public bool Rou_hcm_2000_model_applied
        {
            get
            {
                return this.Entity.Rou_hcm_2000_model_applied;
            }
            set
            {
                if ((this.Entity.Rou_hcm_2000_model_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_hcm_2000_model_applied = value;
                    this.SendPropertyChanged("Rou_hcm_2000_model_applied");
                }
            }
        }

        [DataMember()]
        public bool Rou_naasra_1986_model_applied
        {
            get
            {
                return this.Entity.Rou_naasra_1986_model_applied;
            }
            set
            {
                if ((this.Entity.Rou_naasra_1986_model_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_naasra_1986_model_applied = value;
                    this.SendPropertyChanged("Rou_naasra_1986_model_applied");
                }
            }
        }

        [DataMember()]
        public bool Is_ped_cost_included
        {
            get
            {
                return this.Entity.Is_ped_cost_included;
            }
            set
            {
                if ((this.Entity.Is_ped_cost_included != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_ped_cost_included = value;
                    this.SendPropertyChanged("Is_ped_cost_included");
                }
            }
        }

        /// <summary>
        /// Same exact float comparison as the other float properties; no range is checked, so
        /// negative values are stored as given.
        /// </summary>
        [DataMember()]
        public float Ped_average_income
        {
            get
            {
                return this.Entity.Ped_average_income;
            }
            set
            {
                if ((this.Entity.Ped_average_income != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Ped_average_income = value;
                    this.SendPropertyChanged("Ped_average_income");
                }
            }
        }

        [DataMember()]
        public float Ped_time_value_factor
        {
            get
            {
                return this.Entity.Ped_time_value_factor;
            }
            set
            {
                if ((this.Entity.Ped_time_value_factor != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Ped_time_value_factor = value;
                    this.SendPropertyChanged("Ped_time_value_factor");
                }
            }
        }

        [DataMember()]
        public bool Shortlane_queue_storage_ratio_incl
        {
            get
            {
                return this.Entity.Shortlane_queue_storage_ratio_incl;
            }
            set
            {
                if ((this.Entity.Shortlane_queue_storage_ratio_incl != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Shortlane_queue_storage_ratio_incl = value;
                    this.SendPropertyChanged("Shortlane_queue_storage_ratio_incl");
                }
            }
        }

        [DataMember()]
        public float Platoon_front_factor
        {
            get
            {
                return this.Entity.Platoon_front_factor;
            }
            set
            {
                if ((this.Entity.Platoon_front_factor != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Platoon_front_factor = value;
                    this.SendPropertyChanged("Platoon_front_factor");
                }
            }
        }

        [DataMember()]
        public bool Platoon_disp_applied
        {
            get
            {
                return this.Entity.Platoon_disp_applied;
            }
            set
            {
                if ((this.Entity.Platoon_disp_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Platoon_disp_applied = value;
                    this.SendPropertyChanged("Platoon_disp_applied");
                }
            }
        }

        /// <summary>
        /// The min and max values are stored independently; no setter checks that min stays at or
        /// below max, or that the distance pair is ordered.
        /// </summary>
        [DataMember()]
        public float Platoon_disp_factor_min
        {
            get
            {
                return this.Entity.Platoon_disp_factor_min;
            }
            set
            {
                if ((this.Entity.Platoon_disp_factor_min != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Platoon_disp_factor_min = value;
                    this.SendPropertyChanged("Platoon_disp_factor_min");
                }
            }
        }

        [DataMember()]
        public float Platoon_disp_factor_max
        {
            get
            {
                return this.Entity.Platoon_disp_factor_max;
            }
            set
            {
                if ((this.Entity.Platoon_disp_factor_max != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Platoon_disp_factor_max = value;
                    this.SendPropertyChanged("Platoon_disp_factor_max");
                }
            }
        }

        [DataMember()]
        public float Platoon_disp_distance_min
        {
            get
            {
                return this.Entity.Platoon_disp_distance_min;
            }
            set
            {
                if ((this.Entity.Platoon_disp_distance_min != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Platoon_disp_distance_min = value;
                    this.SendPropertyChanged("Platoon_disp_distance_min");
                }
            }
        }

        [DataMember()]
        public float Platoon_disp_distance_max
        {
            get
            {
                return this.Entity.Platoon_disp_distance_max;
            }
            set
            {
                if ((this.Entity.Platoon_disp_distance_max != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Platoon_disp_distance_max = value;
                    this.SendPropertyChanged("Platoon_disp_distance_max");
                }
            }
        }

        [DataMember()]
        public float Platoon_disp_n
        {
            get
            {
                return this.Entity.Platoon_disp_n;
            }
            set
            {
                if ((this.Entity.Platoon_disp_n != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Platoon_disp_n = value;
                    this.SendPropertyChanged("Platoon_disp_n");
                }
            }
        }

        /// <summary>
        /// Last scalar setting, with the same exact-compare, changing, write, changed sequence as
        /// the others.
        /// </summary>
        [DataMember()]
        public float Midblock_eff_det_zone_len
        {
            get
            {
                return this.Entity.Midblock_eff_det_zone_len;
            }
            set
            {
                if ((this.Entity.Midblock_eff_det_zone_len != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Midblock_eff_det_zone_len = value;
                    this.SendPropertyChanged("Midblock_eff_det_zone_len");
                }
            }
        }

        /// <summary>
        /// Navigation to the owning site, kept out of the data contract. Its setter keeps four
        /// links in line: this wrapper's _Site, the site wrapper's Site_modelsettings collection,
        /// this entity's Site reference and the site entity's Site_modelsettings collection.
        /// </summary>
        public Site Site
        {
            get
            {
                return this._Site;
            }
            set
            {
                // Assigning the site already held does nothing and raises no events.
                if ((this._Site != value))
                {
                    this.SendPropertyChanging();
                    Site previousValue = this._Site;
                    bool loadedPreviousValue = previousValue != null;
                    // Detaches from the old site first, on both the entity side and the wrapper
                    // side, so no old collection still lists this setting after a move. Example:
                    // moving from S1 to S2 removes this entity from S1.Entity.Site_modelsettings
                    // and this wrapper from S1.Site_modelsettings before S2 is touched.
                    if (loadedPreviousValue)
                    {
                        this.Entity.Site = null;
                        previousValue.Entity.Site_modelsettings.Remove(this.Entity);
                        this._Site = null;
                        previousValue.Site_modelsettings.Remove(this);
                    }
                    this._Site = value;
                    // Despite its name, this only tests whether a site was given; assigning null
                    // stops after the detach above, leaves both links empty, and still raises
                    // PropertyChanged.
                    bool hasEntityChanged = (value != null);
                    if (hasEntityChanged)
                    {
                        // Drops any other wrapper around this same entity before adding this one,
                        // so the site's collection doesn't end up with two wrappers for one
                        // entity; if this wrapper was already present, it is removed and added
                        // back.
                        value.Site_modelsettings.RemoveWhere(o => o.Entity == Entity);
                        value.Site_modelsettings.Add(this);
                        // The entity side is written only when it doesn't already point at the
                        // site's entity. Example: a wrapper built around an entity already linked
                        // to S, with _Site still null, gets _Site set and joins S's wrapper
                        // collection, while the entity links stay untouched.
                        bool entityChanged = (this.Entity.Site != (value.Entity));
                        if (entityChanged)
                        {
                            this.Entity.Site = value.Entity;
                            value.Entity.Site_modelsettings.Add(this.Entity);
                        }
                    }
                    // One PropertyChanged covers the whole move, even when it went from one site
                    // straight to another.
                    this.SendPropertyChanged("Site");
                }
            }
        }

        /// <summary>
        /// Shared by both constructors and the deserialization hook; a null or omitted argument
        /// yields a new empty entity, otherwise the given one is wrapped as is. It leaves _Site
        /// alone.
        /// </summary>
        private void Initialize(Entities.ProjectDB.Site_modelsetting entity = null)
        {
            this.Entity = (entity ?? new Entities.ProjectDB.Site_modelsetting());
        }

        /// <summary>
        /// The data contract serializer builds the object without running a constructor, so this
        /// callback creates the entity before the DataMember setters run; without it, each setter
        /// would dereference a null entity. EditorBrowsable hides the method from code completion.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

    }

}
