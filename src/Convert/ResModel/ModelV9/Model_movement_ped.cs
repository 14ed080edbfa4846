/*
 * Wraps a ResourcesDB Model_movement_ped entity and exposes each of its columns as a serializable
 * property that raises change notifications. Every data property reads from and writes to the
 * wrapped entity; it keeps no copy of the value. A setter first compares with the stored value,
 * then raises PropertyChanging, stores the new value, and raises PropertyChanged with the
 * property's name. The Model navigation property keeps the wrapper-level parent link and the
 * entity-level parent link in step. Both constructors and deserialization go through Initialize,
 * so a wrapped entity exists before any property is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ResourcesDB;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference makes the data contract serializer keep object identity, so a wrapper reached
    /// twice in one graph, for example through a parent collection and directly, is written once
    /// and then referenced, not duplicated.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Model_movement_ped
        : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance is used for every PropertyChanging raise on every object, so no
        /// argument object is allocated per set; its name is empty, so listeners cannot tell from
        /// it which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Entities.ResourcesDB.Model_movement_ped _entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Wrapper-level parent, kept separately from Entity.Model and changed only through the
        /// Model property; it is not a DataMember.
        /// </summary>
        private Model _Model;

        /// <summary>
        /// Starts with a fresh, empty entity, so every property can be read right away without a
        /// null check.
        /// </summary>
        public Model_movement_ped()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps the given entity without copying it, so later sets through this wrapper change
        /// that same entity object; passing null gives a fresh entity instead.
        /// </summary>
        public Model_movement_ped(Entities.ResourcesDB.Model_movement_ped entity)
        {
            Initialize(entity);
        }

        /// <summary>
        /// Internal access to the wrapped entity. The setter swaps the backing object without
        /// raising any notification and without touching _Model, so listeners are not told that
        /// every column may now read differently.
        /// </summary>
        internal Entities.ResourcesDB.Model_movement_ped Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        #region INotifyPropertyChanging & INotifyPropertyChanged

        /// <summary>
        /// Custom accessors replace the compiler's default field-like event so they can work on the
        /// private _propertyChanging field directly.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler oldHandler;
                PropertyChangingEventHandler newHandler;
                // Compare-and-swap loop: build a new combined delegate from a snapshot and store
                // it only if the field still holds that snapshot. For example, if two threads both
                // read handler A, one stores A+B, and the other's CompareExchange sees A+B instead
                // of A, so it retries and stores A+B+C rather than losing B.
                do
                {
                    oldHandler = _propertyChanging;
                    newHandler = (PropertyChangingEventHandler)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _propertyChanging, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                PropertyChangingEventHandler oldHandler;
                PropertyChangingEventHandler newHandler;
                // Same retry loop for removal. Delegate.Remove returns the list unchanged when the
                // handler is not in it, so removing an unknown handler is harmless. Removing the
                // last handler stores null.
                do
                {
                    oldHandler = _propertyChanging;
                    newHandler = (PropertyChangingEventHandler)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _propertyChanging, newHandler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Same lock-free subscribe and unsubscribe pattern as PropertyChanging, applied to the
        /// _propertyChanged field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler newHandler;
                do
                {
                    oldHandler = _propertyChanged;
                    newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler newHandler;
                do
                {
                    oldHandler = _propertyChanged;
                    newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newHandler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Raised by every setter before the entity is modified, so a listener still sees the old
        /// value. It is virtual, so a subclass can intercept or suppress the notification.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raised after the entity has been updated, with a new argument object carrying the exact
        /// property name string passed in by the setter.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((_propertyChanged != null))
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Key marks this column as the identity for DataAnnotations-aware consumers; the property
        /// otherwise behaves like every other pass-through column.
        /// </summary>
        [Key]
        [DataMember]
        public int Model_movement_ped_id
        {
            get
            {
                return _entity.Model_movement_ped_id;
            }
            set
            {
                // Comparing first means assigning the current value raises no events and leaves
                // the entity untouched; only a real change produces a Changing/Changed pair.
                if ((_entity.Model_movement_ped_id != value))
                {
                    SendPropertyChanging();
                    _entity.Model_movement_ped_id = value;
                    SendPropertyChanged("Model_movement_ped_id");
                }
            }
        }

        /// <summary>
        /// Stores the parent's id column only. Setting it does not change the Model navigation
        /// property or _Model, and setting Model does not assign this value in the code shown here.
        /// </summary>
        [DataMember]
        public int Model_id
        {
            get
            {
                return _entity.Model_id;
            }
            set
            {
                if ((_entity.Model_id != value))
                {
                    SendPropertyChanging();
                    _entity.Model_id = value;
                    SendPropertyChanged("Model_id");
                }
            }
        }

        [DataMember]
        public System.Single Volume
        {
            get
            {
                return _entity.Volume;
            }
            set
            {
                // The comparison uses float inequality, so NaN never equals itself. Assigning NaN
                // over a stored NaN therefore still raises both events, while 0.0 and -0.0 compare
                // equal and raise none.
                if ((_entity.Volume != value))
                {
                    SendPropertyChanging();
                    _entity.Volume = value;
                    SendPropertyChanged("Volume");
                }
            }
        }

        [DataMember]
        public System.Single Peak_flow_factor
        {
            get
            {
                return _entity.Peak_flow_factor;
            }
            set
            {
                if ((_entity.Peak_flow_factor != value))
                {
                    SendPropertyChanging();
                    _entity.Peak_flow_factor = value;
                    SendPropertyChanged("Peak_flow_factor");
                }
            }
        }

        [DataMember]
        public System.Single Flow_scale
        {
            get
            {
                return _entity.Flow_scale;
            }
            set
            {
                if ((_entity.Flow_scale != value))
                {
                    SendPropertyChanging();
                    _entity.Flow_scale = value;
                    SendPropertyChanged("Flow_scale");
                }
            }
        }

        [DataMember]
        public System.Single Growth_rate
        {
            get
            {
                return _entity.Growth_rate;
            }
            set
            {
                if ((_entity.Growth_rate != value))
                {
                    SendPropertyChanging();
                    _entity.Growth_rate = value;
                    SendPropertyChanged("Growth_rate");
                }
            }
        }

        /// <summary>
        /// This flag and the Crossing_distance value below are stored independently; changing one
        /// setter never alters or validates the other.
        /// </summary>
        [DataMember]
        public System.Boolean Crossing_distance_user
        {
            get
            {
                return _entity.Crossing_distance_user;
            }
            set
            {
                if ((_entity.Crossing_distance_user != value))
                {
                    SendPropertyChanging();
                    _entity.Crossing_distance_user = value;
                    SendPropertyChanged("Crossing_distance_user");
                }
            }
        }

        [DataMember]
        public System.Single Crossing_distance
        {
            get
            {
                return _entity.Crossing_distance;
            }
            set
            {
                if ((_entity.Crossing_distance != value))
                {
                    SendPropertyChanging();
                    _entity.Crossing_distance = value;
                    SendPropertyChanged("Crossing_distance");
                }
            }
        }

        [DataMember]
        public System.Single Opposing_ped_factor
        {
            get
            {
                return _entity.Opposing_ped_factor;
            }
            set
            {
                if ((_entity.Opposing_ped_factor != value))
                {
                    SendPropertyChanging();
                    _entity.Opposing_ped_factor = value;
                    SendPropertyChanged("Opposing_ped_factor");
                }
            }
        }

        [DataMember]
        public System.Boolean Practical_degree_of_saturation_user
        {
            get
            {
                return _entity.Practical_degree_of_saturation_user;
            }
            set
            {
                if ((_entity.Practical_degree_of_saturation_user != value))
                {
                    SendPropertyChanging();
                    _entity.Practical_degree_of_saturation_user = value;
                    SendPropertyChanged("Practical_degree_of_saturation_user");
                }
            }
        }

        [DataMember]
        public System.Single Practical_degree_of_saturation
        {
            get
            {
                return _entity.Practical_degree_of_saturation;
            }
            set
            {
                if ((_entity.Practical_degree_of_saturation != value))
                {
                    SendPropertyChanging();
                    _entity.Practical_degree_of_saturation = value;
                    SendPropertyChanged("Practical_degree_of_saturation");
                }
            }
        }

        /// <summary>
        /// Unlike the green and walk times, this Int32 is read with no cast, so the entity field is
        /// returned exactly as stored.
        /// </summary>
        [DataMember]
        public System.Int32 Saturation_flow_rate
        {
            get
            {
                return _entity.Saturation_flow_rate;
            }
            set
            {
                if ((_entity.Saturation_flow_rate != value))
                {
                    SendPropertyChanging();
                    _entity.Saturation_flow_rate = value;
                    SendPropertyChanged("Saturation_flow_rate");
                }
            }
        }

        [DataMember]
        public System.Single Walking_speed
        {
            get
            {
                return _entity.Walking_speed;
            }
            set
            {
                if ((_entity.Walking_speed != value))
                {
                    SendPropertyChanging();
                    _entity.Walking_speed = value;
                    SendPropertyChanged("Walking_speed");
                }
            }
        }

        [DataMember]
        public System.Single Approach_distance
        {
            get
            {
                return _entity.Approach_distance;
            }
            set
            {
                if ((_entity.Approach_distance != value))
                {
                    SendPropertyChanging();
                    _entity.Approach_distance = value;
                    SendPropertyChanged("Approach_distance");
                }
            }
        }

        [DataMember]
        public System.Boolean Exit_distance_user
        {
            get
            {
                return _entity.Exit_distance_user;
            }
            set
            {
                if ((_entity.Exit_distance_user != value))
                {
                    SendPropertyChanging();
                    _entity.Exit_distance_user = value;
                    SendPropertyChanged("Exit_distance_user");
                }
            }
        }

        [DataMember]
        public System.Single Exit_distance
        {
            get
            {
                return _entity.Exit_distance;
            }
            set
            {
                if ((_entity.Exit_distance != value))
                {
                    SendPropertyChanging();
                    _entity.Exit_distance = value;
                    SendPropertyChanged("Exit_distance");
                }
            }
        }

        [DataMember]
        public System.Single Queue_space
        {
            get
            {
                return _entity.Queue_space;
            }
            set
            {
                if ((_entity.Queue_space != value))
                {
                    SendPropertyChanging();
                    _entity.Queue_space = value;
                    SendPropertyChanged("Queue_space");
                }
            }
        }

        [DataMember]
        public System.Single Crossing_setback_distance
        {
            get
            {
                return _entity.Crossing_setback_distance;
            }
            set
            {
                if ((_entity.Crossing_setback_distance != value))
                {
                    SendPropertyChanging();
                    _entity.Crossing_setback_distance = value;
                    SendPropertyChanged("Crossing_setback_distance");
                }
            }
        }

        [DataMember]
        public System.Single Crosswalk_space
        {
            get
            {
                return _entity.Crosswalk_space;
            }
            set
            {
                if ((_entity.Crosswalk_space != value))
                {
                    SendPropertyChanging();
                    _entity.Crosswalk_space = value;
                    SendPropertyChanged("Crosswalk_space");
                }
            }
        }

        [DataMember]
        public System.Boolean Conflict_zone_length_user
        {
            get
            {
                return _entity.Conflict_zone_length_user;
            }
            set
            {
                if ((_entity.Conflict_zone_length_user != value))
                {
                    SendPropertyChanging();
                    _entity.Conflict_zone_length_user = value;
                    SendPropertyChanged("Conflict_zone_length_user");
                }
            }
        }

        [DataMember]
        public System.Single Conflict_zone_length
        {
            get
            {
                return _entity.Conflict_zone_length;
            }
            set
            {
                if ((_entity.Conflict_zone_length != value))
                {
                    SendPropertyChanging();
                    _entity.Conflict_zone_length = value;
                    SendPropertyChanged("Conflict_zone_length");
                }
            }
        }

        [DataMember]
        public System.Boolean Minimum_green_time_user
        {
            get
            {
                return _entity.Minimum_green_time_user;
            }
            set
            {
                if ((_entity.Minimum_green_time_user != value))
                {
                    SendPropertyChanging();
                    _entity.Minimum_green_time_user = value;
                    SendPropertyChanged("Minimum_green_time_user");
                }
            }
        }

        /// <summary>
        /// The getter narrows the entity's value with an explicit int cast, while the setter
        /// compares and stores in the entity field's own type. If that type can hold a value that
        /// int cannot represent exactly, a read followed by a write of the same number may still
        /// count as a change.
        /// </summary>
        [DataMember]
        public System.Int32 Minimum_green_time
        {
            get
            {
                return (int)_entity.Minimum_green_time;
            }
            set
            {
                if ((_entity.Minimum_green_time != value))
                {
                    SendPropertyChanging();
                    _entity.Minimum_green_time = value;
                    SendPropertyChanged("Minimum_green_time");
                }
            }
        }

        [DataMember]
        public System.Boolean Maximum_green_time_user
        {
            get
            {
                return _entity.Maximum_green_time_user;
            }
            set
            {
                if ((_entity.Maximum_green_time_user != value))
                {
                    SendPropertyChanging();
                    _entity.Maximum_green_time_user = value;
                    SendPropertyChanged("Maximum_green_time_user");
                }
            }
        }

        /// <summary>
        /// Uses the same cast-on-read pattern as Minimum_green_time. No ordering check is made
        /// between the minimum and maximum values or their user flags.
        /// </summary>
        [DataMember]
        public System.Int32 Maximum_green_time
        {
            get
            {
                return (int)_entity.Maximum_green_time;
            }
            set
            {
                if ((_entity.Maximum_green_time != value))
                {
                    SendPropertyChanging();
                    _entity.Maximum_green_time = value;
                    SendPropertyChanged("Maximum_green_time");
                }
            }
        }

        /// <summary>
        /// Stores an int option code with no range check, and it is passed through unchanged.
        /// Actuation_percent below is likewise not clamped to any range.
        /// </summary>
        [DataMember]
        public System.Int32 Actuation_option
        {
            get
            {
                return _entity.Actuation_option;
            }
            set
            {
                if ((_entity.Actuation_option != value))
                {
                    SendPropertyChanging();
                    _entity.Actuation_option = value;
                    SendPropertyChanged("Actuation_option");
                }
            }
        }

        [DataMember]
        public System.Single Actuation_percent
        {
            get
            {
                return _entity.Actuation_percent;
            }
            set
            {
                if ((_entity.Actuation_percent != value))
                {
                    SendPropertyChanging();
                    _entity.Actuation_percent = value;
                    SendPropertyChanged("Actuation_percent");
                }
            }
        }

        [DataMember]
        public System.Boolean Is_high_priority
        {
            get
            {
                return _entity.Is_high_priority;
            }
            set
            {
                if ((_entity.Is_high_priority != value))
                {
                    SendPropertyChanging();
                    _entity.Is_high_priority = value;
                    SendPropertyChanged("Is_high_priority");
                }
            }
        }

        [DataMember]
        public System.Single Crossing_speed
        {
            get
            {
                return _entity.Crossing_speed;
            }
            set
            {
                if ((_entity.Crossing_speed != value))
                {
                    SendPropertyChanging();
                    _entity.Crossing_speed = value;
                    SendPropertyChanged("Crossing_speed");
                }
            }
        }

        /// <summary>
        /// This and the following time properties up to Clearance2_time all narrow the entity's
        /// value to int on read and store the int back on write.
        /// </summary>
        [DataMember]
        public System.Int32 Minimum_walk_time
        {
            get
            {
                return (int)_entity.Minimum_walk_time;
            }
            set
            {
                if ((_entity.Minimum_walk_time != value))
                {
                    SendPropertyChanging();
                    _entity.Minimum_walk_time = value;
                    SendPropertyChanged("Minimum_walk_time");
                }
            }
        }

        [DataMember]
        public System.Int32 Minimum_clearance_time
        {
            get
            {
                return (int)_entity.Minimum_clearance_time;
            }
            set
            {
                if ((_entity.Minimum_clearance_time != value))
                {
                    SendPropertyChanging();
                    _entity.Minimum_clearance_time = value;
                    SendPropertyChanged("Minimum_clearance_time");
                }
            }
        }

        [DataMember]
        public System.Int32 Start_loss
        {
            get
            {
                return (int)_entity.Start_loss;
            }
            set
            {
                if ((_entity.Start_loss != value))
                {
                    SendPropertyChanging();
                    _entity.Start_loss = value;
                    SendPropertyChanged("Start_loss");
                }
            }
        }

        [DataMember]
        public System.Int32 End_gain
        {
            get
            {
                return (int)_entity.End_gain;
            }
            set
            {
                if ((_entity.End_gain != value))
                {
                    SendPropertyChanging();
                    _entity.End_gain = value;
                    SendPropertyChanged("End_gain");
                }
            }
        }

        [DataMember]
        public System.Boolean Clearance1_time_user
        {
            get
            {
                return _entity.Clearance1_time_user;
            }
            set
            {
                if ((_entity.Clearance1_time_user != value))
                {
                    SendPropertyChanging();
                    _entity.Clearance1_time_user = value;
                    SendPropertyChanged("Clearance1_time_user");
                }
            }
        }

        [DataMember]
        public System.Int32 Clearance1_time
        {
            get
            {
                return (int)_entity.Clearance1_time;
            }
            set
            {
                if ((_entity.Clearance1_time != value))
                {
                    SendPropertyChanging();
                    _entity.Clearance1_time = value;
                    SendPropertyChanged("Clearance1_time");
                }
            }
        }

        /// <summary>
        /// An int option stored with no range check, kept independently of the Clearance2_time
        /// value that follows.
        /// </summary>
        [DataMember]
        public System.Int32 Clearance2_time_option
        {
            get
            {
                return _entity.Clearance2_time_option;
            }
            set
            {
                if ((_entity.Clearance2_time_option != value))
                {
                    SendPropertyChanging();
                    _entity.Clearance2_time_option = value;
                    SendPropertyChanged("Clearance2_time_option");
                }
            }
        }

        [DataMember]
        public System.Int32 Clearance2_time
        {
            get
            {
                return (int)_entity.Clearance2_time;
            }
            set
            {
                if ((_entity.Clearance2_time != value))
                {
                    SendPropertyChanging();
                    _entity.Clearance2_time = value;
                    SendPropertyChanged("Clearance2_time");
                }
            }
        }

        #region Navigation Properties

        /// <summary>
        /// Parent navigation. Its setter unlinks this object from the old parent in both the
        /// wrapper graph and the entity graph, then links it to the new parent in both graphs.
        /// </summary>
        public Model Model
        {
            get
            {
                return _Model;
            }
            set
            {
                // Reference comparison, so assigning the same parent again does nothing and raises
                // no events, even if another instance would compare equal.
                if ((!ReferenceEquals(_Model, value)))
                {
                    // Raised before either graph is touched, so a listener can still observe the
                    // old parent.
                    SendPropertyChanging();
                    Model previousValue = _Model;
                    // Detach runs in a fixed order. First the entity's parent link is cleared and
                    // the entity is removed from the old parent entity's collection. Then _Model
                    // is cleared before the wrapper leaves the old parent's collection, so during
                    // that removal this object already reports no parent.
                    if ((previousValue != null))
                    {
                        Entity.Model = null;
                        previousValue.Entity.Model_movement_peds.Remove(Entity);
                        _Model = null;
                        previousValue.Model_movement_peds.Remove(this);
                    }
                    // Assigning null stops here after the detach, leaving this object without a
                    // parent in both graphs, and only PropertyChanged follows.
                    _Model = value;
                    if ((value != null))
                    {
                        // The wrapper is added to the new parent's collection before the entity
                        // link is made, so the wrapper collection changes first.
                        value.Model_movement_peds.Add(this);
                        // The entity is linked only when it does not already point at the new
                        // parent's entity. This avoids adding the same entity to that entity
                        // collection twice.
                        if ((!ReferenceEquals(Entity.Model, value.Entity)))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_movement_peds.Add(Entity);
                        }
                    }
                    // Raised only after both graphs reflect the new parent, so handlers see a
                    // consistent state.
                    SendPropertyChanged("Model");
                }
            }
        }
        #endregion

        /// <summary>
        /// Shared setup for both constructors and deserialization. A null or omitted argument is
        /// replaced by a new empty entity, and the result is stored through the Entity setter
        /// without notifications.
        /// </summary>
        private void Initialize(Entities.ResourcesDB.Model_movement_ped entity = null)
        {
            if ((entity == null))
            {
                entity = new Entities.ResourcesDB.Model_movement_ped();
            }
            Entity = entity;
        }

        /// <summary>
        /// The data contract serializer creates objects without running their constructors, so
        /// without this hook _entity would be null and the first DataMember setter would throw. A
        /// fresh entity is created before any member values are assigned. EditorBrowsable hides
        /// this method from code completion.
        /// </summary>
        [OnDeserializing()]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
