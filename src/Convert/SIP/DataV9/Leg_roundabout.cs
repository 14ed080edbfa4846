/*
 * Wraps a roundabout-leg entity from the project database in an object that can be data-bound and
 * serialized with a data contract. Each scalar property reads and writes straight through to the
 * wrapped entity, and raises change notifications only when the new value differs. The Leg
 * property keeps two links in step: the wrapper's own Leg and its Leg_roundabouts set, and the
 * matching entity Leg and Leg_roundabouts collection. Child Leg_rou_hcm wrappers are built on
 * first access from the entity's collection. Both constructors and deserialization go through
 * Initialize, so Entity holds an entity before the property accessors run.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// IsReference makes the serializer write each instance once and use references after that. The
    /// Leg, this object and its Leg_rou_hcm children point at each other, so the graph can contain
    /// shared objects and cycles.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Leg_roundabout : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared argument object with an empty property name is used for every
        /// PropertyChanging event. Handlers learn that some property is about to change, but not
        /// which one. The static constructor at the end of the class assigns it.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;

        /// <summary>
        /// Backing entity behind every scalar property. Reads and writes go to it directly, and the
        /// wrapper keeps no copy of the values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Leg_roundabout _Entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _PropertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _PropertyChanged;

        /// <summary>
        /// Parent wrapper at the wrapper level. The Leg property has no DataMember, so this link is
        /// not serialized.
        /// </summary>
        private Leg _Leg;

        /// <summary>
        /// Stays null until Leg_rou_hcms is first read. Null means the children have not been
        /// loaded yet, not that there are none.
        /// </summary>
        private HashSet<Leg_rou_hcm> _Leg_rou_hcms;

        /// <summary>
        /// Creates a new blank entity through Initialize, so the property accessors have something
        /// to read from.
        /// </summary>
        public Leg_roundabout()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps an existing entity. Passing null does not leave Entity null, because Initialize
        /// falls back to a new entity through ??.
        /// </summary>
        public Leg_roundabout(AlroVex.SI.Entities.ProjectDB.Leg_roundabout entity)
        {
            Initialize(entity);
        }

        /// <summary>
        /// Replacing the entity here raises no events, rebuilds no children and does not touch the
        /// Leg link. Those stay tied to whatever was loaded before.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Leg_roundabout Entity
        {
            get
            {
                return _Entity;
            }

            set
            {
                _Entity = value;
            }
        }

        /// <summary>
        /// The add and remove accessors change the handler list without a lock, using
        /// compare-and-swap retry loops.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler expected;
                // The loop starts from a snapshot of the field. Delegates are immutable, so
                // Combine builds a new list and leaves the snapshot as it was.
                PropertyChangingEventHandler current = _PropertyChanging;
                do
                {
                    expected = current;
                    PropertyChangingEventHandler combined = (PropertyChangingEventHandler)System.Delegate.Combine(expected, value);
                    // CompareExchange stores the combined list only if the field still equals the
                    // snapshot, and it returns what the field held. If another thread subscribed
                    // in between, the returned value differs from expected, and the loop combines
                    // again onto the newer list. Neither handler is lost. Example: threads A and B
                    // both read list L; A swaps in L+a; B's swap fails, returns L+a, and B retries
                    // to store L+a+b.
                    current = System.Threading.Interlocked.CompareExchange(ref _PropertyChanging, combined, expected);
                }
                while (expected != current);
            }

            remove
            {
                PropertyChangingEventHandler expected;
                PropertyChangingEventHandler current = _PropertyChanging;
                do
                {
                    expected = current;
                    // Delegate.Remove returns the original list when value is not in it. The swap
                    // then stores the same list, the loop ends, and nothing changes.
                    PropertyChangingEventHandler combined = (PropertyChangingEventHandler)System.Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _PropertyChanging, combined, expected);
                }
                while (expected != current);
            }
        }

        /// <summary>
        /// Same lock-free pattern as PropertyChanging, applied to the PropertyChanged handler list.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler expected;
                PropertyChangedEventHandler current = _PropertyChanged;
                do
                {
                    expected = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)System.Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _PropertyChanged, combined, expected);
                }
                while (expected != current);
            }

            remove
            {
                PropertyChangedEventHandler expected;
                PropertyChangedEventHandler current = _PropertyChanged;
                do
                {
                    expected = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)System.Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _PropertyChanged, combined, expected);
                }
                while (expected != current);
            }
        }

        /// <summary>
        /// Raised before a write, using the shared argument object with an empty name.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (_PropertyChanging != null)
            {
                _PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// A new argument object is created for each call so that it can carry the property name.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (_PropertyChanged != null)
            {
                _PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Key marks this value as the identity of the record for data-annotation consumers.
        /// </summary>
        [Key]
        [DataMember]
        public int Leg_roundabout_id
        {
            get
            {
                // Every getter here goes through Entity. Initialize makes it non-null at
                // construction and deserialization, but a null assigned through the internal
                // Entity setter would make these getters throw NullReferenceException.
                return Entity.Leg_roundabout_id;
            }

            set
            {
                // Every scalar setter in this class follows this pattern. The equality check means
                // assigning the current value raises no events. When the value differs, the order
                // is: Changing, then the write to the entity, then Changed. Listeners therefore
                // see the old value on Changing and the new one on Changed.
                if (Entity.Leg_roundabout_id != value)
                {
                    SendPropertyChanging();
                    Entity.Leg_roundabout_id = value;
                    SendPropertyChanged("Leg_roundabout_id");
                }
            }
        }

        [DataMember]
        public int Leg_id
        {
            get
            {
                return Entity.Leg_id;
            }

            set
            {
                if (Entity.Leg_id != value)
                {
                    SendPropertyChanging();
                    Entity.Leg_id = value;
                    SendPropertyChanged("Leg_id");
                }
            }
        }

        [DataMember]
        public int Num_circulating_lanes
        {
            get
            {
                return Entity.Num_circulating_lanes;
            }

            set
            {
                if (Entity.Num_circulating_lanes != value)
                {
                    SendPropertyChanging();
                    Entity.Num_circulating_lanes = value;
                    SendPropertyChanged("Num_circulating_lanes");
                }
            }
        }

        [DataMember]
        public bool Num_downstream_circulating_lanes_user
        {
            get
            {
                return Entity.Num_downstream_circulating_lanes_user;
            }

            set
            {
                if (Entity.Num_downstream_circulating_lanes_user != value)
                {
                    SendPropertyChanging();
                    Entity.Num_downstream_circulating_lanes_user = value;
                    SendPropertyChanged("Num_downstream_circulating_lanes_user");
                }
            }
        }

        [DataMember]
        public int Num_downstream_circulating_lanes
        {
            get
            {
                return Entity.Num_downstream_circulating_lanes;
            }

            set
            {
                if (Entity.Num_downstream_circulating_lanes != value)
                {
                    SendPropertyChanging();
                    Entity.Num_downstream_circulating_lanes = value;
                    SendPropertyChanged("Num_downstream_circulating_lanes");
                }
            }
        }

        [DataMember]
        public float Circulating_width
        {
            get
            {
                return Entity.Circulating_width;
            }

            set
            {
                // For float properties, != is an exact comparison. 1.0f and 1.0000001f count as
                // different and raise both events. NaN never equals itself, so assigning NaN over
                // NaN still raises both events every time.
                if (Entity.Circulating_width != value)
                {
                    SendPropertyChanging();
                    Entity.Circulating_width = value;
                    SendPropertyChanged("Circulating_width");
                }
            }
        }

        [DataMember]
        public float Island_diameter
        {
            get
            {
                return Entity.Island_diameter;
            }

            set
            {
                if (Entity.Island_diameter != value)
                {
                    SendPropertyChanging();
                    Entity.Island_diameter = value;
                    SendPropertyChanged("Island_diameter");
                }
            }
        }

        [DataMember]
        public bool Inscribed_diameter_user
        {
            get
            {
                return Entity.Inscribed_diameter_user;
            }

            set
            {
                if (Entity.Inscribed_diameter_user != value)
                {
                    SendPropertyChanging();
                    Entity.Inscribed_diameter_user = value;
                    SendPropertyChanged("Inscribed_diameter_user");
                }
            }
        }

        [DataMember]
        public float Inscribed_diameter
        {
            get
            {
                return Entity.Inscribed_diameter;
            }

            set
            {
                if (Entity.Inscribed_diameter != value)
                {
                    SendPropertyChanging();
                    Entity.Inscribed_diameter = value;
                    SendPropertyChanged("Inscribed_diameter");
                }
            }
        }

        [DataMember]
        public bool Entry_radius_user
        {
            get
            {
                return Entity.Entry_radius_user;
            }

            set
            {
                if (Entity.Entry_radius_user != value)
                {
                    SendPropertyChanging();
                    Entity.Entry_radius_user = value;
                    SendPropertyChanged("Entry_radius_user");
                }
            }
        }

        [DataMember]
        public float Entry_radius
        {
            get
            {
                return Entity.Entry_radius;
            }

            set
            {
                if (Entity.Entry_radius != value)
                {
                    SendPropertyChanging();
                    Entity.Entry_radius = value;
                    SendPropertyChanged("Entry_radius");
                }
            }
        }

        [DataMember]
        public float Entry_angle
        {
            get
            {
                return Entity.Entry_angle;
            }

            set
            {
                if (Entity.Entry_angle != value)
                {
                    SendPropertyChanging();
                    Entity.Entry_angle = value;
                    SendPropertyChanged("Entry_angle");
                }
            }
        }

        [DataMember]
        public bool Is_giveway_to_nearest_only
        {
            get
            {
                return Entity.Is_giveway_to_nearest_only;
            }

            set
            {
                if (Entity.Is_giveway_to_nearest_only != value)
                {
                    SendPropertyChanging();
                    Entity.Is_giveway_to_nearest_only = value;
                    SendPropertyChanged("Is_giveway_to_nearest_only");
                }
            }
        }

        [DataMember]
        public bool Is_raindrop_design
        {
            get
            {
                return Entity.Is_raindrop_design;
            }

            set
            {
                if (Entity.Is_raindrop_design != value)
                {
                    SendPropertyChanging();
                    Entity.Is_raindrop_design = value;
                    SendPropertyChanged("Is_raindrop_design");
                }
            }
        }

        [DataMember]
        public bool Is_turbo_island
        {
            get
            {
                return Entity.Is_turbo_island;
            }

            set
            {
                if (Entity.Is_turbo_island != value)
                {
                    SendPropertyChanging();
                    Entity.Is_turbo_island = value;
                    SendPropertyChanged("Is_turbo_island");
                }
            }
        }

        [DataMember]
        public bool Circulating_transition_line
        {
            get
            {
                return Entity.Circulating_transition_line;
            }

            set
            {
                if (Entity.Circulating_transition_line != value)
                {
                    SendPropertyChanging();
                    Entity.Circulating_transition_line = value;
                    SendPropertyChanged("Circulating_transition_line");
                }
            }
        }

        [DataMember]
        public bool Environment_factor_user
        {
            get
            {
                return Entity.Environment_factor_user;
            }

            set
            {
                if (Entity.Environment_factor_user != value)
                {
                    SendPropertyChanging();
                    Entity.Environment_factor_user = value;
                    SendPropertyChanged("Environment_factor_user");
                }
            }
        }

        [DataMember]
        public float Environment_factor
        {
            get
            {
                return Entity.Environment_factor;
            }

            set
            {
                if (Entity.Environment_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Environment_factor = value;
                    SendPropertyChanged("Environment_factor");
                }
            }
        }

        [DataMember]
        public bool Entry_circ_adj_user
        {
            get
            {
                return Entity.Entry_circ_adj_user;
            }

            set
            {
                if (Entity.Entry_circ_adj_user != value)
                {
                    SendPropertyChanging();
                    Entity.Entry_circ_adj_user = value;
                    SendPropertyChanged("Entry_circ_adj_user");
                }
            }
        }

        [DataMember]
        public int Entry_circ_adj
        {
            get
            {
                return Entity.Entry_circ_adj;
            }

            set
            {
                if (Entity.Entry_circ_adj != value)
                {
                    SendPropertyChanging();
                    Entity.Entry_circ_adj = value;
                    SendPropertyChanged("Entry_circ_adj");
                }
            }
        }

        [DataMember]
        public float App_half_width
        {
            get
            {
                return Entity.App_half_width;
            }

            set
            {
                if (Entity.App_half_width != value)
                {
                    SendPropertyChanging();
                    Entity.App_half_width = value;
                    SendPropertyChanged("App_half_width");
                }
            }
        }

        [DataMember]
        public float Flare_length
        {
            get
            {
                return Entity.Flare_length;
            }

            set
            {
                if (Entity.Flare_length != value)
                {
                    SendPropertyChanging();
                    Entity.Flare_length = value;
                    SendPropertyChanged("Flare_length");
                }
            }
        }

        [DataMember]
        public bool Capacity_at_zero_flow_user
        {
            get
            {
                return Entity.Capacity_at_zero_flow_user;
            }

            set
            {
                if (Entity.Capacity_at_zero_flow_user != value)
                {
                    SendPropertyChanging();
                    Entity.Capacity_at_zero_flow_user = value;
                    SendPropertyChanged("Capacity_at_zero_flow_user");
                }
            }
        }

        [DataMember]
        public float Capacity_at_zero_flow
        {
            get
            {
                return Entity.Capacity_at_zero_flow;
            }

            set
            {
                if (Entity.Capacity_at_zero_flow != value)
                {
                    SendPropertyChanging();
                    Entity.Capacity_at_zero_flow = value;
                    SendPropertyChanged("Capacity_at_zero_flow");
                }
            }
        }

        [DataMember]
        public bool Grade_separated
        {
            get
            {
                return Entity.Grade_separated;
            }

            set
            {
                if (Entity.Grade_separated != value)
                {
                    SendPropertyChanging();
                    Entity.Grade_separated = value;
                    SendPropertyChanged("Grade_separated");
                }
            }
        }

        [DataMember]
        public bool Dominantlane_totalvolume_percent_twolanes_user
        {
            get
            {
                return Entity.Dominantlane_totalvolume_percent_twolanes_user;
            }

            set
            {
                if (Entity.Dominantlane_totalvolume_percent_twolanes_user != value)
                {
                    SendPropertyChanging();
                    Entity.Dominantlane_totalvolume_percent_twolanes_user = value;
                    SendPropertyChanged("Dominantlane_totalvolume_percent_twolanes_user");
                }
            }
        }

        [DataMember]
        public float Dominantlane_totalvolume_percent_twolanes
        {
            get
            {
                return Entity.Dominantlane_totalvolume_percent_twolanes;
            }

            set
            {
                if (Entity.Dominantlane_totalvolume_percent_twolanes != value)
                {
                    SendPropertyChanging();
                    Entity.Dominantlane_totalvolume_percent_twolanes = value;
                    SendPropertyChanged("Dominantlane_totalvolume_percent_twolanes");
                }
            }
        }

        [DataMember]
        public bool Dominantlane_totalvolume_percent_greatertwolanes_user
        {
            get
            {
                return Entity.Dominantlane_totalvolume_percent_greatertwolanes_user;
            }

            set
            {
                if (Entity.Dominantlane_totalvolume_percent_greatertwolanes_user != value)
                {
                    SendPropertyChanging();
                    Entity.Dominantlane_totalvolume_percent_greatertwolanes_user = value;
                    SendPropertyChanged("Dominantlane_totalvolume_percent_greatertwolanes_user");
                }
            }
        }

        [DataMember]
        public float Dominantlane_totalvolume_percent_greatertwolanes
        {
            get
            {
                return Entity.Dominantlane_totalvolume_percent_greatertwolanes;
            }

            set
            {
                if (Entity.Dominantlane_totalvolume_percent_greatertwolanes != value)
                {
                    SendPropertyChanging();
                    Entity.Dominantlane_totalvolume_percent_greatertwolanes = value;
                    SendPropertyChanged("Dominantlane_totalvolume_percent_greatertwolanes");
                }
            }
        }

        [DataMember]
        public bool Is_metered
        {
            get
            {
                return Entity.Is_metered;
            }

            set
            {
                if (Entity.Is_metered != value)
                {
                    SendPropertyChanging();
                    Entity.Is_metered = value;
                    SendPropertyChanged("Is_metered");
                }
            }
        }

        [DataMember]
        public bool Is_controlling
        {
            get
            {
                return Entity.Is_controlling;
            }

            set
            {
                if (Entity.Is_controlling != value)
                {
                    SendPropertyChanging();
                    Entity.Is_controlling = value;
                    SendPropertyChanged("Is_controlling");
                }
            }
        }

        /// <summary>
        /// Keeps the wrapper link and the entity link between this object and a Leg in step, on
        /// both sides. Assigning the same Leg again is skipped entirely and raises no events.
        /// </summary>
        public Leg Leg
        {
            get
            {
                return _Leg;
            }

            set
            {
                if (_Leg != value)
                {
                    SendPropertyChanging();
                    // The old parent is captured before anything is cleared, so it can still be
                    // detached from after _Leg is reset.
                    Leg previousLeg = _Leg;
                    if (previousLeg != null)
                    {
                        // The entity-level link is removed first: the entity's Leg reference, then
                        // its entry in the old leg entity's collection. After that the
                        // wrapper-level link is removed.
                        Entity.Leg = null;
                        previousLeg.Entity.Leg_roundabouts.Remove(Entity);
                        // _Leg is cleared before this wrapper is removed from the old parent's
                        // set. Any re-entrant assignment of null during that removal then finds
                        // _Leg already null, fails the guard and does nothing.
                        _Leg = null;
                        previousLeg.Leg_roundabouts.Remove(this);
                    }

                    _Leg = value;
                    if (value != null)
                    {
                        // This class does not override Equals, so the HashSet compares wrappers by
                        // reference. Any other wrapper of the same entity already in the new
                        // parent's set is removed first. This keeps one wrapper per entity in that
                        // set.
                        value.Leg_roundabouts.RemoveWhere(o => o.Entity == Entity);
                        value.Leg_roundabouts.Add(this);
                        // The entity link is written only when it differs. Example: a wrapper
                        // built around an entity already linked to value.Entity skips this block,
                        // so that entity is not added to the leg entity's collection a second
                        // time.
                        if ((Entity.Leg != value.Entity))
                        {
                            Entity.Leg = value.Entity;
                            value.Entity.Leg_roundabouts.Add(Entity);
                        }
                    }

                    SendPropertyChanged("Leg");
                }
            }
        }

        /// <summary>
        /// Has no setter and never returns null. Serialization reads through this getter, so
        /// serializing an object triggers the lazy load.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Leg_rou_hcm> Leg_rou_hcms
        {
            get
            {
                if ((_Leg_rou_hcms == null))
                {
                    // The empty set is stored before loading because LoadLeg_rou_hcms reads
                    // _Leg_rou_hcms and would throw on null. Any read of this property during
                    // loading also finds the set present and does not start a second load.
                    _Leg_rou_hcms = new HashSet<Leg_rou_hcm>();
                    LoadLeg_rou_hcms();
                }

                return _Leg_rou_hcms;
            }
        }

        /// <summary>
        /// Builds wrappers only for child entities that have no wrapper yet. Example: the entity
        /// holds A, B and C, and the set already wraps B, so wrappers are created for A and C only.
        /// Nothing is added to the set directly; each new wrapper is given this object as its
        /// Leg_roundabout. If Entity is null, nothing is loaded and the set stays empty.
        /// </summary>
        private void LoadLeg_rou_hcms()
        {
            if ((Entity != null))
            {
                // The wrapped entities are collected first, so the comparison below uses entity
                // references and not wrapper references.
                List<AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm> currentEntities = _Leg_rou_hcms.Select(o => o.Entity).ToList();
                ICollection<AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm> entries = Entity.Leg_rou_hcms;
                // ToList takes a snapshot of the pending entries. The loop therefore does not
                // enumerate a collection that the assignments inside it may change.
                foreach (AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm entry in entries.Where(e => (!currentEntities.Contains(e))).ToList())
                {
                    Leg_rou_hcm obj = new Leg_rou_hcm(entry);
                    obj.Leg_roundabout = this;
                }
            }
        }

        /// <summary>
        /// Attaches a child by assigning it this object as its Leg_roundabout. A null argument
        /// throws NullReferenceException.
        /// </summary>
        public void AddLeg_rou_hcm(Leg_rou_hcm obj)
        {
            obj.Leg_roundabout = this;
        }

        /// <summary>
        /// Only assigns Entity. It does not reset _Leg or _Leg_rou_hcms, so calling it on a live
        /// object would leave those pointing at the old entity's graph.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Leg_roundabout entity = null)
        {
            Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Leg_roundabout());
        }

        /// <summary>
        /// DataContractSerializer creates instances without running constructors. Without this
        /// hook, Entity would be null when the DataMember setters run, and each setter would throw
        /// as it writes through Entity.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// Returns the first child whose Hcm_model is 3, or null if there is none. Reading it
        /// triggers the lazy load of Leg_rou_hcms.
        /// </summary>
        public Leg_rou_hcm LegRouHCM6Extended1
        {
            get
            {
                return Leg_rou_hcms.FirstOrDefault(o => o.Hcm_model == 3);
            }
        }

        /// <summary>
        /// Returns the first child whose Hcm_model is 4, or null if there is none. Like the
        /// property above, it loads the children on first access.
        /// </summary>
        public Leg_rou_hcm LegRouHCM6Extended2
        {
            get
            {
                return Leg_rou_hcms.FirstOrDefault(o => o.Hcm_model == 4);
            }
        }

        /// <summary>
        /// Runs once before the type is first used, so the shared PropertyChanging arguments exist
        /// before any setter can raise the event.
        /// </summary>
        static Leg_roundabout()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        }
    }
}
