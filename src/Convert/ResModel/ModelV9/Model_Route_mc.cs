/*
 * Wraps a database entity of the same name and exposes its fields as data-contract properties that
 * raise change notifications. Each primitive setter compares the new value with the entity's, and
 * only when they differ does it raise PropertyChanging, write through to the entity, then raise
 * PropertyChanged with the property name. The Model navigation property keeps two links in step:
 * this wrapper against the parent wrapper's collection, and the inner entity against the parent
 * entity's collection. Both constructors and the deserialization hook go through Initialize, so an
 * entity exists before any property is read or set.
 */
using System;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ResourcesDB;


namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    [DataContract(IsReference = true)]
    public class Model_Route_mc : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance is reused for every changing notification, so PropertyChanging
        /// handlers are not told which property is about to change; only PropertyChanged carries a
        /// name.
        /// </summary>
        private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(string.Empty);
    
        #region Primitive Properties
    
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private Entities.ResourcesDB.Model_Route_mc _entity;
    
        internal Entities.ResourcesDB.Model_Route_mc Entity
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
        /// Assigning the value the entity already holds raises nothing; for example, setting 5 when
        /// the id is already 5 leaves both events silent.
        /// </summary>
        [DataMember]
        [global::System.ComponentModel.DataAnnotations.Key]
        public int Model_Route_mc_id
        {
            get
            {
                return Entity.Model_Route_mc_id;
            }
            set
            {
                if (Entity.Model_Route_mc_id != value)
                {
                    SendPropertyChanging();
                    Entity.Model_Route_mc_id = value;
                    SendPropertyChanged("Model_Route_mc_id");
                }
            }
        }
    
        [DataMember]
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
                    SendPropertyChanged("Model_id");
                }
            }
        }
    
        [DataMember]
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
                    SendPropertyChanged("MC_class");
                }
            }
        }
    
        [DataMember]
        public int DesiredSpeedMethod
        {
            get
            {
                return Entity.DesiredSpeedMethod;
            }
            set
            {
                if (Entity.DesiredSpeedMethod != value)
                {
                    SendPropertyChanging();
                    Entity.DesiredSpeedMethod = value;
                    SendPropertyChanged("DesiredSpeedMethod");
                }
            }
        }
    
        /// <summary>
        /// The float comparison uses !=, under which NaN differs from NaN, so assigning NaN over
        /// NaN still raises both events and rewrites the entity.
        /// </summary>
        [DataMember]
        public float DesiredSpeed
        {
            get
            {
                return Entity.DesiredSpeed;
            }
            set
            {
                if (Entity.DesiredSpeed != value)
                {
                    SendPropertyChanging();
                    Entity.DesiredSpeed = value;
                    SendPropertyChanged("DesiredSpeed");
                }
            }
        }
    
        [DataMember]
        public float LowerLimitOfSpeedEfficiency
        {
            get
            {
                return Entity.LowerLimitOfSpeedEfficiency;
            }
            set
            {
                if (Entity.LowerLimitOfSpeedEfficiency != value)
                {
                    SendPropertyChanging();
                    Entity.LowerLimitOfSpeedEfficiency = value;
                    SendPropertyChanged("LowerLimitOfSpeedEfficiency");
                }
            }
        }

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// The parent wrapper is held here rather than read from Entity, so the wrapper link and
        /// the entity link are tracked separately and reconciled by the setter.
        /// </summary>
        private Model _Model;
        public Model Model
        {
            get
            {
                return _Model;
            }
            set
            {
                if (!object.ReferenceEquals(_Model, value))
                {
                    SendPropertyChanging();
                    Model previousValue = _Model;
                    // Detaching from the old parent clears the entity link and takes the entity
                    // out of the old parent entity's collection before touching the wrapper
                    // collection.
                    if (previousValue != null)
                    {
                        Entity.Model = null;
                        previousValue.Entity.Model_Route_mcs.Remove(Entity);
                        // The field is cleared before this wrapper is removed from the old
                        // parent's collection, so this object already reports no parent during
                        // that removal.
                        _Model = null;
                        previousValue.Model_Route_mcs.Remove(this);
                    }
                    // The field is set before this wrapper is added to the new parent's
                    // collection, so this object already reports the new parent during that add.
                    _Model = value;
                    if (value != null)
                    {
                        value.Model_Route_mcs.Add(this);
                        // The entity link is written only when it does not already point at the
                        // parent's entity, so an entity built with that parent is not added to the
                        // parent entity's collection a second time.
                        if (!object.ReferenceEquals(Entity.Model, value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_Route_mcs.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Model");
                }
            }
        }

        #endregion

        /// <summary>
        /// Starts with a fresh, empty entity.
        /// </summary>
        public Model_Route_mc()
        {
            Initialize(null);
        }
    
        /// <summary>
        /// A null argument falls back to a new entity through Initialize.
        /// </summary>
        public Model_Route_mc(Entities.ResourcesDB.Model_Route_mc entity)
        {
            Initialize(entity);
        }

        private void Initialize(Entities.ResourcesDB.Model_Route_mc entity = null)
        {
            Entity = entity ?? new Entities.ResourcesDB.Model_Route_mc();
        }
    
        /// <summary>
        /// DataContractSerializer does not run constructors, so without this hook Entity would be
        /// null and the first DataMember assignment would throw a NullReferenceException.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    
        #region ChangeTracking
        #region Events
        [global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
    
        /// <summary>
        /// The subscriber is added without a lock: the combined delegate is stored only if the
        /// field still holds the one it was built from; otherwise the loop retries with the newer
        /// value, so concurrent subscriptions are not lost.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                global::System.ComponentModel.PropertyChangingEventHandler current = _propertyChanging;
                global::System.ComponentModel.PropertyChangingEventHandler original;
                do
                {
                    original = current;
                    global::System.ComponentModel.PropertyChangingEventHandler combined = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Combine(original, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanging, combined, original);
                }
                while (current != original);
            }
            // The removal follows the same compare-and-retry loop as add, so a concurrent add or
            // remove is not overwritten.
            remove
            {
                global::System.ComponentModel.PropertyChangingEventHandler current = _propertyChanging;
                global::System.ComponentModel.PropertyChangingEventHandler original;
                do
                {
                    original = current;
                    global::System.ComponentModel.PropertyChangingEventHandler reduced = (global::System.ComponentModel.PropertyChangingEventHandler)global::System.Delegate.Remove(original, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanging, reduced, original);
                }
                while (current != original);
            }
        }
    
        [global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
    
        /// <summary>
        /// The subscription uses the same compare-and-retry scheme as PropertyChanging.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                global::System.ComponentModel.PropertyChangedEventHandler current = _propertyChanged;
                global::System.ComponentModel.PropertyChangedEventHandler original;
                do
                {
                    original = current;
                    global::System.ComponentModel.PropertyChangedEventHandler combined = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(original, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combined, original);
                }
                while (current != original);
            }
            remove
            {
                global::System.ComponentModel.PropertyChangedEventHandler current = _propertyChanged;
                global::System.ComponentModel.PropertyChangedEventHandler original;
                do
                {
                    original = current;
                    global::System.ComponentModel.PropertyChangedEventHandler reduced = (global::System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(original, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref _propertyChanged, reduced, original);
                }
                while (current != original);
            }
        }
    
        /// <summary>
        /// Called before a primitive or navigation value changes, and passes the shared args that
        /// carry no property name.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }
    
        /// <summary>
        /// A new args object is built on each call, carrying the name the setter passes after the
        /// value has been written.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((_propertyChanged != null))
            {
                _propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        #endregion
    }
}
