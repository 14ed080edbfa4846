/*
 * Wraps a ResourcesDB entity of the same name, exposing its fields as data-contract properties
 * that raise change notifications. It also keeps a parent Model link in sync on both the wrapper
 * side and the entity side. Each scalar property reads and writes straight through to the entity
 * held in MCDP. A setter raises PropertyChanging and then PropertyChanged only when the new value
 * differs from the stored one. The Model setter keeps two parallel collections in step: the Model
 * wrapper's Model_MC_decel_params and its entity's Model_MC_decel_params. An entity must be in
 * place before any property is touched, and both constructors and the deserialization hook put one
 * there.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System.Runtime.Serialization;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    
    
    [DataContract(IsReference=true)]
    public class Model_MC_decel_param : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name serves every PropertyChanging raise in
        /// every instance, so listeners of that event cannot tell which property is about to
        /// change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param MCDP;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEvent;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;
        /// <summary>
        /// Wrapper-side parent, kept apart from Entity.Model and changed only through the Model
        /// setter; null means no parent.
        /// </summary>
        private Model _Model;
        
        #region Constructors and Initializers
        
        /// <summary>
        /// Starts with a new, empty entity.
        /// </summary>
        public Model_MC_decel_param()
        {
            this.Initialize();
            return;
        }
        
        /// <summary>
        /// Wraps the given entity without copying it; a null argument falls back to a new entity
        /// through Initialize.
        /// </summary>
        public Model_MC_decel_param(AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param entity)
        {
            this.Initialize(entity);
            return;
        }
        
        /// <summary>
        /// The setter swaps the wrapped entity without raising any notification, so bound listeners
        /// are not told that every property value may have changed.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param Entity
        {
            get
            {
                return this.MCDP;
            }
            set
            {
                this.MCDP = value;
                return;
            }
        }
        
        #endregion
        #region Events
        
        /// <summary>
        /// Lock-free subscribe and unsubscribe: read the current delegate, build the combined or
        /// reduced one, and let CompareExchange install it only if the field still holds what was
        /// read. If another thread changed the field first, the returned value differs from assumed
        /// and the loop retries from it.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler handler=this.PropertyChangingEvent;
                PropertyChangingEventHandler assumed;
                do
                {
                    assumed = handler;
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangingEvent, ((PropertyChangingEventHandler)(System.Delegate.Combine(assumed, value))), assumed);
                }
                while ((assumed != handler));
            }
            remove
            {
                PropertyChangingEventHandler handler=this.PropertyChangingEvent;
                PropertyChangingEventHandler assumed;
                do
                {
                    assumed = handler;
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangingEvent, ((PropertyChangingEventHandler)(System.Delegate.Remove(assumed, value))), assumed);
                }
                while ((assumed != handler));
            }
        }
        
        /// <summary>
        /// Same compare-and-retry scheme as PropertyChanging, applied to the PropertyChanged field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler=this.PropertyChangedEvent;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, ((PropertyChangedEventHandler)(System.Delegate.Combine(assumed, value))), assumed);
                }
                while ((assumed != handler));
            }
            remove
            {
                PropertyChangedEventHandler handler=this.PropertyChangedEvent;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, ((PropertyChangedEventHandler)(System.Delegate.Remove(assumed, value))), assumed);
                }
                while ((assumed != handler));
            }
        }
        
        #endregion
        #region Change Notification Senders
        
        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise it passes the shared empty-name
        /// arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChangingEvent != null))
            {
                this.PropertyChangingEvent(this, emptyChangingEventArgs);
            }
            return;
        }
        
        /// <summary>
        /// Builds new arguments on each call so that each raise carries the name of the property
        /// that changed.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChangedEvent != null))
            {
                this.PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
            return;
        }
        
        #endregion
        #region Public Properties
        
        /// <summary>
        /// Marked as the key; its setter follows the same compare-then-notify pattern as the other
        /// scalar properties.
        /// </summary>
        [DataMember()]
        [Key()]
        public int Model_MC_decel_param_id
        {
            get
            {
                int value;
                value = this.Entity.Model_MC_decel_param_id;
                return value;
            }
            set
            {
                // Setting an equal value returns without writing and without raising either event.
                if ((this.Entity.Model_MC_decel_param_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_MC_decel_param_id = value;
                    this.SendPropertyChanged("Model_MC_decel_param_id");
                }
                return;
            }
        }
        
        [DataMember()]
        public int Model_id
        {
            get
            {
                int value;
                value = this.Entity.Model_id;
                return value;
            }
            set
            {
                if ((this.Entity.Model_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
                return;
            }
        }
        
        [DataMember()]
        public int MC_class
        {
            get
            {
                int value;
                value = this.Entity.MC_class;
                return value;
            }
            set
            {
                if ((this.Entity.MC_class != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.MC_class = value;
                    this.SendPropertyChanged("MC_class");
                }
                return;
            }
        }
        
        [DataMember()]
        public int Parameter
        {
            get
            {
                int value;
                value = this.Entity.Parameter;
                return value;
            }
            set
            {
                if ((this.Entity.Parameter != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Parameter = value;
                    this.SendPropertyChanged("Parameter");
                }
                return;
            }
        }
        
        [DataMember()]
        public float Distance
        {
            get
            {
                float value;
                value = this.Entity.Distance;
                return value;
            }
            set
            {
                // Because NaN != NaN is true, setting NaN while NaN is already stored raises both
                // events and rewrites the field each time.
                if ((this.Entity.Distance != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Distance = value;
                    this.SendPropertyChanged("Distance");
                }
                return;
            }
        }
        
        [DataMember()]
        public float Rate
        {
            get
            {
                float value;
                value = this.Entity.Rate;
                return value;
            }
            set
            {
                if ((this.Entity.Rate != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rate = value;
                    this.SendPropertyChanged("Rate");
                }
                return;
            }
        }
        
        /// <summary>
        /// Reassigning detaches this item from the old parent and then attaches it to the new one,
        /// keeping the wrapper collections and entity collections matched.
        /// </summary>
        public Model Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                // Compares references, so assigning the same Model wrapper again does nothing.
                if ((_Model != value))
                {
                    Model previousValue;
                    this.SendPropertyChanging();
                    previousValue = this._Model;
                    // Detaches on both levels. _Model is cleared before the removal from the
                    // wrapper collection, so any call back into this setter with null during that
                    // removal finds nothing to change.
                    if ((previousValue != null))
                    {
                        this.Entity.Model = null;
                        previousValue.Entity.Model_MC_decel_params.Remove(this.Entity);
                        this._Model = null;
                        previousValue.Model_MC_decel_params.Remove(this);
                    }
                    // Assigned before the Add below, so any call back into this setter with the
                    // same value during that Add is a no-op.
                    this._Model = value;
                    if ((value != null))
                    {
                        value.Model_MC_decel_params.Add(this);
                        // The entity link and entity-collection add are skipped when the entity
                        // already points at the new parent entity. For example, a wrapper built
                        // over an entity loaded with its Model attached avoids adding that entity
                        // twice.
                        if ((Entity.Model != value.Entity))
                        {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_MC_decel_params.Add(this.Entity);
                        }
                    }
                    // One PropertyChanged is raised after both detach and attach have finished.
                    this.SendPropertyChanged("Model");
                }
                return;
            }
        }
        #endregion
        #region Initializers
        
        /// <summary>
        /// With no argument, or a null one, a fresh entity is created, so Entity is never left
        /// null.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param entity = null)
        {
            this.Entity = (entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param());
            return;
        }
        
        /// <summary>
        /// DataContractSerializer builds objects without running constructors and calls this before
        /// assigning data members. This gives the DataMember setters an entity to write into.
        /// _Model has no DataMember attribute and stays null after deserialization.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
            return;
        }
        #endregion
    }
}
#pragma warning restore 1591
