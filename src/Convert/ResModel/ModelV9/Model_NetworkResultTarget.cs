/*
 * Wraps a ResourcesDB Model_NetworkResultTarget entity in a data-contract class that raises change
 * notifications. Each scalar property reads and writes straight through to the wrapped entity. Its
 * setter raises PropertyChanging before the write and PropertyChanged after it, and only when the
 * value differs. The Model property keeps two parallel links in step: the wrapper's own reference
 * with its place in the Model wrapper's collection, and the entity's Model reference with its
 * place in the Model entity's collection. Both constructors and the deserialization hook create or
 * adopt an entity first, because every property dereferences it.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using AlroVex.SI.Entities.ResourcesDB;
    
    /// <summary>
    /// IsReference=true makes the serializer keep object identity, so a target reached several
    /// times in a graph is written once and restored as one object.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Model_NetworkResultTarget : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and every change, so the changing event never names the
        /// property; its name is empty.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget _Model_NetworkResultTarget;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _PropertyChangingHandler;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _PropertyChangedHandler;
        
        /// <summary>
        /// Wrapper-side owner reference. It is not a data member, so it is not serialized and stays
        /// null after deserialization until it is set again.
        /// </summary>
        private Model _Model;
        
        /// <summary>
        /// Create a new instance based on a new <see cref="AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget"/>
        /// </summary>
        public Model_NetworkResultTarget()
        {
            Initialize();
        }
        
        /// <summary>
        /// Create a new instance based on an existing <see cref="AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget"/>
        /// </summary>
        public Model_NetworkResultTarget(AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget entity)
        {
            // A null argument also ends with a fresh entity, because Initialize replaces null with
            // a new one.
            Initialize(entity);
        }
        
        /// <summary>
        /// Gets or sets the inner <see cref="global::AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget"/> object.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget Entity
        {
            get
            {
                return _Model_NetworkResultTarget;
            }
            set
            {
                _Model_NetworkResultTarget = value;
            }
        }
        
        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler oldHandler;
                PropertyChangingEventHandler handlerIfStillOld;
                // Lock-free add: the combined delegate is stored only if the field still holds the
                // value read at the top of the loop. If another thread changed it in between,
                // CompareExchange returns that other value and the loop retries, so no
                // subscription is lost.
                do
                {
                    oldHandler = _PropertyChangingHandler;
                    PropertyChangingEventHandler newHandler = (PropertyChangingEventHandler)Delegate.Combine(oldHandler, value);
                    handlerIfStillOld = System.Threading.Interlocked.CompareExchange(ref _PropertyChangingHandler, newHandler, oldHandler);
                }
                while ((handlerIfStillOld != oldHandler));
            }
            remove
            {
                PropertyChangingEventHandler oldHandler;
                PropertyChangingEventHandler handlerIfStillOld;
                // Same retry loop as add, using Delegate.Remove; removing a handler that was never
                // added leaves the list unchanged.
                do
                {
                    oldHandler = _PropertyChangingHandler;
                    PropertyChangingEventHandler newHandler = (PropertyChangingEventHandler)Delegate.Remove(oldHandler, value);
                    handlerIfStillOld = System.Threading.Interlocked.CompareExchange(ref _PropertyChangingHandler, newHandler, oldHandler);
                }
                while ((handlerIfStillOld != oldHandler));
            }
        }
        
        /// <summary>
        /// Occurs when a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler handlerIfStillOld;
                do
                {
                    oldHandler = _PropertyChangedHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                    handlerIfStillOld = System.Threading.Interlocked.CompareExchange(ref _PropertyChangedHandler, newHandler, oldHandler);
                }
                while ((handlerIfStillOld != oldHandler));
            }
            remove
            {
                PropertyChangedEventHandler oldHandler;
                PropertyChangedEventHandler handlerIfStillOld;
                do
                {
                    oldHandler = _PropertyChangedHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                    handlerIfStillOld = System.Threading.Interlocked.CompareExchange(ref _PropertyChangedHandler, newHandler, oldHandler);
                }
                while ((handlerIfStillOld != oldHandler));
            }
        }
        
        /// <summary>
        /// Called when a property value is on changing.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers, nothing is raised.
            if ((_PropertyChangingHandler != null))
            {
                _PropertyChangingHandler(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Called when a property value has changed.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((_PropertyChangedHandler != null))
            {
                // Unlike the changing event, each call allocates new args that carry the property
                // name.
                _PropertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Gets or sets the Model_NetworkResultTarget_id value.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [DataMemberAttribute()]
        public int Model_NetworkResultTarget_id
        {
            get
            {
                return Entity.Model_NetworkResultTarget_id;
            }
            set
            {
                // Equal values skip both events, so assigning 5 to an id that is already 5 raises
                // nothing.
                if ((Entity.Model_NetworkResultTarget_id != value))
                {
                    // Changing fires while the entity still holds the old value, and Changed fires
                    // only after the write.
                    SendPropertyChanging();
                    Entity.Model_NetworkResultTarget_id = value;
                    SendPropertyChanged("Model_NetworkResultTarget_id");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the Model_id value.
        /// </summary>
        [DataMemberAttribute()]
        public int Model_id
        {
            get
            {
                return Entity.Model_id;
            }
            set
            {
                if ((Entity.Model_id != value))
                {
                    SendPropertyChanging();
                    Entity.Model_id = value;
                    SendPropertyChanged("Model_id");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the analysis_level value.
        /// </summary>
        [DataMemberAttribute()]
        public int Analysis_level
        {
            get
            {
                return Entity.Analysis_level;
            }
            set
            {
                if ((Entity.Analysis_level != value))
                {
                    SendPropertyChanging();
                    Entity.Analysis_level = value;
                    SendPropertyChanged("Analysis_level");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the option value.
        /// </summary>
        [DataMemberAttribute()]
        public int Option
        {
            get
            {
                return Entity.Option;
            }
            set
            {
                if ((Entity.Option != value))
                {
                    SendPropertyChanging();
                    Entity.Option = value;
                    SendPropertyChanged("Option");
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
                // Reference comparison, so reassigning the same Model does nothing.
                if ((_Model != value))
                {
                    SendPropertyChanging();
                    Model previousValue = _Model;
                    // Detaches from the previous owner on both levels. It clears the entity link
                    // and removes the entity from the old model entity's collection, then clears
                    // the wrapper link and removes this wrapper from the old model wrapper's
                    // collection.
                    if ((previousValue != null))
                    {
                        Entity.Model = null;
                        previousValue.Entity.Model_NetworkResultTargets.Remove(Entity);
                        // Cleared before the Remove, so any code reached from that Remove that
                        // reads Model sees null.
                        _Model = null;
                        previousValue.Model_NetworkResultTargets.Remove(this);
                    }
                    // Set before the Add below, so a repeated assignment of the same value reached
                    // from that Add finds _Model already equal and returns at once.
                    _Model = value;
                    if ((value != null))
                    {
                        value.Model_NetworkResultTargets.Add(this);
                        // Checked separately so the entity is not added twice to a collection it
                        // is already linked to. For example, moving from model A to model B
                        // removes this target from A's two collections and adds it to B's two,
                        // with one Changing event and one Changed event around the whole move.
                        if ((Entity.Model != value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_NetworkResultTargets.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Model");
                }
            }
        }
        
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget entity=null)
        {
            // Adopts the given entity or creates an empty one, so Entity is never null after this
            // runs.
            Entity = (entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget());
        }
        
        /// <summary>
        /// This method is called during the object deserialization, to initialize the wrapped object.
        /// </summary>
        [OnDeserializing()]
        [global::System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // DataContractSerializer does not run constructors, so without this hook the entity
            // would be null when member values are assigned during deserialization.
            Initialize();
        }
    }
}
