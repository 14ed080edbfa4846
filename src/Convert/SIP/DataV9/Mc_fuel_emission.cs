/*
 * Wraps a ProjectDB entity and exposes its columns as data-contract properties that raise change
 * notifications. Every scalar property reads from and writes straight through to the wrapped
 * entity. A setter raises PropertyChanging, stores the value on the entity, then raises
 * PropertyChanged, and it skips all three steps when the value is unchanged. The Movement_class
 * navigation keeps the wrapper-level and entity-level sides of the parent link in step.
 * Construction and deserialization both go through Initialize, so an entity exists before any
 * property is touched.
 */
#nullable enable
#pragma warning disable 1591

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference makes the data-contract serializer preserve object identity, so an instance
    /// reached from several places is written once and referenced thereafter.
    /// </summary>
    [System.Runtime.Serialization.DataContract(IsReference = true)]
    public class Mc_fuel_emission : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One static instance with an empty property name is shared by every PropertyChanging
        /// raise, so listeners cannot tell which property is about to change.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new(string.Empty);
    
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Mc_fuel_emission? _entity;

        /// <summary>
        /// Starts from a new, empty entity created by Initialize.
        /// </summary>
        public Mc_fuel_emission()
        {
            Initialize();
        }
    
        /// <summary>
        /// Wraps the given entity by reference, so property writes land on that entity; null falls
        /// back to a new one.
        /// </summary>
        public Mc_fuel_emission(AlroVex.SI.Entities.ProjectDB.Mc_fuel_emission? entity)
        {
            Initialize(entity);
        }
    
        /// <summary>
        /// The setter assigns directly, without Initialize's null fallback and without change
        /// events. Callers must therefore not store null here.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Mc_fuel_emission? Entity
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
    
#pragma warning disable 0067
        /// <summary>
        /// Holds the delegate list behind the public PropertyChanging accessors;
        /// SendPropertyChanging raises this field directly.
        /// </summary>
        [field: System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private event System.ComponentModel.PropertyChangingEventHandler? _propertyChanging;
#pragma warning restore 0067
        public event System.ComponentModel.PropertyChangingEventHandler? PropertyChanging
        {
            add
            {
                System.ComponentModel.PropertyChangingEventHandler? current;
                System.ComponentModel.PropertyChangingEventHandler? eventHandler = this._propertyChanging;
                // Delegates are immutable, so Combine builds a new list. CompareExchange publishes
                // it only if the field still holds the list it was built from; otherwise the loop
                // retries on the value another thread stored.
                do
                {
                    current = eventHandler;
                    System.ComponentModel.PropertyChangingEventHandler? newValue = (System.ComponentModel.PropertyChangingEventHandler?)System.Delegate.Combine(current, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, newValue, current);
                }
                while ((object?)eventHandler != current);
            }
    
            // Uses the same retry loop as add; removing a handler that is not subscribed leaves
            // the list unchanged.
            remove
            {
                System.ComponentModel.PropertyChangingEventHandler? current;
                System.ComponentModel.PropertyChangingEventHandler? eventHandler = this._propertyChanging;
                do
                {
                    current = eventHandler;
                    System.ComponentModel.PropertyChangingEventHandler? newValue = (System.ComponentModel.PropertyChangingEventHandler?)System.Delegate.Remove(current, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, newValue, current);
                }
                while ((object?)eventHandler != current);
            }
        }
    
        [field: System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private event System.ComponentModel.PropertyChangedEventHandler? _propertyChanged;
        /// <summary>
        /// Uses the same lock-free add and remove loops as PropertyChanging, applied to the
        /// PropertyChanged delegate list.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler? current;
                System.ComponentModel.PropertyChangedEventHandler? eventHandler = this._propertyChanged;
                do
                {
                    current = eventHandler;
                    System.ComponentModel.PropertyChangedEventHandler? newValue = (System.ComponentModel.PropertyChangedEventHandler?)System.Delegate.Combine(current, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, newValue, current);
                }
                while ((object?)eventHandler != current);
            }
    
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler? current;
                System.ComponentModel.PropertyChangedEventHandler? eventHandler = this._propertyChanged;
                do
                {
                    current = eventHandler;
                    System.ComponentModel.PropertyChangedEventHandler? newValue = (System.ComponentModel.PropertyChangedEventHandler?)System.Delegate.Remove(current, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, newValue, current);
                }
                while ((object?)eventHandler != current);
            }
        }
    
        /// <summary>
        /// Raised before the entity is written, so a handler still sees the old value.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging.Invoke(this, emptyChangingEventArgs);
            }
        }
    
        /// <summary>
        /// Unlike the changing event, this builds new arguments that carry the property name on
        /// each raise.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Key marks this as the identifying property for data-annotation consumers; the value
        /// itself lives on the entity.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        [System.ComponentModel.DataAnnotations.Key()]
        public int Mc_fuel_emission_id
        {
            get
            {
                return this.Entity.Mc_fuel_emission_id;
            }
    
            set
            {
                // Because of the equality guard, assigning the current value raises no events; for
                // example, setting 7 over 7 is silent.
                if ((this.Entity.Mc_fuel_emission_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Mc_fuel_emission_id = value;
                    this.SendPropertyChanged("Mc_fuel_emission_id");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public int Movement_class_id
        {
            get
            {
                // A plain column on the entity. Setting it does not update the Movement_class
                // navigation wrapper, and that setter does not touch this value.
                return this.Entity.Movement_class_id;
            }
    
            set
            {
                if ((this.Entity.Movement_class_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Movement_class_id = value;
                    this.SendPropertyChanged("Movement_class_id");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public int Emission_class
        {
            get
            {
                return this.Entity.Emission_class;
            }
    
            set
            {
                if ((this.Entity.Emission_class != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Emission_class = value;
                    this.SendPropertyChanged("Emission_class");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public float Idle
        {
            get
            {
                return this.Entity.Idle;
            }
    
            set
            {
                // For floats, NaN != NaN is true, so assigning NaN over NaN raises both events
                // every time, while 1.5 over 1.5 raises none.
                if ((this.Entity.Idle != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Idle = value;
                    this.SendPropertyChanged("Idle");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public float A
        {
            get
            {
                return this.Entity.A;
            }
    
            set
            {
                if ((this.Entity.A != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.A = value;
                    this.SendPropertyChanged("A");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public float B
        {
            get
            {
                return this.Entity.B;
            }
    
            set
            {
                if ((this.Entity.B != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.B = value;
                    this.SendPropertyChanged("B");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public float Beta1
        {
            get
            {
                return this.Entity.Beta1;
            }
    
            set
            {
                if ((this.Entity.Beta1 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Beta1 = value;
                    this.SendPropertyChanged("Beta1");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public float Beta2
        {
            get
            {
                return this.Entity.Beta2;
            }
    
            set
            {
                if ((this.Entity.Beta2 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Beta2 = value;
                    this.SendPropertyChanged("Beta2");
                }
            }
        }

        /// <summary>
        /// Wrapper-side parent reference. It is kept separate from Entity.Movement_class and is
        /// synchronized with it only through the setter below.
        /// </summary>
        private Movement_class? _Movement_class;
        
        public Movement_class? Movement_class
        {
            get
            {
                return this._Movement_class;
            }

            set
            {
                if ((_Movement_class != value))
                {
                    this.SendPropertyChanging();
                    Movement_class? previousValue = this._Movement_class;
                    // Detaches from the old parent on both levels: it clears the entity link and
                    // removes the entity from the old parent's entity collection, then clears the
                    // wrapper link and removes this wrapper from the old parent's wrapper
                    // collection.
                    if (previousValue != null)
                    {
                        this.Entity.Movement_class = null;
                        previousValue.Entity.Mc_fuel_emissions.Remove(this.Entity);
                        this._Movement_class = null;
                        previousValue.Mc_fuel_emissions.Remove(this);
                    }

                    this._Movement_class = value;
                    if (value != null)
                    {
                        // Drops any other wrapper around the same entity before adding this one,
                        // so the parent holds at most one wrapper per entity. For example, if two
                        // wrappers are built over one entity and both are assigned, only the later
                        // one remains.
                        value.Mc_fuel_emissions.RemoveWhere(o => o.Entity == Entity);
                        value.Mc_fuel_emissions.Add(this);
                        // The entity link is written only when it differs. When the entity already
                        // points at value.Entity, as after loading, the entity is not added a
                        // second time to the parent's entity collection.
                        if (((object?)Entity.Movement_class != (object?)value.Entity))
                        {
                            this.Entity.Movement_class = value.Entity;
                            value.Entity.Mc_fuel_emissions.Add(this.Entity);
                        }
                    }
                    // Raised only after both levels point at the new parent, or at nothing when
                    // value is null.
                    this.SendPropertyChanged("Movement_class");
                }
            }
        }
    
        /// <summary>
        /// Shared by both constructors and the deserialization hook; a null argument yields a new,
        /// empty entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Mc_fuel_emission? entity = null)
        {
            this.Entity = entity ?? new();
        }
    
        /// <summary>
        /// The data-contract serializer creates the object without running a constructor. Without
        /// this hook, Entity would be null when the DataMember setters run and they would fail.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Runtime.Serialization.OnDeserializing()]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Values read during deserialization then flow through the normal setters into this
            // new entity.
            this.Initialize(null);
        }
    }
}
#pragma warning restore 1591
