/*
 * Wraps a ResourcesDB entity of the same name in an object that reports its own changes. Every
 * data property reads from and writes to the wrapped entity. Each real change raises
 * PropertyChanging before the write and PropertyChanged, with the property's name, after it. The
 * entity comes from a constructor argument, or Initialize creates a new one; Initialize also runs
 * at the start of data-contract deserialization, so the deserializer's setter calls have an entity
 * to write to. The Model property keeps a two-sided parent link in step at both levels: the
 * wrapper collections and the entity collections of the old and new Model. Event subscriptions are
 * swapped in atomically, but the property setters take no lock.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// With IsReference set, the data-contract serializer writes each instance once and refers back
    /// to it after that, so shared and cyclic references survive a round trip. Only members marked
    /// DataMember are serialized. Model, Entity and the handler fields are not, so a deserialized
    /// instance starts with no subscribers and no parent wrapper.
    /// </summary>
    [System.Runtime.Serialization.DataContract(IsReference=true)]
    public class Model_movement_vehicle_od : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// One instance, created by the static constructor, is shared by every object and every
        /// property and is passed to each PropertyChanging call. Its property name is the same for
        /// every change, so a handler cannot learn from these args which property is about to
        /// change.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od _entity;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// The parent wrapper, tracked apart from Entity.Model. Only the Model setter assigns it,
        /// and that setter keeps the two links in step.
        /// </summary>
        private Model _Model;
        
        public Model_movement_vehicle_od()
        {
            // At this point _entity has not been assigned yet, so this.Entity is null. Initialize
            // therefore creates a new entity whose fields hold their default values.
            Initialize(this.Entity);
        }
        
        /// <summary>
        /// Stores the reference it is given, so changes made through this wrapper land on the
        /// caller's entity. A null argument gives the same result as the parameterless constructor.
        /// </summary>
        public Model_movement_vehicle_od(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od entity)
        {
            Initialize(entity);
        }
        
        /// <summary>
        /// Internal, so only this assembly can reach or swap the entity. Assigning a new entity
        /// redirects every property getter at once, but it raises no events and leaves _Model
        /// unchanged.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od Entity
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
        
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            // Subscribes without a lock. Delegates are immutable, so each attempt builds a new
            // combined delegate and publishes it only if the field still holds the value it was
            // built from.
            add
            {
                System.ComponentModel.PropertyChangingEventHandler expected;
                // Takes a snapshot of the current list. The loop retries from whatever value the
                // CompareExchange call reports.
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                do
                {
                    expected = current;
                    System.ComponentModel.PropertyChangingEventHandler combined = ((System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Combine(expected, value)));
                    // CompareExchange writes combined only if the field still equals expected, and
                    // it returns the value it found. If another thread subscribed in between, the
                    // returned value differs from expected, and the loop rebuilds the delegate
                    // from that newer list so no subscription is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, expected);
                }
                while ((current != expected));
            }
            // Unsubscribes with the same retry loop. Delegate.Remove takes out the last matching
            // occurrence of value. Removing a handler that was never added leaves the list as it
            // is, and removing the last one sets the field back to null.
            remove
            {
                System.ComponentModel.PropertyChangingEventHandler expected;
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                do
                {
                    expected = current;
                    System.ComponentModel.PropertyChangingEventHandler combined = ((System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Remove(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, expected);
                }
                while ((current != expected));
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            // Same atomic combine-and-retry pattern as PropertyChanging, applied to the changed
            // handler field.
            add
            {
                System.ComponentModel.PropertyChangedEventHandler expected;
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                do
                {
                    expected = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, expected);
                }
                while ((current != expected));
            }
            // Mirrors the PropertyChanging remove accessor, so an emptied list becomes null and
            // the raise method skips the call.
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler expected;
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                do
                {
                    expected = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, expected);
                }
                while ((current != expected));
            }
        }
        
        /// <summary>
        /// Every setter calls this before writing the entity, so a handler that reads the property
        /// here still sees the old value. If a handler throws, the exception escapes the setter
        /// before the write, and the stored value stays as it was.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Called after the write, so handlers read the new value. It builds a fresh args object on
        /// each call. The name passed in must match the property's real name, so a renamed property
        /// needs its string literal updated too, or listeners matching on the name will miss it.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The Key attribute marks this as the identifier for code that reads data annotations. The
        /// setter does no uniqueness check, so two wrappers can hold the same id.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        public System.Int32 Model_movement_vehicle_od_id
        {
            get
            {
                return this.Entity.Model_movement_vehicle_od_id;
            }
            set
            {
                // This equality test is the pattern every data setter uses. Assigning the value
                // already stored, for example 0 on a new entity, raises no events and writes
                // nothing.
                if ((this.Entity.Model_movement_vehicle_od_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_movement_vehicle_od_id = value;
                    this.SendPropertyChanged("Model_movement_vehicle_od_id");
                }
            }
        }

        /// <summary>
        /// This scalar id is stored separately from the Model property. The Model setter never
        /// writes Model_id, and this setter never changes Model, so the two can disagree unless
        /// callers keep them in step.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Model_id
        {
            get
            {
                return this.Entity.Model_id;
            }
            set
            {
                if ((this.Entity.Model_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }

        /// <summary>
        /// For Single properties, the != test treats NaN as always different from itself. Assigning
        /// NaN when NaN is already stored still raises both events and writes again.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Peak_flow_factor
        {
            get
            {
                return this.Entity.Peak_flow_factor;
            }
            set
            {
                if ((this.Entity.Peak_flow_factor != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Peak_flow_factor = value;
                    this.SendPropertyChanged("Peak_flow_factor");
                }
            }
        }

        /// <summary>
        /// 0.0f and -0.0f compare equal. Changing Flow_scale from 0 to -0 therefore raises nothing,
        /// and the sign of zero is not stored.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Flow_scale
        {
            get
            {
                return this.Entity.Flow_scale;
            }
            set
            {
                if ((this.Entity.Flow_scale != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_scale = value;
                    this.SendPropertyChanged("Flow_scale");
                }
            }
        }

        /// <summary>
        /// No range is enforced: negative, zero and very large rates are written as given, and any
        /// limits are left to other code.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Growth_rate
        {
            get
            {
                return this.Entity.Growth_rate;
            }
            set
            {
                if ((this.Entity.Growth_rate != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Growth_rate = value;
                    this.SendPropertyChanged("Growth_rate");
                }
            }
        }

        /// <summary>
        /// This flag is stored on its own. Changing it leaves Approach_distance as it is, and
        /// setting the distance does not set the flag.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Approach_distance_user
        {
            get
            {
                return this.Entity.Approach_distance_user;
            }
            set
            {
                if ((this.Entity.Approach_distance_user != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Approach_distance_user = value;
                    this.SendPropertyChanged("Approach_distance_user");
                }
            }
        }

        /// <summary>
        /// A PropertyChanging handler that reads this property sees the old distance, and a
        /// PropertyChanged handler sees the new one, because the write happens between the two
        /// calls.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Approach_distance
        {
            get
            {
                return this.Entity.Approach_distance;
            }
            set
            {
                if ((this.Entity.Approach_distance != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Approach_distance = value;
                    this.SendPropertyChanged("Approach_distance");
                }
            }
        }

        /// <summary>
        /// Independent of Negotiation_distance, in the same way as the approach flag and distance
        /// pair.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Negotiation_distance_user
        {
            get
            {
                return this.Entity.Negotiation_distance_user;
            }
            set
            {
                if ((this.Entity.Negotiation_distance_user != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Negotiation_distance_user = value;
                    this.SendPropertyChanged("Negotiation_distance_user");
                }
            }
        }

        /// <summary>
        /// Written straight to the entity. Only the change notifications happen in between.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Negotiation_distance
        {
            get
            {
                return this.Entity.Negotiation_distance;
            }
            set
            {
                if ((this.Entity.Negotiation_distance != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Negotiation_distance = value;
                    this.SendPropertyChanged("Negotiation_distance");
                }
            }
        }

        /// <summary>
        /// Independent of Exit_distance. Setting either one raises events for that one property
        /// only.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Exit_distance_user
        {
            get
            {
                return this.Entity.Exit_distance_user;
            }
            set
            {
                if ((this.Entity.Exit_distance_user != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Exit_distance_user = value;
                    this.SendPropertyChanged("Exit_distance_user");
                }
            }
        }

        /// <summary>
        /// Any finite or non-finite float is accepted; only the equality test guards the write.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Exit_distance
        {
            get
            {
                return this.Entity.Exit_distance;
            }
            set
            {
                if ((this.Entity.Exit_distance != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Exit_distance = value;
                    this.SendPropertyChanged("Exit_distance");
                }
            }
        }

        /// <summary>
        /// Any int is stored as given. The wrapper neither checks nor maps option codes.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Negotiation_radius_option
        {
            get
            {
                return this.Entity.Negotiation_radius_option;
            }
            set
            {
                if ((this.Entity.Negotiation_radius_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Negotiation_radius_option = value;
                    this.SendPropertyChanged("Negotiation_radius_option");
                }
            }
        }

        /// <summary>
        /// Unrelated in code to Negotiation_radius_option, so changing the option leaves the stored
        /// radius as it is.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Negotiation_radius
        {
            get
            {
                return this.Entity.Negotiation_radius;
            }
            set
            {
                if ((this.Entity.Negotiation_radius != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Negotiation_radius = value;
                    this.SendPropertyChanged("Negotiation_radius");
                }
            }
        }

        /// <summary>
        /// Toggling this flag leaves Extra_midblock_delay untouched, so an earlier delay value
        /// stays stored while the flag is false.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Has_extra_midblock_delay
        {
            get
            {
                return this.Entity.Has_extra_midblock_delay;
            }
            set
            {
                if ((this.Entity.Has_extra_midblock_delay != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Has_extra_midblock_delay = value;
                    this.SendPropertyChanged("Has_extra_midblock_delay");
                }
            }
        }

        /// <summary>
        /// Stored as a float with no range check, so a negative delay is accepted.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Extra_midblock_delay
        {
            get
            {
                return this.Entity.Extra_midblock_delay;
            }
            set
            {
                if ((this.Entity.Extra_midblock_delay != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Extra_midblock_delay = value;
                    this.SendPropertyChanged("Extra_midblock_delay");
                }
            }
        }

        /// <summary>
        /// Option codes are plain ints. Setting 3 when 3 is stored raises nothing, and any other
        /// int is written.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Turn_veh_effect_option
        {
            get
            {
                return this.Entity.Turn_veh_effect_option;
            }
            set
            {
                if ((this.Entity.Turn_veh_effect_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Turn_veh_effect_option = value;
                    this.SendPropertyChanged("Turn_veh_effect_option");
                }
            }
        }

        /// <summary>
        /// Same compare, notify and write sequence as the other Single properties.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Turn_radius
        {
            get
            {
                return this.Entity.Turn_radius;
            }
            set
            {
                if ((this.Entity.Turn_radius != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Turn_radius = value;
                    this.SendPropertyChanged("Turn_radius");
                }
            }
        }

        /// <summary>
        /// A separate option from Opposing_ped_effect_option_signals. Each one writes only its own
        /// entity field.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Opposing_ped_effect_option
        {
            get
            {
                return this.Entity.Opposing_ped_effect_option;
            }
            set
            {
                if ((this.Entity.Opposing_ped_effect_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_ped_effect_option = value;
                    this.SendPropertyChanged("Opposing_ped_effect_option");
                }
            }
        }

        /// <summary>
        /// The setter is not synchronized. Two threads setting it at once can both pass the
        /// equality test, and the last write wins.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Opposing_ped_effect_critical_gap
        {
            get
            {
                return this.Entity.Opposing_ped_effect_critical_gap;
            }
            set
            {
                if ((this.Entity.Opposing_ped_effect_critical_gap != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_ped_effect_critical_gap = value;
                    this.SendPropertyChanged("Opposing_ped_effect_critical_gap");
                }
            }
        }

        /// <summary>
        /// The change events carry no old or new value, so a handler that needs the previous
        /// headway has to read it during PropertyChanging.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Opposing_ped_effect_followup_headway
        {
            get
            {
                return this.Entity.Opposing_ped_effect_followup_headway;
            }
            set
            {
                if ((this.Entity.Opposing_ped_effect_followup_headway != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_ped_effect_followup_headway = value;
                    this.SendPropertyChanged("Opposing_ped_effect_followup_headway");
                }
            }
        }

        /// <summary>
        /// Stored as an int code, with no link to Arrival_type in this class.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Coordination_type
        {
            get
            {
                return this.Entity.Coordination_type;
            }
            set
            {
                if ((this.Entity.Coordination_type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Coordination_type = value;
                    this.SendPropertyChanged("Coordination_type");
                }
            }
        }

        /// <summary>
        /// Any int is written. Arrival_percentage is not recomputed when this changes.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Arrival_type
        {
            get
            {
                return this.Entity.Arrival_type;
            }
            set
            {
                if ((this.Entity.Arrival_type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Arrival_type = value;
                    this.SendPropertyChanged("Arrival_type");
                }
            }
        }

        /// <summary>
        /// A float written as given, with no clamping to a percentage range, so 150 or -5 are kept.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Arrival_percentage
        {
            get
            {
                return this.Entity.Arrival_percentage;
            }
            set
            {
                if ((this.Entity.Arrival_percentage != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Arrival_percentage = value;
                    this.SendPropertyChanged("Arrival_percentage");
                }
            }
        }

        /// <summary>
        /// Changing this flag does not touch Stopline_travel_time.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Stopline_travel_time_user
        {
            get
            {
                return this.Entity.Stopline_travel_time_user;
            }
            set
            {
                if ((this.Entity.Stopline_travel_time_user != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Stopline_travel_time_user = value;
                    this.SendPropertyChanged("Stopline_travel_time_user");
                }
            }
        }

        /// <summary>
        /// Unlike the distances, this value is an Int32, so a caller holding a fractional time must
        /// round it before assigning.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Stopline_travel_time
        {
            get
            {
                return this.Entity.Stopline_travel_time;
            }
            set
            {
                if ((this.Entity.Stopline_travel_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Stopline_travel_time = value;
                    this.SendPropertyChanged("Stopline_travel_time");
                }
            }
        }

        /// <summary>
        /// A Boolean stored directly, with events only when it flips.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Non_actuated
        {
            get
            {
                return this.Entity.Non_actuated;
            }
            set
            {
                if ((this.Entity.Non_actuated != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Non_actuated = value;
                    this.SendPropertyChanged("Non_actuated");
                }
            }
        }

        /// <summary>
        /// Same pattern. Setting true twice in a row raises events only the first time.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Is_high_priority
        {
            get
            {
                return this.Entity.Is_high_priority;
            }
            set
            {
                if ((this.Entity.Is_high_priority != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_high_priority = value;
                    this.SendPropertyChanged("Is_high_priority");
                }
            }
        }

        /// <summary>
        /// This is the signals counterpart of Opposing_ped_effect_option; the two are stored and
        /// notified separately.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Opposing_ped_effect_option_signals
        {
            get
            {
                return this.Entity.Opposing_ped_effect_option_signals;
            }
            set
            {
                if ((this.Entity.Opposing_ped_effect_option_signals != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_ped_effect_option_signals = value;
                    this.SendPropertyChanged("Opposing_ped_effect_option_signals");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Opposing_ped_effect_start_loss
        {
            get
            {
                // The getter casts the entity value to int, and the setter compares and assigns
                // the int against the entity field directly. A maintainer changing the entity
                // field's type needs to keep both directions compiling.
                return (int)this.Entity.Opposing_ped_effect_start_loss;
            }
            set
            {
                if ((this.Entity.Opposing_ped_effect_start_loss != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_ped_effect_start_loss = value;
                    this.SendPropertyChanged("Opposing_ped_effect_start_loss");
                }
            }
        }

        /// <summary>
        /// A plain Boolean pass-through to the entity.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Hook_turn
        {
            get
            {
                return this.Entity.Hook_turn;
            }
            set
            {
                if ((this.Entity.Hook_turn != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Hook_turn = value;
                    this.SendPropertyChanged("Hook_turn");
                }
            }
        }

        /// <summary>
        /// Independent of Early_cutoff, so clearing the flag keeps the stored cutoff value.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Is_early_cutoff
        {
            get
            {
                return this.Entity.Is_early_cutoff;
            }
            set
            {
                if ((this.Entity.Is_early_cutoff != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_early_cutoff = value;
                    this.SendPropertyChanged("Is_early_cutoff");
                }
            }
        }

        /// <summary>
        /// Float value stored with no link to Is_early_cutoff.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Early_cutoff
        {
            get
            {
                return this.Entity.Early_cutoff;
            }
            set
            {
                if ((this.Entity.Early_cutoff != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Early_cutoff = value;
                    this.SendPropertyChanged("Early_cutoff");
                }
            }
        }

        /// <summary>
        /// Independent of Late_release, in the same way as the early cutoff pair.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Boolean Is_late_release
        {
            get
            {
                return this.Entity.Is_late_release;
            }
            set
            {
                if ((this.Entity.Is_late_release != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_late_release = value;
                    this.SendPropertyChanged("Is_late_release");
                }
            }
        }

        /// <summary>
        /// Float value stored with no range check.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Late_release
        {
            get
            {
                return this.Entity.Late_release;
            }
            set
            {
                if ((this.Entity.Late_release != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Late_release = value;
                    this.SendPropertyChanged("Late_release");
                }
            }
        }

        /// <summary>
        /// An Int32 stored directly. It is not tied to Opposing_ped_effect_start_loss or End_gain.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Start_loss
        {
            get
            {
                return this.Entity.Start_loss;
            }
            set
            {
                if ((this.Entity.Start_loss != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Start_loss = value;
                    this.SendPropertyChanged("Start_loss");
                }
            }
        }

        /// <summary>
        /// An Int32 stored directly. No relation to Start_loss is enforced here.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 End_gain
        {
            get
            {
                return this.Entity.End_gain;
            }
            set
            {
                if ((this.Entity.End_gain != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.End_gain = value;
                    this.SendPropertyChanged("End_gain");
                }
            }
        }

        /// <summary>
        /// An int option stored as given. Phase_actuation_percent is not touched.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Phase_actuation_option
        {
            get
            {
                return this.Entity.Phase_actuation_option;
            }
            set
            {
                if ((this.Entity.Phase_actuation_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Phase_actuation_option = value;
                    this.SendPropertyChanged("Phase_actuation_option");
                }
            }
        }

        /// <summary>
        /// A float written with no bounds, so values outside 0 to 100 are kept.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Phase_actuation_percent
        {
            get
            {
                return this.Entity.Phase_actuation_percent;
            }
            set
            {
                if ((this.Entity.Phase_actuation_percent != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Phase_actuation_percent = value;
                    this.SendPropertyChanged("Phase_actuation_percent");
                }
            }
        }

        /// <summary>
        /// An int option independent of the zebra gap values below.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Int32 Zebra_ped_gap_acceptance_option
        {
            get
            {
                return this.Entity.Zebra_ped_gap_acceptance_option;
            }
            set
            {
                if ((this.Entity.Zebra_ped_gap_acceptance_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Zebra_ped_gap_acceptance_option = value;
                    this.SendPropertyChanged("Zebra_ped_gap_acceptance_option");
                }
            }
        }

        /// <summary>
        /// Float stored directly. Only the equality test decides whether events fire.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Zebra_ped_critical_gap
        {
            get
            {
                return this.Entity.Zebra_ped_critical_gap;
            }
            set
            {
                if ((this.Entity.Zebra_ped_critical_gap != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Zebra_ped_critical_gap = value;
                    this.SendPropertyChanged("Zebra_ped_critical_gap");
                }
            }
        }

        /// <summary>
        /// Float stored directly, with the same NaN and signed-zero behaviour as the other Single
        /// properties.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Zebra_ped_followup_headway
        {
            get
            {
                return this.Entity.Zebra_ped_followup_headway;
            }
            set
            {
                if ((this.Entity.Zebra_ped_followup_headway != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Zebra_ped_followup_headway = value;
                    this.SendPropertyChanged("Zebra_ped_followup_headway");
                }
            }
        }

        /// <summary>
        /// Declared as Single even though it counts departures, so fractional values are stored
        /// unchanged.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Single Zebra_ped_minimum_departures
        {
            get
            {
                return this.Entity.Zebra_ped_minimum_departures;
            }
            set
            {
                if ((this.Entity.Zebra_ped_minimum_departures != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Zebra_ped_minimum_departures = value;
                    this.SendPropertyChanged("Zebra_ped_minimum_departures");
                }
            }
        }

        /// <summary>
        /// Not a DataMember, so the parent link is lost on serialization and has to be reassigned
        /// afterwards.
        /// </summary>
        public Model Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                // The test compares references. Reassigning the same Model does nothing, and
                // moving to a different Model runs the full detach-then-attach sequence below.
                if ((this._Model != value))
                {
                    this.SendPropertyChanging();
                    Model oldValue = this._Model;
                    // Detaches from the previous parent on both levels before attaching, so the
                    // object never appears in two parents' collections.
                    if ((oldValue != null))
                    {
                        Entity.Model = null;
                        oldValue.Entity.Model_movement_vehicle_ods.Remove(Entity);
                        // _Model is cleared before the wrapper collection's Remove runs. Any code
                        // that this removal triggers then finds Model already null, and a setter
                        // call with null returns at the equality test instead of detaching again.
                        this._Model = null;
                        oldValue.Model_movement_vehicle_ods.Remove(this);
                    }
                    // Assigning null ends here: the object is detached from the old parent, and
                    // PropertyChanged still fires.
                    this._Model = value;
                    if ((value != null))
                    {
                        // The wrapper side is always linked to the new parent. The entity side is
                        // linked only when the check below finds it is not already pointing there.
                        value.Model_movement_vehicle_ods.Add(this);
                        // When the wrapper had no previous parent but was built around an entity
                        // already linked to value.Entity, this test is false, and the entity is
                        // not added to the collection a second time. After a detach, Entity.Model
                        // is null, so the link is rebuilt unless value.Entity is itself null.
                        if ((Entity.Model != value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_movement_vehicle_ods.Add(Entity);
                        }
                    }
                    // One changed event covers the whole move. No separate events are raised for
                    // the collections or for Model_id.
                    this.SendPropertyChanged("Model");
                }
            }
        }

        /// <summary>
        /// The only place an entity is created. The ?? keeps a supplied entity and creates a
        /// default one only for null.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od entity = null)
        {
            this.Entity = (entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od());
        }

        [global::System.Runtime.Serialization.OnDeserializing()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            Initialize(null);
        }

        /// <summary>
        /// Runs once, before the type is first used, so the shared args exist before any instance
        /// can raise PropertyChanging.
        /// </summary>
        static Model_movement_vehicle_od()
        {
            emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);
        }
    }
}
