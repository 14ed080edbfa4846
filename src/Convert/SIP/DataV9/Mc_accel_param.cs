/*
 * Wraps a ProjectDB Mc_accel_param entity in a data-contract object whose int and float properties
 * read and write straight through to that entity. Each real change raises PropertyChanging before
 * and PropertyChanged after the write. The Movement_class property keeps wrapper-level and
 * entity-level links aligned on both the old and the new owner. Initialize supplies the entity
 * from both constructors and from the OnDeserializing hook, so Entity is set before any
 * deserialized member passes through a setter.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// There are no comments for Mc_accel_param in the schema.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Mc_accel_param : object, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Backing store for every scalar property; the getters and setters dereference it
        /// directly, so it must be assigned before any property is used.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::AlroVex.SI.Entities.ProjectDB.Mc_accel_param _entity;

        /// <summary>
        /// One shared instance with an empty property name, reused by SendPropertyChanging for
        /// every property, so changing listeners cannot tell which property is about to change.
        /// </summary>
        private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangingEventHandler _propertyChanging;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// Wrapper-level owner reference, held apart from Entity.Movement_class; only the
        /// Movement_class setter keeps the two aligned.
        /// </summary>
        private global::AlroVex.SI.Convert.SIP.DataV9.Movement_class _Movement_class;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Mc_accel_param"/> class.
        /// </summary>
        public Mc_accel_param()
        {
            // Gives a parameterless instance a fresh, empty entity to write through to.
            this.Initialize();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Mc_accel_param"/> class.
        /// </summary>
        public Mc_accel_param(global::AlroVex.SI.Entities.ProjectDB.Mc_accel_param entity)
        {
            // A null argument also ends with a new entity, through the fallback in Initialize.
            this.Initialize(entity);
        }
        
        /// <summary>
        /// Internal so other wrappers can reach the underlying entity, as the Movement_class setter
        /// does through value.Entity; assigning it raises no change events.
        /// </summary>
        internal global::AlroVex.SI.Entities.ProjectDB.Mc_accel_param Entity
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

        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                global::System.ComponentModel.PropertyChangingEventHandler current, previous;
                // Lock-free subscribe: build the combined delegate from a snapshot and store it
                // only if the field still holds that snapshot, else retry; two threads subscribing
                // at once cannot drop each other's handler.
                do {
                    previous = _propertyChanging;
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanging, (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Combine(previous, value), previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                global::System.ComponentModel.PropertyChangingEventHandler current, previous;
                // Same retry loop as add, but with Delegate.Remove; removing a handler that was
                // never added leaves the list as it was.
                do {
                    previous = _propertyChanging;
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanging, (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Remove(previous, value), previous);
                }
                while ((object)current != (object)previous);
            }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                global::System.ComponentModel.PropertyChangedEventHandler current, previous;
                // Same compare-exchange subscribe loop as PropertyChanging, for the changed event.
                do {
                    previous = _propertyChanged;
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanged, (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(previous, value), previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                global::System.ComponentModel.PropertyChangedEventHandler current, previous;
                // Same compare-exchange unsubscribe loop, for the changed event.
                do {
                    previous = _propertyChanged;
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanged, (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(previous, value), previous);
                }
                while ((object)current != (object)previous);
            }
        }

        protected virtual void SendPropertyChanging()
        {
            // Does nothing when no handler is subscribed.
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this._propertyChanged != null))
            {
                // Unlike the changing event, a new args object is built per call so it can carry
                // the property name.
                this._propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// There are no comments for Mc_accel_param_id in the schema.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Mc_accel_param_id
        {
            get
            {
                return this.Entity.Mc_accel_param_id;
            }
            set
            {
                // Assigning the current value raises no events.
                if ((this.Entity.Mc_accel_param_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Mc_accel_param_id = value;
                    this.SendPropertyChanged("Mc_accel_param_id");
                }
            }
        }
        
        /// <summary>
        /// There are no comments for Movement_class_id in the schema.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Movement_class_id
        {
            get
            {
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
        
        /// <summary>
        /// There are no comments for Parameter in the schema.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Parameter
        {
            get
            {
                return this.Entity.Parameter;
            }
            set
            {
                if ((this.Entity.Parameter != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Parameter = value;
                    this.SendPropertyChanged("Parameter");
                }
            }
        }
        
        /// <summary>
        /// There are no comments for Distance in the schema.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Distance
        {
            get
            {
                return this.Entity.Distance;
            }
            set
            {
                // The float != check is true for NaN against NaN, so assigning NaN over a stored
                // NaN raises both events each time.
                if ((this.Entity.Distance != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Distance = value;
                    this.SendPropertyChanged("Distance");
                }
            }
        }
        
        /// <summary>
        /// There are no comments for Rate in the schema.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Rate
        {
            get
            {
                return this.Entity.Rate;
            }
            set
            {
                if ((this.Entity.Rate != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rate = value;
                    this.SendPropertyChanged("Rate");
                }
            }
        }
        
        /// <summary>
        /// There are no comments for AlroVex.SI.Convert.SIP.DataV9.Movement_class in the schema.
        /// </summary>
        public global::AlroVex.SI.Convert.SIP.DataV9.Movement_class Movement_class
        {
            get
            {
                return this._Movement_class;
            }
            set
            {
                // Assigning the owner already held does nothing and raises no events.
                if ((_Movement_class != value))
                {
                    this.SendPropertyChanging();
                    global::AlroVex.SI.Convert.SIP.DataV9.Movement_class previouslyAssociated = this._Movement_class;
                    // Detaches from the old owner in this order: clear the entity's owner, drop
                    // the entity from the old owner entity's collection, clear this wrapper's
                    // reference, then drop this wrapper from the old owner wrapper's collection.
                    if ((previouslyAssociated != null))
                    {
                        this.Entity.Movement_class = null;
                        previouslyAssociated.Entity.Mc_accel_params.Remove(this.Entity);
                        this._Movement_class = null;
                        previouslyAssociated.Mc_accel_params.Remove(this);
                    }
                    // A null value stops here, leaving this wrapper and its entity with no owner.
                    this._Movement_class = value;
                    if ((value != null))
                    {
                        // Drops any wrapper already holding this same entity before adding this
                        // one, so the owner's wrapper collection never lists one entity twice.
                        value.Mc_accel_params.RemoveWhere(o => o.Entity == Entity);
                        value.Mc_accel_params.Add(this);
                        // The entity link is written only when it differs. For example, a wrapper
                        // built around an entity already linked to value.Entity changes only the
                        // wrapper collections, and the entity is not added to
                        // value.Entity.Mc_accel_params a second time.
                        if ((Entity.Movement_class != value.Entity))
                        {
                            this.Entity.Movement_class = value.Entity;
                            value.Entity.Mc_accel_params.Add(this.Entity);
                        }
                    }
                    // Raised once both the wrapper side and the entity side are updated.
                    this.SendPropertyChanged("Movement_class");
                }
            }
        }
        
        /// <summary>
        /// The default null lets one method serve the parameterless constructor, the entity
        /// constructor and deserialization.
        /// </summary>
        private void Initialize(global::AlroVex.SI.Entities.ProjectDB.Mc_accel_param entity = null)
        {
            this.Entity = entity ?? new global::AlroVex.SI.Entities.ProjectDB.Mc_accel_param();
        }
        
        /// <summary>
        /// Data contract deserialization does not run constructors, so this hook creates the entity
        /// before member values are assigned through the setters that write into it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
