/*
 * Wraps a ProjectDB Leg_rou_hcm entity so it can be data-contract serialized and watched through
 * property-change events. Each primitive property reads and writes straight through to the wrapped
 * Entity. Its setter raises PropertyChanging, stores the value and raises PropertyChanged, but
 * only when the new value differs. The Leg_roundabout navigation property keeps two graphs in
 * step: the link and collection on the Leg_roundabout wrapper, and the matching link and
 * collection on the underlying entities. Both constructors and the deserialization hook go through
 * Initialize, so a backing entity exists before any property is touched.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using IEntityWithChangeTracker = AlroVex.SI.Entities.ProjectDB.IEntityWithChangeTracker;
    /// <summary>
    /// IsReference=true makes the serializer write each instance once and refer back to it
    /// afterwards, so shared references and cycles survive a round trip.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Leg_rou_hcm: INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Primitive Properties

        /// <summary>
        /// Marks the identifier as the key for data-annotation consumers; the value itself lives
        /// only in the wrapped entity, not in this object.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.Key]
        [DataMember()]
        public int Leg_rou_hcm_id
        {
            get
            {
                return Entity.Leg_rou_hcm_id;
            }
            set
            {
                // The equality guard means that assigning the current value raises no events, so
                // listeners see a changing/changed pair only for a real change.
                if (Entity.Leg_rou_hcm_id != value)
                {
                    // Changing is raised before the write and Changed after it, so a listener can
                    // read the old value during the first event and the new value during the
                    // second.
                    SendPropertyChanging();
                    Entity.Leg_rou_hcm_id = value;
                    SendPropertyChanged("Leg_rou_hcm_id");
                }
            }
        }

        [DataMember()]
        public int Leg_roundabout_id
        {
            get
            {
                return Entity.Leg_roundabout_id;
            }
            set
            {
                if (Entity.Leg_roundabout_id != value)
                {
                    SendPropertyChanging();
                    Entity.Leg_roundabout_id = value;
                    SendPropertyChanged("Leg_roundabout_id");
                }
            }
        }

        [DataMember()]
        public int Hcm_model
        {
            get
            {
                return Entity.Hcm_model;
            }
            set
            {
                if (Entity.Hcm_model != value)
                {
                    SendPropertyChanging();
                    Entity.Hcm_model = value;
                    SendPropertyChanged("Hcm_model");
                }
            }
        }

        [DataMember()]
        public float Model_calib_factor
        {
            get
            {
                return Entity.Model_calib_factor;
            }
            set
            {
                // Floats are compared with !=, and NaN never equals itself. Assigning NaN when the
                // stored value is already NaN still writes and raises both events. Assigning 0.0
                // over -0.0 counts as equal and raises nothing.
                if (Entity.Model_calib_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Model_calib_factor = value;
                    SendPropertyChanged("Model_calib_factor");
                }
            }
        }

        [DataMember()]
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

        [DataMember()]
        public float Single_circ_single_entry_param_a
        {
            get
            {
                return Entity.Single_circ_single_entry_param_a;
            }
            set
            {
                if (Entity.Single_circ_single_entry_param_a != value)
                {
                    SendPropertyChanging();
                    Entity.Single_circ_single_entry_param_a = value;
                    SendPropertyChanged("Single_circ_single_entry_param_a");
                }
            }
        }

        [DataMember()]
        public float Single_circ_single_entry_param_b
        {
            get
            {
                return Entity.Single_circ_single_entry_param_b;
            }
            set
            {
                if (Entity.Single_circ_single_entry_param_b != value)
                {
                    SendPropertyChanging();
                    Entity.Single_circ_single_entry_param_b = value;
                    SendPropertyChanged("Single_circ_single_entry_param_b");
                }
            }
        }

        [DataMember()]
        public float Single_circ_multi_entry_param_a
        {
            get
            {
                return Entity.Single_circ_multi_entry_param_a;
            }
            set
            {
                if (Entity.Single_circ_multi_entry_param_a != value)
                {
                    SendPropertyChanging();
                    Entity.Single_circ_multi_entry_param_a = value;
                    SendPropertyChanged("Single_circ_multi_entry_param_a");
                }
            }
        }

        [DataMember()]
        public float Single_circ_multi_entry_param_b
        {
            get
            {
                return Entity.Single_circ_multi_entry_param_b;
            }
            set
            {
                if (Entity.Single_circ_multi_entry_param_b != value)
                {
                    SendPropertyChanging();
                    Entity.Single_circ_multi_entry_param_b = value;
                    SendPropertyChanged("Single_circ_multi_entry_param_b");
                }
            }
        }

        [DataMember()]
        public float Multi_circ_single_entry_param_a
        {
            get
            {
                return Entity.Multi_circ_single_entry_param_a;
            }
            set
            {
                if (Entity.Multi_circ_single_entry_param_a != value)
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_single_entry_param_a = value;
                    SendPropertyChanged("Multi_circ_single_entry_param_a");
                }
            }
        }

        [DataMember()]
        public float Multi_circ_single_entry_param_b
        {
            get
            {
                return Entity.Multi_circ_single_entry_param_b;
            }
            set
            {
                if (Entity.Multi_circ_single_entry_param_b != value)
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_single_entry_param_b = value;
                    SendPropertyChanged("Multi_circ_single_entry_param_b");
                }
            }
        }

        [DataMember()]
        public float Multi_circ_multi_entry_dominant_param_a
        {
            get
            {
                return Entity.Multi_circ_multi_entry_dominant_param_a;
            }
            set
            {
                if (Entity.Multi_circ_multi_entry_dominant_param_a != value)
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_multi_entry_dominant_param_a = value;
                    SendPropertyChanged("Multi_circ_multi_entry_dominant_param_a");
                }
            }
        }

        [DataMember()]
        public float Multi_circ_multi_entry_dominant_param_b
        {
            get
            {
                return Entity.Multi_circ_multi_entry_dominant_param_b;
            }
            set
            {
                if (Entity.Multi_circ_multi_entry_dominant_param_b != value)
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_multi_entry_dominant_param_b = value;
                    SendPropertyChanged("Multi_circ_multi_entry_dominant_param_b");
                }
            }
        }

        [DataMember()]
        public float Multi_circ_multi_entry_subdominant_param_a
        {
            get
            {
                return Entity.Multi_circ_multi_entry_subdominant_param_a;
            }
            set
            {
                if (Entity.Multi_circ_multi_entry_subdominant_param_a != value)
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_multi_entry_subdominant_param_a = value;
                    SendPropertyChanged("Multi_circ_multi_entry_subdominant_param_a");
                }
            }
        }

        [DataMember()]
        public float Multi_circ_multi_entry_subdominant_param_b
        {
            get
            {
                return Entity.Multi_circ_multi_entry_subdominant_param_b;
            }
            set
            {
                if (Entity.Multi_circ_multi_entry_subdominant_param_b != value)
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_multi_entry_subdominant_param_b = value;
                    SendPropertyChanged("Multi_circ_multi_entry_subdominant_param_b");
                }
            }
        }

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// This is not a DataMember, so the link is not serialized. After deserialization it starts
        /// out null and must be set again to relink the entities.
        /// </summary>
        public Leg_roundabout Leg_roundabout
        {
            get
            {
                return _Leg_roundabout;
            }
            set
            {
                // Reference identity, not value equality, decides whether anything happens, so
                // reassigning the same wrapper does nothing.
                if (!ReferenceEquals(_Leg_roundabout, value))
                {
                    SendPropertyChanging();
                    var previousValue = _Leg_roundabout;
                    // Detaching from the old parent happens at both levels. First the entity's
                    // parent pointer and the parent entity's collection are cleared. Then this
                    // wrapper's field is cleared, and only after that is this wrapper removed from
                    // the parent wrapper's collection.
                    if (previousValue != null)
                    {
                        Entity.Leg_roundabout = null;
                        previousValue.Entity.Leg_rou_hcms.Remove(Entity);
                        _Leg_roundabout = null;
                        previousValue.Leg_rou_hcms.Remove(this);
                    }
                    _Leg_roundabout = value;
                    if (value != null)
                    {
                        // Drops any wrapper in the new parent's collection that wraps this same
                        // entity, so that entity is represented there only once. For example, if a
                        // different Leg_rou_hcm wrapping this Entity was added earlier, it is
                        // removed and this one takes its place.
                        value.Leg_rou_hcms.RemoveWhere(o => o.Entity == Entity);
                        value.Leg_rou_hcms.Add(this);
                        // The entity-level link is made only if the entity does not already point
                        // at the new parent's entity. This keeps Entity from being added twice to
                        // value.Entity.Leg_rou_hcms when the entities were linked before the
                        // wrappers were.
                        if (!ReferenceEquals(Entity.Leg_roundabout, value.Entity))
                        {
                            Entity.Leg_roundabout = value.Entity;
                            value.Entity.Leg_rou_hcms.Add(Entity);
                        }
                    }
                    // This setter does not assign Leg_roundabout_id or raise a change event for
                    // it.
                    SendPropertyChanged("Leg_roundabout");
                }
            }
        }
        private Leg_roundabout _Leg_roundabout;

        #endregion
    
        /// <summary>
        /// One shared args instance with an empty property name serves every changing notification.
        /// Listeners therefore learn that something is about to change, but not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    
        #region Notification Events
    
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so a derived class can alter or suppress the pre-change notice; with no
        /// subscribers nothing is raised.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                // A new args object is built per call, carrying the property name the setter
                // passes in.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

	    #region Constructors

        /// <summary>
        /// Intializes a new Leg_rou_hcm object.
        /// </summary>
        public Leg_rou_hcm()
        {
            // Parameterless construction creates a fresh, empty entity to wrap.
            Initialize();
        }

        /// <summary>
        /// Intializes a new Leg_rou_hcm object.
        /// </summary>
        public Leg_rou_hcm(AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm entity)
        {
            // Passing null is accepted: Initialize falls back to a new entity, as the
            // parameterless constructor does.
            Initialize(entity);
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm entity = null)
        {
            // After this line Entity is non-null, which every property accessor depends on, since
            // none of them checks for null.
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so without this hook Entity would be
        /// null when the DataMember setters run, and the first of them would throw. This hook
        /// creates a fresh entity before any member is assigned.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

	    #endregion

        #region Internal Members

        /// <summary>
        /// The setter swaps the wrapped entity without raising change events and without touching
        /// _Leg_roundabout. Afterwards the primitive properties report the new entity's values,
        /// while the wrapper link may still refer to the old parent.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm Entity
        {
            get => _entity;
            set
            {
                _entity = value;
            }
        }
		/// <summary>
		/// Hidden from debugger views, so the entity is inspected through the Entity property
		/// instead of this field.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm _entity;
        #endregion
    }
}
