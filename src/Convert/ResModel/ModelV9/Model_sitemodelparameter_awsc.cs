/*
 * Wraps a resources-database entity for data-contract serialization and change notification. Each
 * scalar property reads and writes straight through to the wrapped entity and raises
 * PropertyChanging and PropertyChanged only when the new value differs. The Model property keeps
 * two layers in step: this wrapper's parent link and the parent wrapper's collection, and the
 * entity's parent link and the parent entity's collection. The entity comes from the constructor
 * or is created empty by Initialize. Initialize also runs before deserialization, so DataMember
 * setters always have an entity to write into.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using Entities = AlroVex.SI.Entities.ResourcesDB;

    [System.Runtime.Serialization.DataContract(IsReference = true)]
    public class Model_sitemodelparameter_awsc : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance, built in the static constructor, is passed with every changing
        /// notification, so listeners are not told which property is about to change.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Entities.Model_sitemodelparameter_awsc _entity;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Parent at the wrapper level, held apart from Entity.Model; the Model setter updates both
        /// together.
        /// </summary>
        private Model _Model;
    
        public Model_sitemodelparameter_awsc()
        {
            this.Initialize();
        }
    
        public Model_sitemodelparameter_awsc(Entities.Model_sitemodelparameter_awsc entity)
        {
            this.Initialize(entity);
        }
    
        /// <summary>
        /// Replacing the entity here raises no notifications and does not re-link the Model parent
        /// on either layer.
        /// </summary>
        internal Entities.Model_sitemodelparameter_awsc Entity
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
            add
            {
                // Lock-free subscribe: read the current delegate list, build a combined list, and
                // store it only if the field still holds what was read. If another thread swapped
                // it in between, CompareExchange returns that newer list and the loop retries with
                // it.
                System.ComponentModel.PropertyChangingEventHandler handler = this._propertyChanging;
                System.ComponentModel.PropertyChangingEventHandler handler2;
                do
                {
                    handler2 = handler;
                    handler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this._propertyChanging, (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(handler2, value), handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                // Same compare-and-retry loop as add, with Delegate.Remove building the shorter
                // list.
                System.ComponentModel.PropertyChangingEventHandler handler = this._propertyChanging;
                System.ComponentModel.PropertyChangingEventHandler handler2;
                do
                {
                    handler2 = handler;
                    handler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this._propertyChanging, (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(handler2, value), handler2);
                }
                while (handler != handler2);
            }
        }
    
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler handler = this._propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    handler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this._propertyChanged, (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(handler2, value), handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler handler = this._propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    handler = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this._propertyChanged, (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(handler2, value), handler2);
                }
                while (handler != handler2);
            }
        }
    
        protected virtual void SendPropertyChanging()
        {
        	// Called by setters before the entity is written, so handlers still see the old value.
        	if ((this._propertyChanging != null))
            {
        		this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
    
        protected virtual void SendPropertyChanged(string propertyName)
        {
        	if ((this._propertyChanged != null))
            {
        		// A fresh args object per call carries the property name, unlike the shared empty
        		// one used for changing.
        		this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    
        [System.ComponentModel.DataAnnotations.Key]
        [System.Runtime.Serialization.DataMember()]
        public int Model_sitemodelparameter_awsc_id
        {
            get
            {
                return this.Entity.Model_sitemodelparameter_awsc_id;
            }
            set
            {
                // Setting the same key again is a no-op with no events.
                if ((this.Entity.Model_sitemodelparameter_awsc_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_sitemodelparameter_awsc_id = value;
                    this.SendPropertyChanged("Model_sitemodelparameter_awsc_id");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public int Model_id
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
    
        [System.Runtime.Serialization.DataMember()]
        public float Def_lane_width
        {
            get
            {
                return this.Entity.Def_lane_width;
            }
            set
            {
                // Float equality decides the write. If the stored value is NaN, assigning NaN
                // again compares unequal and still raises both events.
                if ((this.Entity.Def_lane_width != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Def_lane_width = value;
                    this.SendPropertyChanged("Def_lane_width");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public float Xp
        {
            get
            {
                return this.Entity.Xp;
            }
            set
            {
                if ((this.Entity.Xp != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Xp = value;
                    this.SendPropertyChanged("Xp");
                }
            }
        }
    
        [System.Runtime.Serialization.DataMember()]
        public float Xp_uninterrupted
        {
            get
            {
                return this.Entity.Xp_uninterrupted;
            }
            set
            {
                if ((this.Entity.Xp_uninterrupted != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Xp_uninterrupted = value;
                    this.SendPropertyChanged("Xp_uninterrupted");
                }
            }
        }
    
        public Model Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                // Nothing happens when the same parent is assigned again, which also stops the
                // collection Add below from repeating.
                if ((this._Model != value))
                {
                    this.SendPropertyChanging();
                    // Detach from the old parent on both layers first: clear the entity link, drop
                    // the entity from the old parent entity's collection, then clear the wrapper
                    // field before removing this wrapper from the old parent's collection, so
                    // anything that removal triggers reads Model as null.
                    if ((this._Model != null))
                    {
                        Model temp_previous = this._Model;
                        this.Entity.Model = null;
                        temp_previous.Entity.Model_sitemodelparameter_awscs.Remove(this.Entity);
                        this._Model = null;
                        temp_previous.Model_sitemodelparameter_awscs.Remove(this);
                    }
                    // Assigning null stops after detaching, leaving this record with no parent on
                    // either layer.
                    this._Model = value;
                    if ((value != null))
                    {
                        // The wrapper is added to the new parent's collection.
                        value.Model_sitemodelparameter_awscs.Add(this);
                        // The entity side is linked only if it is not already attached to the new
                        // parent's entity. For example, a wrapper built around an entity that
                        // already points at that parent skips this, so the entity is not added to
                        // the collection twice.
                        if ((this.Entity.Model != value.Entity))
                        {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_sitemodelparameter_awscs.Add(this.Entity);
                        }
                    }
                    // One changed event covers both the detach and the attach.
                    this.SendPropertyChanged("Model");
                }
            }
        }
    
        /// <summary>
        /// With no argument, or null, a new empty entity is created; otherwise the given entity is
        /// wrapped as is.
        /// </summary>
        void Initialize(Entities.Model_sitemodelparameter_awsc entity = default)
        {
            this.Entity = entity ?? new Entities.Model_sitemodelparameter_awsc();
        }
    
        [System.Runtime.Serialization.OnDeserializing()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            this.Initialize();
        }
    
        static Model_sitemodelparameter_awsc()
        {
            // Runs once per type, before first use, so emptyChangingEventArgs is set before any
            // setter can raise PropertyChanging.
            emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);
        }
    }
}
