/*
 * Wraps a ResourcesDB entity in an object that raises change notifications and can be serialized
 * as a data contract. Its number-valued properties read and write straight through to the wrapped
 * entity. Each setter checks the new value against the entity's current one. Only when they differ
 * does it raise PropertyChanging, write the entity, then raise PropertyChanged with the property
 * name. The Model property keeps two parent links in step: this object's parent Model and its
 * collection, and the wrapped entity's parent entity and its collection. Entity must be set before
 * any property is used, which the constructors and the deserialization callback both do through
 * Initialize.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    [System.Runtime.Serialization.DataContract(IsReference = true)]
    public class Model_MC_accel_param : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and every PropertyChanging raise. Its property name is empty,
        /// so listeners are not told which property is about to change.
        /// </summary>
        private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::AlroVex.SI.Entities.ResourcesDB.Model_MC_accel_param _entity;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangingEventHandler _propertyChanging;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Parent at the wrapper level, held apart from Entity.Model, which points at the parent's
        /// entity instead.
        /// </summary>
        private Model _Model;
        public Model_MC_accel_param()
        {
            Initialize();
        }

        /// <summary>
        /// Passing null falls back to a fresh entity, the same as the parameterless constructor.
        /// </summary>
        public Model_MC_accel_param(global::AlroVex.SI.Entities.ResourcesDB.Model_MC_accel_param entity)
        {
            Initialize(entity);
        }

        internal global::AlroVex.SI.Entities.ResourcesDB.Model_MC_accel_param Entity
        {
            get
            {
                return _entity;
            }
            set
            {
                _entity = value;
            }
        }

        /// <summary>
        /// /// PropertyChanging event ///
        /// </summary>
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Lock-free subscription. It builds a combined delegate from a snapshot and
                // publishes it only if the field still holds that snapshot. If another thread
                // changed the field meanwhile, CompareExchange returns the newer value and the
                // loop retries with it.
                var current = _propertyChanging;

                while (true)
                {
                    var previous = current;
                    var combined = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Combine(previous, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanging, combined, previous);

                    // CompareExchange returned the snapshot, so the exchange took effect.
                    if (previous == current)
                        return;
                }
            }

            remove
            {
                var current = _propertyChanging;

                while (true)
                {
                    var previous = current;
                    // Removing a handler that was never added leaves the list as it was, so the
                    // loop still ends after one successful exchange.
                    var reduced = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Remove(previous, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanging, reduced, previous);

                    if (previous == current)
                        return;
                }
            }
        }

        /// <summary>
        /// /// PropertyChanged event ///
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Same lock-free retry as PropertyChanging, applied to the PropertyChanged list.
                var current = _propertyChanged;

                while (true)
                {
                    var previous = current;
                    var combined = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(previous, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combined, previous);

                    if (previous == current)
                        return;
                }
            }

            remove
            {
                var current = _propertyChanged;

                while (true)
                {
                    var previous = current;
                    var reduced = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(previous, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanged, reduced, previous);

                    if (previous == current)
                        return;
                }
            }
        }

        /// <summary>
        /// /// PropertyChanging event raiser ///
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (_propertyChanging is not null)
                _propertyChanging(this, emptyChangingEventArgs);
        }

        /// <summary>
        /// /// PropertyChanged event raiser ///
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            // A new argument object per raise carries the name each setter passes through nameof.
            if (_propertyChanged is not null)
                _propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// /// All entity fields ///
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.KeyAttribute()]
        public int Model_MC_accel_param_id
        {
            get
            {
                return Entity.Model_MC_accel_param_id;
            }
            set
            {
                // Assigning the value already held raises no events and leaves the entity
                // untouched.
                if (Entity.Model_MC_accel_param_id != value)
                {
                    SendPropertyChanging();
                    Entity.Model_MC_accel_param_id = value;
                    SendPropertyChanged(nameof(Model_MC_accel_param_id));
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    SendPropertyChanged(nameof(Model_id));
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MC_class
        {
            get
            {
                return Entity.MC_class;
            }

            set
            {
                if (Entity.MC_class != value)
                {
                    SendPropertyChanging();
                    Entity.MC_class = value;
                    SendPropertyChanged(nameof(MC_class));
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Parameter
        {
            get
            {
                return Entity.Parameter;
            }
            set
            {
                if (Entity.Parameter != value)
                {
                    SendPropertyChanging();
                    Entity.Parameter = value;
                    SendPropertyChanged(nameof(Parameter));
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Distance
        {
            get
            {
                return Entity.Distance;
            }
            set
            {
                // The float comparison uses ==, so 0.0 and -0.0 count as equal and switching
                // between them neither writes nor notifies. NaN never equals itself, so assigning
                // NaN over NaN still raises both events and rewrites.
                if (!(Entity.Distance == value))
                {
                    SendPropertyChanging();
                    Entity.Distance = value;
                    SendPropertyChanged(nameof(Distance));
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Rate
        {
            get
            {
                return Entity.Rate;
            }
            set
            {
                // Same float equality rule as Distance.
                if (!(Entity.Rate == value))
                {
                    SendPropertyChanging();
                    Entity.Rate = value;
                    SendPropertyChanged(nameof(Rate));
                }
            }
        }

        public Model Model
        {
            get
            {
                return _Model;
            }

            set
            {
                // Compares by reference, so reassigning the same parent instance does nothing at
                // all.
                if (!ReferenceEquals(_Model, value))
                {
                    SendPropertyChanging();
                    var previous = _Model;

                    // Detaches from the old parent on both levels. It clears the entity's parent
                    // reference, removes the entity from the old parent entity's collection,
                    // clears _Model, then removes this wrapper from the old parent's wrapper
                    // collection.
                    if (previous != null)
                    {
                        Entity.Model = null;
                        previous.Entity.Model_MC_accel_params.Remove(Entity);
                        _Model = null;
                        previous.Model_MC_accel_params.Remove(this);
                    }

                    // With a null value the object is left detached once the old links are gone,
                    // and PropertyChanged still fires.
                    _Model = value;

                    if (value != null)
                    {
                        // Registers this wrapper in the new parent's wrapper collection, whether
                        // or not the entity link below is needed.
                        value.Model_MC_accel_params.Add(this);

                        // Skips the entity link when the entity already points at the new parent's
                        // entity, for instance an entity loaded with its parent. This avoids
                        // adding it to that parent's entity collection a second time.
                        if (!ReferenceEquals(Entity.Model, value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_MC_accel_params.Add(Entity);
                        }
                    }

                    SendPropertyChanged(nameof(Model));
                }
            }
        }

        private void Initialize(global::AlroVex.SI.Entities.ResourcesDB.Model_MC_accel_param entity = null)
        {
            // A null argument creates an empty entity, so Entity is never null once construction
            // finishes.
            Entity = entity ?? new global::AlroVex.SI.Entities.ResourcesDB.Model_MC_accel_param();
        }

        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            // DataContractSerializer does not run constructors. Without this call Entity would be
            // null and setting the first data member would throw a NullReferenceException.
            Initialize();
        }

        static Model_MC_accel_param()
        {
            // Runs once before first use of the type, creating the shared argument that
            // SendPropertyChanging passes to every listener.
            emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(string.Empty);
        }
    }
}
