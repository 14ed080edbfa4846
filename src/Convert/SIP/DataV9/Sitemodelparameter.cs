/*
 * Wraps a database entity holding a site's model parameters and exposes each of its columns as a
 * property that reads and writes straight through to that entity. Any write that actually changes
 * a value raises PropertyChanging before it and PropertyChanged after it. The wrapper also keeps a
 * link to a Site wrapper and four lazily filled sets of child wrappers, and updates the wrapper
 * graph and the entity graph together whenever the parent link changes. Construction and
 * deserialization both go through Initialize, so an entity exists before any property is touched.
 * Child sets are built from the entity's own child collections on first read, and children are
 * linked by assigning their Sitemodelparameter property.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    #region Namespaces
    using System;
    using System.Data.SqlTypes;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;

    #endregion

    [DataContract(IsReference = true)]
    public partial class Sitemodelparameter : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and every SendPropertyChanging call, so raising
        /// PropertyChanging allocates nothing; because its property name is empty, handlers are not
        /// told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        #region Serialized

        /// <summary>
        /// The wrapped entity holds all scalar state, and every scalar property reads and writes
        /// this object, so the wrapper keeps no second copy of those values. It is hidden from the
        /// debugger view, which shows the forwarding properties instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Sitemodelparameter entity;

        /// <summary>
        /// Backing delegate for PropertyChanging, changed only through the compare-and-swap loops
        /// in the event accessors below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler propertyChangingHandler;
        /// <summary>
        /// Backing delegate for PropertyChanged, updated by the same compare-and-swap rule as the
        /// changing handler.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler propertyChangedHandler;

        #endregion

        #region Backing Fields

        /// <summary>
        /// Wrapper-level parent link, kept apart from the entity's own Site reference; the Site
        /// setter is the only member here that writes it, and it updates both levels together.
        /// </summary>
        private Site _Site;
        /// <summary>
        /// Each child set starts null and is created and filled the first time its property is
        /// read, so a relationship that is never read never walks the entity's child collection.
        /// </summary>
        private HashSet<Sitemodelparameter_awsc> _Sitemodelparameter_awscs;
        private HashSet<Sitemodelparameter_roundabout> _Sitemodelparameter_roundabouts;
        private HashSet<Sitemodelparameter_signalised> _Sitemodelparameter_signaliseds;
        private HashSet<Sitemodelparameter_signcontrolled> _Sitemodelparameter_signcontrolleds;

        #endregion

        #region Constructors
          /// <summary>
          /// Creates a wrapper around a brand-new, empty entity, so the scalar properties can be
          /// read and written right away.
          /// </summary>
          public Sitemodelparameter()
        {
            this.Initialize(null);
        }

        /// <summary>
        /// Wraps an existing entity; passing null behaves like the parameterless constructor
        /// because Initialize substitutes a new entity.
        /// </summary>
        public Sitemodelparameter(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter entity)
        {
            this.Initialize(entity);
        }
        #endregion
        /// <summary>
        /// Exposed internally so that related wrappers can reach the entity graph, as the Site
        /// setter and the child loaders do. Every scalar property dereferences this without a
        /// check, so it must be non-null whenever they are used; the child loaders are the only
        /// members here that test it for null.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Sitemodelparameter Entity
        {
            get
            {
                return this.entity;
            }
            set
            {
                this.entity = value;
            }
        }

        /// <summary>
        /// Adds and removes handlers without a lock: each accessor reads the current delegate,
        /// builds the combined or reduced delegate, and stores it only if the field still holds the
        /// delegate that was read.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Retries until no other thread has replaced the delegate between the read and the
                // swap. If another thread subscribes after old is read, CompareExchange returns
                // that newer delegate, the test fails, and the loop recombines from it, so neither
                // subscription is lost.
                while (true)
                {
                    PropertyChangingEventHandler old = this.propertyChangingHandler;
                    // Combining with a null old value yields just the new handler, and combining
                    // with a null value leaves old unchanged.
                    PropertyChangingEventHandler compared = global::System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChangingHandler, old + value, old);
                    // The object casts make this a reference comparison, which is what shows
                    // whether the swap took effect; delegate equality would compare invocation
                    // lists instead.
                    if ((object)compared == (object)old)
                    {
                        break;
                    }
                }
            }
            remove
            {
                // Removal follows the same retry rule. Removing a handler that was never added
                // leaves the delegate as it was, and removing the last handler sets the field to
                // null.
                while (true)
                {
                    PropertyChangingEventHandler old = this.propertyChangingHandler;
                    // Delegate subtraction drops the last matching occurrence only, so a handler
                    // added twice needs two removals.
                    PropertyChangingEventHandler compared = global::System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChangingHandler, old - value, old);
                    if ((object)compared == (object)old)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Same lock-free accessor pattern as PropertyChanging, applied to the after-change
        /// notification.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                while (true)
                {
                    // Read once per attempt so the combine and the comparison below both use the
                    // same snapshot.
                    PropertyChangedEventHandler old = this.propertyChangedHandler;
                    PropertyChangedEventHandler compared = global::System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, old + value, old);
                    if ((object)compared == (object)old)
                    {
                        break;
                    }
                }
            }
            remove
            {
                while (true)
                {
                    // Same snapshot-and-swap step as in add, with subtraction instead of
                    // combination.
                    PropertyChangedEventHandler old = this.propertyChangedHandler;
                    PropertyChangedEventHandler compared = global::System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, old - value, old);
                    if ((object)compared == (object)old)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Called by every setter before the entity is written, so listeners can still read the old
        /// value; it is protected virtual so a derived type can change how the notice is sent.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers this is a no-op, so setters cost only the entity write when
            // nobody listens.
            if ((this.propertyChangingHandler != null))
            {
                this.propertyChangingHandler(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Called after the entity is written and carries the property's name, so listeners know
        /// which value changed; a new args object is built on each call.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.propertyChangedHandler != null))
            {
                this.propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The Key attribute marks this property as the record's identity for annotation-aware
        /// consumers. Changing it rewrites only the entity field; no related wrapper or child is
        /// updated by this setter.
        /// </summary>
        [DataMember]
        [global::System.ComponentModel.DataAnnotations.Key]
        public int Sitemodelparameter_id
        {
            get
            {
                return this.Entity.Sitemodelparameter_id;
            }
            set
            {
                // Equality guard: assigning the value already stored raises neither event, for
                // example setting 5 when the entity already holds 5 does nothing.
                if ((this.Entity.Sitemodelparameter_id != value))
                {
                    // Changing comes before the write and Changed after it; swapping them would
                    // show listeners the wrong value at each stage.
                    this.SendPropertyChanging();
                    this.Entity.Sitemodelparameter_id = value;
                    this.SendPropertyChanged("Sitemodelparameter_id");
                }
            }
        }

        /// <summary>
        /// Only the entity's foreign-key value changes here; this setter does not touch _Site or
        /// either site's collection, so the id and the Site link can disagree until Site is
        /// assigned.
        /// </summary>
        [DataMember]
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

        /// <summary>
        /// The float guard compares exact values: numbers that differ only in the last bit still
        /// count as a change, and because NaN never equals itself, assigning NaN raises both events
        /// on every assignment, even when NaN is already stored.
        /// </summary>
        [DataMember]
        public float BUSPAR_a
        {
            get
            {
                return this.Entity.BUSPAR_a;
            }
            set
            {
                if ((this.Entity.BUSPAR_a != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.BUSPAR_a = value;
                    this.SendPropertyChanged("BUSPAR_a");
                }
            }
        }

        /// <summary>
        /// Paired with BUSPAR_a only by name; neither setter reads or adjusts the other.
        /// </summary>
        [DataMember]
        public float BUSPAR_b
        {
            get
            {
                return this.Entity.BUSPAR_b;
            }
            set
            {
                if ((this.Entity.BUSPAR_b != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.BUSPAR_b = value;
                    this.SendPropertyChanged("BUSPAR_b");
                }
            }
        }

        /// <summary>
        /// Like every scalar setter here, no range is enforced, so negative or very large values
        /// are stored exactly as given.
        /// </summary>
        [DataMember]
        public float Down_SL_Full_Util
        {
            get
            {
                return this.Entity.Down_SL_Full_Util;
            }
            set
            {
                if ((this.Entity.Down_SL_Full_Util != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Down_SL_Full_Util = value;
                    this.SendPropertyChanged("Down_SL_Full_Util");
                }
            }
        }

        /// <summary>
        /// Stored as a plain float with the same change guard; a zero is stored and reported like
        /// any other value.
        /// </summary>
        [DataMember]
        public float Down_SL_Min_Len
        {
            get
            {
                return this.Entity.Down_SL_Min_Len;
            }
            set
            {
                if ((this.Entity.Down_SL_Min_Len != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Down_SL_Min_Len = value;
                    this.SendPropertyChanged("Down_SL_Min_Len");
                }
            }
        }

        [DataMember]
        public float Down_SL_Mod_Par
        {
            get
            {
                return this.Entity.Down_SL_Mod_Par;
            }
            set
            {
                if ((this.Entity.Down_SL_Mod_Par != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Down_SL_Mod_Par = value;
                    this.SendPropertyChanged("Down_SL_Mod_Par");
                }
            }
        }

        [DataMember]
        public float Down_SL_Rho_Min
        {
            get
            {
                return this.Entity.Down_SL_Rho_Min;
            }
            set
            {
                if ((this.Entity.Down_SL_Rho_Min != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Down_SL_Rho_Min = value;
                    this.SendPropertyChanged("Down_SL_Rho_Min");
                }
            }
        }

        /// <summary>
        /// The through and turn gradient values are four separate columns; setting one never
        /// changes the others.
        /// </summary>
        [DataMember]
        public float Gradient_adjustment_through_a
        {
            get
            {
                return this.Entity.Gradient_adjustment_through_a;
            }
            set
            {
                if ((this.Entity.Gradient_adjustment_through_a != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gradient_adjustment_through_a = value;
                    this.SendPropertyChanged("Gradient_adjustment_through_a");
                }
            }
        }

        [DataMember]
        public float Gradient_adjustment_through_b
        {
            get
            {
                return this.Entity.Gradient_adjustment_through_b;
            }
            set
            {
                if ((this.Entity.Gradient_adjustment_through_b != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gradient_adjustment_through_b = value;
                    this.SendPropertyChanged("Gradient_adjustment_through_b");
                }
            }
        }

        [DataMember]
        public float Gradient_adjustment_turn_a
        {
            get
            {
                return this.Entity.Gradient_adjustment_turn_a;
            }
            set
            {
                if ((this.Entity.Gradient_adjustment_turn_a != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gradient_adjustment_turn_a = value;
                    this.SendPropertyChanged("Gradient_adjustment_turn_a");
                }
            }
        }

        [DataMember]
        public float Gradient_adjustment_turn_b
        {
            get
            {
                return this.Entity.Gradient_adjustment_turn_b;
            }
            set
            {
                if ((this.Entity.Gradient_adjustment_turn_b != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gradient_adjustment_turn_b = value;
                    this.SendPropertyChanged("Gradient_adjustment_turn_b");
                }
            }
        }

        /// <summary>
        /// Boolean flag passed through to the entity: changing false to true raises both events,
        /// while reassigning true raises none.
        /// </summary>
        [DataMember]
        public bool Is_hcm_delay_formula_applied
        {
            get
            {
                return this.Entity.Is_hcm_delay_formula_applied;
            }
            set
            {
                if ((this.Entity.Is_hcm_delay_formula_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_hcm_delay_formula_applied = value;
                    this.SendPropertyChanged("Is_hcm_delay_formula_applied");
                }
            }
        }

        /// <summary>
        /// Independent of the delay flag above; the two may be set in any combination.
        /// </summary>
        [DataMember]
        public bool Is_hcm_queue_formula_applied
        {
            get
            {
                return this.Entity.Is_hcm_queue_formula_applied;
            }
            set
            {
                if ((this.Entity.Is_hcm_queue_formula_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_hcm_queue_formula_applied = value;
                    this.SendPropertyChanged("Is_hcm_queue_formula_applied");
                }
            }
        }

        /// <summary>
        /// Setter behaves like the other float columns; only an actual change is written and
        /// reported.
        /// </summary>
        [DataMember]
        public float PEDPAR_a
        {
            get
            {
                return this.Entity.PEDPAR_a;
            }
            set
            {
                if ((this.Entity.PEDPAR_a != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.PEDPAR_a = value;
                    this.SendPropertyChanged("PEDPAR_a");
                }
            }
        }

        [DataMember]
        public float PEDPAR_b
        {
            get
            {
                return this.Entity.PEDPAR_b;
            }
            set
            {
                if ((this.Entity.PEDPAR_b != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.PEDPAR_b = value;
                    this.SendPropertyChanged("PEDPAR_b");
                }
            }
        }

        [DataMember]
        public float PRKPAR_a
        {
            get
            {
                return this.Entity.PRKPAR_a;
            }
            set
            {
                if ((this.Entity.PRKPAR_a != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.PRKPAR_a = value;
                    this.SendPropertyChanged("PRKPAR_a");
                }
            }
        }

        [DataMember]
        public float PRKPAR_b
        {
            get
            {
                return this.Entity.PRKPAR_b;
            }
            set
            {
                if ((this.Entity.PRKPAR_b != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.PRKPAR_b = value;
                    this.SendPropertyChanged("PRKPAR_b");
                }
            }
        }

        /// <summary>
        /// STOPP and the four STOPP_min values below are stored independently; no setter here
        /// checks one against another.
        /// </summary>
        [DataMember]
        public float STOPP
        {
            get
            {
                return this.Entity.STOPP;
            }
            set
            {
                if ((this.Entity.STOPP != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.STOPP = value;
                    this.SendPropertyChanged("STOPP");
                }
            }
        }

        [DataMember]
        public float STOPP_min_delay
        {
            get
            {
                return this.Entity.STOPP_min_delay;
            }
            set
            {
                if ((this.Entity.STOPP_min_delay != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.STOPP_min_delay = value;
                    this.SendPropertyChanged("STOPP_min_delay");
                }
            }
        }

        [DataMember]
        public float STOPP_min_queue
        {
            get
            {
                return this.Entity.STOPP_min_queue;
            }
            set
            {
                if ((this.Entity.STOPP_min_queue != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.STOPP_min_queue = value;
                    this.SendPropertyChanged("STOPP_min_queue");
                }
            }
        }

        [DataMember]
        public float STOPP_min_stops
        {
            get
            {
                return this.Entity.STOPP_min_stops;
            }
            set
            {
                if ((this.Entity.STOPP_min_stops != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.STOPP_min_stops = value;
                    this.SendPropertyChanged("STOPP_min_stops");
                }
            }
        }

        [DataMember]
        public float STOPP_min_fuelemi
        {
            get
            {
                return this.Entity.STOPP_min_fuelemi;
            }
            set
            {
                if ((this.Entity.STOPP_min_fuelemi != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.STOPP_min_fuelemi = value;
                    this.SendPropertyChanged("STOPP_min_fuelemi");
                }
            }
        }

        /// <summary>
        /// Integer column compared exactly, unlike the float properties around it, so there is no
        /// NaN or rounding case in its guard.
        /// </summary>
        [DataMember]
        public int STRTAP
        {
            get
            {
                return this.Entity.STRTAP;
            }
            set
            {
                if ((this.Entity.STRTAP != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.STRTAP = value;
                    this.SendPropertyChanged("STRTAP");
                }
            }
        }

        /// <summary>
        /// The three TRDFP values are separate columns with no shared validation.
        /// </summary>
        [DataMember]
        public float TRDFP_a
        {
            get
            {
                return this.Entity.TRDFP_a;
            }
            set
            {
                if ((this.Entity.TRDFP_a != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.TRDFP_a = value;
                    this.SendPropertyChanged("TRDFP_a");
                }
            }
        }

        [DataMember]
        public float TRDFP_b
        {
            get
            {
                return this.Entity.TRDFP_b;
            }
            set
            {
                if ((this.Entity.TRDFP_b != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.TRDFP_b = value;
                    this.SendPropertyChanged("TRDFP_b");
                }
            }
        }

        [DataMember]
        public float TRDFP_c
        {
            get
            {
                return this.Entity.TRDFP_c;
            }
            set
            {
                if ((this.Entity.TRDFP_c != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.TRDFP_c = value;
                    this.SendPropertyChanged("TRDFP_c");
                }
            }
        }

        /// <summary>
        /// None of the six weight setters reads or adjusts another weight, so nothing here keeps
        /// them summing to any total.
        /// </summary>
        [DataMember]
        public float Weight_delay_veh
        {
            get
            {
                return this.Entity.Weight_delay_veh;
            }
            set
            {
                if ((this.Entity.Weight_delay_veh != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Weight_delay_veh = value;
                    this.SendPropertyChanged("Weight_delay_veh");
                }
            }
        }

        [DataMember]
        public float Weight_delay_peds
        {
            get
            {
                return this.Entity.Weight_delay_peds;
            }
            set
            {
                if ((this.Entity.Weight_delay_peds != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Weight_delay_peds = value;
                    this.SendPropertyChanged("Weight_delay_peds");
                }
            }
        }

        [DataMember]
        public float Weight_stop_veh
        {
            get
            {
                return this.Entity.Weight_stop_veh;
            }
            set
            {
                if ((this.Entity.Weight_stop_veh != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Weight_stop_veh = value;
                    this.SendPropertyChanged("Weight_stop_veh");
                }
            }
        }

        [DataMember]
        public float Weight_stop_peds
        {
            get
            {
                return this.Entity.Weight_stop_peds;
            }
            set
            {
                if ((this.Entity.Weight_stop_peds != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Weight_stop_peds = value;
                    this.SendPropertyChanged("Weight_stop_peds");
                }
            }
        }

        [DataMember]
        public float Weight_queue_veh
        {
            get
            {
                return this.Entity.Weight_queue_veh;
            }
            set
            {
                if ((this.Entity.Weight_queue_veh != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Weight_queue_veh = value;
                    this.SendPropertyChanged("Weight_queue_veh");
                }
            }
        }

        [DataMember]
        public float Weight_queue_peds
        {
            get
            {
                return this.Entity.Weight_queue_peds;
            }
            set
            {
                if ((this.Entity.Weight_queue_peds != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Weight_queue_peds = value;
                    this.SendPropertyChanged("Weight_queue_peds");
                }
            }
        }

        /// <summary>
        /// The six lane-width adjustment values are written one at a time, each raising its own
        /// pair of events.
        /// </summary>
        [DataMember]
        public float Lane_width_adj_a
        {
            get
            {
                return this.Entity.Lane_width_adj_a;
            }
            set
            {
                if ((this.Entity.Lane_width_adj_a != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_width_adj_a = value;
                    this.SendPropertyChanged("Lane_width_adj_a");
                }
            }
        }

        [DataMember]
        public float Lane_width_adj_b
        {
            get
            {
                return this.Entity.Lane_width_adj_b;
            }
            set
            {
                if ((this.Entity.Lane_width_adj_b != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_width_adj_b = value;
                    this.SendPropertyChanged("Lane_width_adj_b");
                }
            }
        }

        [DataMember]
        public float Lane_width_adj_c
        {
            get
            {
                return this.Entity.Lane_width_adj_c;
            }
            set
            {
                if ((this.Entity.Lane_width_adj_c != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_width_adj_c = value;
                    this.SendPropertyChanged("Lane_width_adj_c");
                }
            }
        }

        [DataMember]
        public float Lane_width_adj_d
        {
            get
            {
                return this.Entity.Lane_width_adj_d;
            }
            set
            {
                if ((this.Entity.Lane_width_adj_d != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_width_adj_d = value;
                    this.SendPropertyChanged("Lane_width_adj_d");
                }
            }
        }

        [DataMember]
        public float Lane_width_adj_e
        {
            get
            {
                return this.Entity.Lane_width_adj_e;
            }
            set
            {
                if ((this.Entity.Lane_width_adj_e != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_width_adj_e = value;
                    this.SendPropertyChanged("Lane_width_adj_e");
                }
            }
        }

        [DataMember]
        public float Lane_width_adj_f
        {
            get
            {
                return this.Entity.Lane_width_adj_f;
            }
            set
            {
                if ((this.Entity.Lane_width_adj_f != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_width_adj_f = value;
                    this.SendPropertyChanged("Lane_width_adj_f");
                }
            }
        }

        [DataMember]
        public float Satn_speed_factor
        {
            get
            {
                return this.Entity.Satn_speed_factor;
            }
            set
            {
                if ((this.Entity.Satn_speed_factor != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Satn_speed_factor = value;
                    this.SendPropertyChanged("Satn_speed_factor");
                }
            }
        }

        /// <summary>
        /// Stored as given; no setter here limits it to any range such as zero to one.
        /// </summary>
        [DataMember]
        public float Min_prob_blockage
        {
            get
            {
                return this.Entity.Min_prob_blockage;
            }
            set
            {
                if ((this.Entity.Min_prob_blockage != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Min_prob_blockage = value;
                    this.SendPropertyChanged("Min_prob_blockage");
                }
            }
        }

        /// <summary>
        /// Setting this flag does not change RQSA_reduction or RQSA_lane_len_lowerbound; the three
        /// are stored independently.
        /// </summary>
        [DataMember]
        public bool Is_RQSA_applied
        {
            get
            {
                return this.Entity.Is_RQSA_applied;
            }
            set
            {
                if ((this.Entity.Is_RQSA_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_RQSA_applied = value;
                    this.SendPropertyChanged("Is_RQSA_applied");
                }
            }
        }

        [DataMember]
        public float RQSA_reduction
        {
            get
            {
                return this.Entity.RQSA_reduction;
            }
            set
            {
                if ((this.Entity.RQSA_reduction != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.RQSA_reduction = value;
                    this.SendPropertyChanged("RQSA_reduction");
                }
            }
        }

        [DataMember]
        public float RQSA_lane_len_lowerbound
        {
            get
            {
                return this.Entity.RQSA_lane_len_lowerbound;
            }
            set
            {
                if ((this.Entity.RQSA_lane_len_lowerbound != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.RQSA_lane_len_lowerbound = value;
                    this.SendPropertyChanged("RQSA_lane_len_lowerbound");
                }
            }
        }

        /// <summary>
        /// Final scalar column; like the others it has DataMember, so it is serialized through the
        /// entity-backed getter and setter.
        /// </summary>
        [DataMember]
        public bool Is_geometric_delay_excluded
        {
            get
            {
                return this.Entity.Is_geometric_delay_excluded;
            }
            set
            {
                if ((this.Entity.Is_geometric_delay_excluded != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_geometric_delay_excluded = value;
                    this.SendPropertyChanged("Is_geometric_delay_excluded");
                }
            }
        }

        /// <summary>
        /// Has no DataMember, so the parent link is not serialized and is null after
        /// deserialization until it is assigned again.
        /// </summary>
        public Site Site
        {
            get
            {
                return this._Site;
            }
            set
            {
                // Assigning the site that is already set does nothing, which also keeps the
                // wrapper from being removed and re-added.
                if ((this._Site != value))
                {
                    // One changing notice covers the whole detach-and-attach sequence below, and
                    // one changed notice follows at the end.
                    this.SendPropertyChanging();
                    Site oldSite = this._Site;
                    // Detaching from the previous site undoes the link on both levels: entity to
                    // entity first, then wrapper to wrapper.
                    if (oldSite != null)
                    {
                        this.Entity.Site = null;
                        oldSite.Entity.Sitemodelparameters.Remove(this.Entity);
                        // _Site is cleared before this wrapper leaves oldSite's set, so during
                        // that removal this object no longer names oldSite as its parent.
                        this._Site = null;
                        oldSite.Sitemodelparameters.Remove(this);
                    }
                    // Assigning null ends here, leaving the object detached at both levels, with a
                    // changed notice still raised below.
                    this._Site = value;
                    if ((value != null))
                    {
                        // Drops any wrapper in the new site's set that wraps this same entity, so
                        // the set holds one wrapper per entity. If wrapper A around entity E is
                        // already there and this is wrapper B around E, A is removed before B is
                        // added.
                        value.Sitemodelparameters.RemoveWhere(o => o.Entity == Entity);
                        // If this wrapper was already in the set, the purge removed it too, so
                        // adding afterwards puts it back exactly once.
                        value.Sitemodelparameters.Add(this);
                        // The entity link changes only when it differs, so an entity already
                        // attached to the new site's entity is not added to that entity's
                        // collection again.
                        if ((this.Entity.Site != value.Entity))
                        {
                            this.Entity.Site = value.Entity;
                            value.Entity.Sitemodelparameters.Add(this.Entity);
                        }
                    }
                    // Raised after both levels agree, so handlers that read Site or the site's
                    // collections see the final state.
                    this.SendPropertyChanged("Site");
                }
            }
        }

        /// <summary>
        /// Reading this property has side effects: the first read creates the set and builds
        /// wrappers for the children the entity already has.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Sitemodelparameter_awsc> Sitemodelparameter_awscs
        {
            get
            {
                // A null field means not yet loaded. Once created, the set is never replaced and
                // the loader is not called again, so children added to the entity afterwards are
                // not picked up by this getter.
                if ((this._Sitemodelparameter_awscs == null))
                {
                    // The set is stored before loading because LoadSitemodelparameter_awscs reads
                    // this field to find which entities are already wrapped.
                    this._Sitemodelparameter_awscs = new HashSet<Sitemodelparameter_awsc>();
                    this.LoadSitemodelparameter_awscs();
                }
                return this._Sitemodelparameter_awscs;
            }
        }

        /// <summary>
        /// Builds a wrapper for each child entity that has none in the set yet and links it by
        /// assigning this object as its parent; the loop itself never adds to the set.
        /// </summary>
        private void LoadSitemodelparameter_awscs()
        {
            // With no entity there is nothing to mirror, and the set stays empty.
            if ((this.Entity != null))
            {
                // Collects the entities already wrapped. On the getter's first call this list is
                // empty because the set was just created, so every child entity counts as new;
                // with three child entities, three wrappers are built.
                List<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc> currentEntities = (from o in this._Sitemodelparameter_awscs
                                                                 select o.Entity).ToList();
                // Materialized with ToList before the loop, so changes to either collection while
                // linking do not alter which entities get wrapped; Contains on a list makes this
                // check linear per child.
                List<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc> newEntities = (from e in this.Entity.Sitemodelparameter_awscs where !currentEntities.Contains(e)
                                                                                               select e).ToList();
                foreach (AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc e in newEntities)
                {
                    Sitemodelparameter_awsc newObj = new Sitemodelparameter_awsc(e);
                    // Nothing in this loop keeps newObj, so this assignment is the only step that
                    // ties the new wrapper to this parent.
                    newObj.Sitemodelparameter = this;
                }
            }
        }

        /// <summary>
        /// Linking is done entirely through the child's parent property, the same path the loader
        /// uses; this method does not touch the set directly, and a null argument throws at the
        /// assignment.
        /// </summary>
        public void AddSitemodelparameter_awsc(Sitemodelparameter_awsc obj)
        {
            obj.Sitemodelparameter = this;
        }

        /// <summary>
        /// Same lazy create-then-load rule as the awsc set, over the entity's roundabout children.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Sitemodelparameter_roundabout> Sitemodelparameter_roundabouts
        {
            get
            {
                if ((this._Sitemodelparameter_roundabouts == null))
                {
                    this._Sitemodelparameter_roundabouts = new HashSet<Sitemodelparameter_roundabout>();
                    this.LoadSitemodelparameter_roundabouts();
                }
                return this._Sitemodelparameter_roundabouts;
            }
        }

        /// <summary>
        /// Mirrors the awsc loader: snapshot the entities already wrapped, wrap the rest, and
        /// assign this object as each new wrapper's parent.
        /// </summary>
        private void LoadSitemodelparameter_roundabouts()
        {
            if ((this.Entity != null))
            {
                List<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_roundabout> currentEntities = (from o in this._Sitemodelparameter_roundabouts
                                                                       select o.Entity).ToList();
                List<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_roundabout> newEntities = (from e in this.Entity.Sitemodelparameter_roundabouts where !currentEntities.Contains(e)
                                                                                                     select e).ToList();
                foreach (AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_roundabout e in newEntities)
                {
                    Sitemodelparameter_roundabout newObj = new Sitemodelparameter_roundabout(e);
                    newObj.Sitemodelparameter = this;
                }
            }
        }

        /// <summary>
        /// Does nothing besides the parent assignment, so any move of a child from another parent
        /// depends on that property alone.
        /// </summary>
        public void AddSitemodelparameter_roundabout(Sitemodelparameter_roundabout obj)
        {
            obj.Sitemodelparameter = this;
        }

        /// <summary>
        /// Same lazy create-then-load rule, over the entity's signalised children.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Sitemodelparameter_signalised> Sitemodelparameter_signaliseds
        {
            get
            {
                if ((this._Sitemodelparameter_signaliseds == null))
                {
                    this._Sitemodelparameter_signaliseds = new HashSet<Sitemodelparameter_signalised>();
                    this.LoadSitemodelparameter_signaliseds();
                }
                return this._Sitemodelparameter_signaliseds;
            }
        }

        /// <summary>
        /// Same snapshot, wrap and link steps as the other loaders, for signalised children.
        /// </summary>
        private void LoadSitemodelparameter_signaliseds()
        {
            if ((this.Entity != null))
            {
                List<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised> currentEntities = (from o in this._Sitemodelparameter_signaliseds
                                                                       select o.Entity).ToList();
                List<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised> newEntities = (from e in this.Entity.Sitemodelparameter_signaliseds where !currentEntities.Contains(e)
                                                                                                    select e).ToList();
                foreach (AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised e in newEntities)
                {
                    Sitemodelparameter_signalised newObj = new Sitemodelparameter_signalised(e);
                    newObj.Sitemodelparameter = this;
                }
            }
        }

        /// <summary>
        /// Links one signalised child by its parent property, like the other Add methods.
        /// </summary>
        public void AddSitemodelparameter_signalised(Sitemodelparameter_signalised obj)
        {
            obj.Sitemodelparameter = this;
        }

        /// <summary>
        /// Same lazy create-then-load rule, over the entity's sign-controlled children.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Sitemodelparameter_signcontrolled> Sitemodelparameter_signcontrolleds
        {
            get
            {
                if ((this._Sitemodelparameter_signcontrolleds == null))
                {
                    this._Sitemodelparameter_signcontrolleds = new HashSet<Sitemodelparameter_signcontrolled>();
                    this.LoadSitemodelparameter_signcontrolleds();
                }
                return this._Sitemodelparameter_signcontrolleds;
            }
        }

        /// <summary>
        /// Same snapshot, wrap and link steps, for sign-controlled children.
        /// </summary>
        private void LoadSitemodelparameter_signcontrolleds()
        {
            if ((this.Entity != null))
            {
                List<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled> currentEntities = (from o in this._Sitemodelparameter_signcontrolleds
                                                                           select o.Entity).ToList();
                List<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled> newEntities = (from e in this.Entity.Sitemodelparameter_signcontrolleds where !currentEntities.Contains(e)
                                                                                                       select e).ToList();
                foreach (AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled e in newEntities)
                {
                    Sitemodelparameter_signcontrolled newObj = new Sitemodelparameter_signcontrolled(e);
                    newObj.Sitemodelparameter = this;
                }
            }
        }

        /// <summary>
        /// Links one sign-controlled child by its parent property, like the other Add methods.
        /// </summary>
        public void AddSitemodelparameter_signcontrolled(Sitemodelparameter_signcontrolled obj)
        {
            obj.Sitemodelparameter = this;
        }

        /// <summary>
        /// The one place that supplies a non-null entity; the null default lets OnDeserializing
        /// call it with no argument.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter entity = default(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter))
        {
            // Keeps a supplied entity and creates an empty one only when none was given.
            this.Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Sitemodelparameter());
        }

        /// <summary>
        /// Runs before the serializer assigns any member. Data contract deserialization does not
        /// run a constructor, so without this the entity would be null and the first DataMember
        /// setter would dereference it.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "context")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Runtime.Serialization.StreamingContext.#ctor(System.Runtime.Serialization.StreamingContextStates)")]
        [global::System.Runtime.Serialization.OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // A fresh entity is created here, and the deserialized values then flow into it
            // through the property setters; the handler fields are not serialized, so no events
            // reach listeners during this step.
            this.Initialize();
        }
    }
}
