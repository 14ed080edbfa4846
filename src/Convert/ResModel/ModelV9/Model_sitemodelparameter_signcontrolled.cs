/*
 * Wraps one row entity from the ResourcesDB layer so it can be data-bound and serialized with the
 * DataContract serializer. Every scalar property stores nothing of its own: it reads the wrapped
 * entity and, on a real change, writes to it and raises a changing event before the write and a
 * changed event after it. The Model property keeps two links in step, one between this wrapper and
 * a Model wrapper and one between the underlying entities. The constructors and the
 * deserialization hook both call Initialize, so a wrapped entity exists before any property is
 * used.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    //-- Model_sitemodelparameter_signcontrolled POCO Wapper ---//

    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Diagnostics;

    /// <summary>
    /// IsReference=true makes the serializer write each instance once and use references after
    /// that, so the links between this wrapper and its Model wrapper can form cycles in the
    /// serialized graph.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Model_sitemodelparameter_signcontrolled : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One args instance with an empty property name is shared by all instances, so
        /// PropertyChanging handlers are never told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    
        #region Pure POCO - no change tracking
        /// <summary>
        /// Holds all scalar data for this wrapper; Initialize sets it to a non-null entity.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signcontrolled _entity;
        
        /// <summary>
        /// Creates and wraps a fresh, empty entity.
        /// </summary>
        public Model_sitemodelparameter_signcontrolled()
        {
            Initialize(null);
        }
        
        /// <summary>
        /// Wraps the given entity and shares it rather than copying it, so later writes through
        /// this wrapper show up on that entity. A null argument gets a new entity instead.
        /// </summary>
        public Model_sitemodelparameter_signcontrolled(AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signcontrolled entity)
        {
            Initialize(entity);
        }
        
        /// <summary>
        /// Lets code in the same assembly reach the raw entity, as the Model setter does on both
        /// sides of a link. The setter accepts any value, including null.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signcontrolled Entity {
            get { return _entity; }
            set { _entity = value; }
        }
        #endregion
        
        #region INotifyPropertyChanging Members
    
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        
        public event PropertyChangingEventHandler PropertyChanging
        {
            // Lock-free subscription: the combined delegate is stored only if the field still
            // holds the value read. If another thread changed it in the meantime, CompareExchange
            // returns that newer value, and the loop retries with it.
            add {
                PropertyChangingEventHandler handler = _propertyChanging;
                PropertyChangingEventHandler comparand;
                do {
                    comparand = handler;
                    PropertyChangingEventHandler handler2 = (PropertyChangingEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange(ref _propertyChanging, handler2, comparand);
                } while (handler != comparand);
            }
            // Same compare-and-swap loop as add, using Delegate.Remove, so a concurrent add or
            // remove is never lost.
            remove {
                PropertyChangingEventHandler handler = _propertyChanging;
                PropertyChangingEventHandler comparand;
                do {
                    comparand = handler;
                    PropertyChangingEventHandler handler2 = (PropertyChangingEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange(ref _propertyChanging, handler2, comparand);
                } while (handler != comparand);
            }
        }
        
        /// <summary>
        /// Called before each write to the entity. Handlers receive the shared empty-name args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }
    
        #endregion
        #region INotifyPropertyChanged Members
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Same compare-and-swap pattern as the PropertyChanging accessors, applied to the
            // changed event.
            add {
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler comparand;
                do {
                    comparand = handler;
                    PropertyChangedEventHandler handler2 = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange(ref _propertyChanged, handler2, comparand);
                } while (handler != comparand);
            }
            remove {
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler comparand;
                do {
                    comparand = handler;
                    PropertyChangedEventHandler handler2 = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange(ref _propertyChanged, handler2, comparand);
                } while (handler != comparand);
            }
        }
        
        /// <summary>
        /// Called after each write and given the property's exact name, for example "ALPMIN". A new
        /// args object is allocated on every raise.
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
        /// Marked as the key for data-annotation-aware consumers. The value itself lives only on
        /// the wrapped entity.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [DataMember()]
        public int Model_sitemodelparameter_signcontrolled_id
        {
            // If there is no entity, this returns 0 instead of throwing.
            get { return _entity == null ? default(int) : _entity.Model_sitemodelparameter_signcontrolled_id; }
            set
            {
                // Events fire only when the value actually differs. Setting 5 when the id is
                // already 5 raises nothing.
                if ((_entity == null || _entity.Model_sitemodelparameter_signcontrolled_id != value))
                {
                    SendPropertyChanging();
                    _entity.Model_sitemodelparameter_signcontrolled_id = value;
                    SendPropertyChanged("Model_sitemodelparameter_signcontrolled_id");
                }
            }
        }
        
        [DataMember()]
        public int Model_id
        {
            get { return _entity == null ? default(int) : _entity.Model_id; }
            set
            {
                if ((_entity == null || _entity.Model_id != value))
                {
                    SendPropertyChanging();
                    _entity.Model_id = value;
                    SendPropertyChanged("Model_id");
                }
            }
        }
        
        /// <summary>
        /// The comparison uses Single's != operator. If ALPMIN is 1.5, setting 1.5 does nothing,
        /// while setting 2.0 raises Changing, writes, then raises Changed("ALPMIN"). NaN never
        /// equals NaN, so assigning NaN over NaN raises both events every time.
        /// </summary>
        [DataMember()]
        public System.Single ALPMIN
        {
            get { return _entity == null ? default(System.Single) : _entity.ALPMIN; }
            set
            {
                if ((_entity == null || _entity.ALPMIN != value))
                {
                    SendPropertyChanging();
                    _entity.ALPMIN = value;
                    SendPropertyChanged("ALPMIN");
                }
            }
        }
        
        [DataMember()]
        public System.Single ALPMAX
        {
            get { return _entity == null ? default(System.Single) : _entity.ALPMAX; }
            set
            {
                if ((_entity == null || _entity.ALPMAX != value))
                {
                    SendPropertyChanging();
                    _entity.ALPMAX = value;
                    SendPropertyChanged("ALPMAX");
                }
            }
        }
        
        [DataMember()]
        public System.Single BETMIN
        {
            get { return _entity == null ? default(System.Single) : _entity.BETMIN; }
            set
            {
                if ((_entity == null || _entity.BETMIN != value))
                {
                    SendPropertyChanging();
                    _entity.BETMIN = value;
                    SendPropertyChanged("BETMIN");
                }
            }
        }
       
        [DataMember()]
        public System.Single BETMAX
        {
            get { return _entity == null ? default(System.Single) : _entity.BETMAX; }
            set
            {
                if ((_entity == null || _entity.BETMAX != value))
                {
                    SendPropertyChanging();
                    _entity.BETMAX = value;
                    SendPropertyChanged("BETMAX");
                }
            }
        }
        
        [DataMember()]
        public System.Single Def_lane_width
        {
            get { return _entity == null ? default(System.Single) : _entity.Def_lane_width; }
            set
            {
                if ((_entity == null || _entity.Def_lane_width != value))
                {
                    SendPropertyChanging();
                    _entity.Def_lane_width = value;
                    SendPropertyChanged("Def_lane_width");
                }
            }
        }
        
        [DataMember()]
        public System.Single Xp
        {
            get { return _entity == null ? default(System.Single) : _entity.Xp; }
            set
            {
                if ((_entity == null || _entity.Xp != value))
                {
                    SendPropertyChanging();
                    _entity.Xp = value;
                    SendPropertyChanged("Xp");
                }
            }
        }
        
        [DataMember()]
        public System.Single Xp_uninterrupted
        {
            get { return _entity == null ? default(System.Single) : _entity.Xp_uninterrupted; }
            set
            {
                if ((_entity == null || _entity.Xp_uninterrupted != value))
                {
                    SendPropertyChanging();
                    _entity.Xp_uninterrupted = value;
                    SendPropertyChanged("Xp_uninterrupted");
                }
            }
        }
        
        [DataMember()]
        public System.Single STPSPD
        {
            get { return _entity == null ? default(System.Single) : _entity.STPSPD; }
            set
            {
                if ((_entity == null || _entity.STPSPD != value))
                {
                    SendPropertyChanging();
                    _entity.STPSPD = value;
                    SendPropertyChanged("STPSPD");
                }
            }
        }
        
        /// <summary>
        /// Wrapper-level parent link. It is not a DataMember, so it is not serialized from this
        /// side.
        /// </summary>
        private Model _Model;
        
        /// <summary>
        /// Keeps both layers in step: this wrapper in the Model wrapper's collection, and the
        /// entity in the Model entity's collection, with the entity's Model reference set to match.
        /// </summary>
        public Model Model
        {
            get { return _Model; }
            set {
                // This is a reference comparison, so assigning the current Model again raises no
                // events and changes no collections.
                if ((_Model != value))
                {
                    SendPropertyChanging();
                    Model _OldModel = _Model;
                    // When detaching from the old parent, the entity side is undone first: the
                    // entity's back-reference is cleared and the entity is removed from the old
                    // parent entity's collection.
                    if ((_OldModel != null))
                    {
                        _entity.Model = null;
                        _OldModel.Entity.Model_sitemodelparameter_signcontrolleds.Remove(_entity);
                        // _Model is cleared before the wrapper-level Remove, so any code reached
                        // from that Remove already sees this item as detached.
                        _Model = null;
                        _OldModel.Model_sitemodelparameter_signcontrolleds.Remove(this);
                    }
                    // Assigning null ends here, leaving both layers detached, and then only the
                    // changed event follows.
                    _Model = value;
                    if ((value != null))
                    {
                        // This is an addition to the POCO T4 template code. 
                        // It ensures that the entities are updated correctly if they are instantiated "bottom-up" - that is if they are added to top-level first
                        value.Model_sitemodelparameter_signcontrolleds.Add(this);
                        // The wrapper is always added to the new parent's collection, but the
                        // entity link is written only if it is not already in place. For example,
                        // wrapping an entity that already points at value.Entity does not add it
                        // to the entity collection a second time.
                        if (((_entity.Model == value.Entity)
                                    == false))
                        {
                            _entity.Model = value.Entity;
                            value.Entity.Model_sitemodelparameter_signcontrolleds.Add(_entity);
                        }
                    }
                    SendPropertyChanged("Model");
                }
            }
        }
        #region ChangeTracking Methods
        /// <summary>
        /// Substitutes a new entity when none is given, so every caller ends up with a non-null
        /// _entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signcontrolled entity = null)
        {
            Entity = entity != null ? entity : new AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signcontrolled();
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
        #endregion
    }
}
