/*
 * Wraps a Entities.ResourcesDB.Model_sensitivity_group entity in a serializable view model that
 * raises change notifications. Each scalar property reads and writes straight through to the
 * wrapped entity, and raises PropertyChanging before and PropertyChanged after a write, but only
 * when the new value differs. The Model property keeps two parent links in step: the wrapper-level
 * link (_Model and the parent wrapper's Model_sensitivity_groups) and the entity-level link
 * (Entity.Model and the parent entity's collection). Both constructors and the deserialization
 * hook go through Initialize, so Entity is set before any property is read or written.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference = true makes the data contract serializer keep object identity, so an instance
    /// reached twice in one graph is written once and then referenced.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Model_sensitivity_group : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared args instance with an empty property name is reused for every
        /// PropertyChanging raise, so subscribers are not told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new(String.Empty);

        #region Private fields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Entities.ResourcesDB.Model_sensitivity_group _entity = null!;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging = null!;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged = null!;
        /// <summary>
        /// Wrapper-level parent, set only by the Model setter. It carries no DataMember, so it is
        /// not serialized and is null after deserialization.
        /// </summary>
        private Model _Model = null!;
        #endregion

        /// <summary>
        /// Create Model_sensitivity_group ViewModel by creating a new Model_sensitivity_group Entity
        /// </summary>
        /// <returns>Model_sensitivity_group ViewModel</returns>
        public Model_sensitivity_group()
        {
            // Passing no argument makes Initialize create a fresh, empty entity.
            Initialize();
        }

        /// <summary>
        /// Create Model_sensitivity_group ViewModel by adding an existing Model_sensitivity_group Entity
        /// </summary>
        /// <returns>Model_sensitivity_group ViewModel</returns>
        public Model_sensitivity_group(Entities.ResourcesDB.Model_sensitivity_group entity)
        {
            // A null entity is accepted here; Initialize then falls back to a new entity, just as
            // the parameterless constructor does.
            Initialize(entity);
        }

        #region Entity property
        /// <summary>
        /// Internal so that related wrappers can reach the entity, as the Model setter does with
        /// value.Entity.
        /// </summary>
        internal Entities.ResourcesDB.Model_sensitivity_group Entity
        {
            get { return _entity; }
            // The null-forgiving operator lets null through. Every property getter and setter
            // dereferences Entity, so callers must keep it non-null.
            set { _entity = value!; }
        }
        #endregion

        #region INotifyPropertyChanging Members

        /// <summary>
        /// Event raised before a property is changed
        /// </summary>
        public event PropertyChangingEventHandler? PropertyChanging
        {
            // Lock-free subscribe: build a combined list from a snapshot, then install it only if
            // the field still holds that snapshot. If another thread changed the field in between,
            // CompareExchange returns the newer list and the loop retries on top of it, so no
            // concurrent subscription is lost.
            add
            {
                PropertyChangingEventHandler? onChangeHandler;
                PropertyChangingEventHandler? prevAggregate;
                PropertyChangingEventHandler? snapshotAggregate = _propertyChanging;
                do
                {
                    prevAggregate = snapshotAggregate;
                    onChangeHandler = (PropertyChangingEventHandler?)Delegate.Combine(prevAggregate, value);
                    snapshotAggregate = Interlocked.CompareExchange(ref _propertyChanging, onChangeHandler, prevAggregate);
                }
                while (snapshotAggregate != prevAggregate);
            }
            // Same retry loop as add. Delegate.Remove yields null when the last handler goes, and
            // it returns the list unchanged when value was never subscribed.
            remove
            {
                PropertyChangingEventHandler? snapshotAggregate;
                PropertyChangingEventHandler? prevAggregate;
                PropertyChangingEventHandler? onChangeHandler;
                snapshotAggregate = _propertyChanging;
                do
                {
                    prevAggregate = snapshotAggregate;
                    onChangeHandler = (PropertyChangingEventHandler?)Delegate.Remove(prevAggregate, value);
                    snapshotAggregate = Interlocked.CompareExchange(ref _propertyChanging, onChangeHandler, prevAggregate);
                }
                while (snapshotAggregate != prevAggregate);
            }
        }

        /// <summary>
        /// Raise PropertyChanging event
        /// 
        /// Even though C# multicast delegates are thread safe they still need to be protected when reading in the event
        /// to avoid a race condition between the null check and invoke since the last event in the invocation list can be
        /// unsubscribed between the two lines of code. See http://bit.ly/bYyYHH
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // Subscribers always receive the shared empty-name args, whichever property setter
            // triggered the call.
            if (_propertyChanging != null!)
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Event raised after a property is changed
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged
        {
            // Same compare-and-swap retry as the PropertyChanging add accessor, applied to
            // _propertyChanged.
            add
            {
                PropertyChangedEventHandler? onChangeHandler;
                PropertyChangedEventHandler? prevAggregate;
                PropertyChangedEventHandler? snapshotAggregate = _propertyChanged;
                do
                {
                    prevAggregate = snapshotAggregate;
                    onChangeHandler = (PropertyChangedEventHandler?)Delegate.Combine(prevAggregate, value);
                    snapshotAggregate = Interlocked.CompareExchange(ref _propertyChanged, onChangeHandler, prevAggregate);
                }
                while (snapshotAggregate != prevAggregate);
            }
            // Mirrors the PropertyChanging remove accessor; unsubscribing a handler that is not
            // present leaves the list as it was.
            remove
            {
                PropertyChangedEventHandler? snapshotAggregate;
                PropertyChangedEventHandler? prevAggregate;
                PropertyChangedEventHandler? onChangeHandler;
                snapshotAggregate = _propertyChanged;
                do
                {
                    prevAggregate = snapshotAggregate;
                    onChangeHandler = (PropertyChangedEventHandler?)Delegate.Remove(prevAggregate, value);
                    snapshotAggregate = Interlocked.CompareExchange(ref _propertyChanged, onChangeHandler, prevAggregate);
                }
                while (snapshotAggregate != prevAggregate);
            }
        }

        /// <summary>
        /// Raise PropertyChanged event
        /// 
        /// Even though C# multicast delegates are thread safe they still need to be protected when reading in the event
        /// to avoid a race condition between the null check and invoke since the last event in the invocation list can be
        /// unsubscribed between the two lines of code. See http://bit.ly/bYyYHH
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            // Unlike the changing event, each raise allocates new args that carry the specific
            // property name.
            bool hasEvent = _propertyChanged != null!;
            if (hasEvent)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Model_sensitivity_group Member

        /// <summary>
        /// Key marks this as the identifier; like every DataMember here, it is written and read by
        /// the data contract serializer.
        /// </summary>
        [Key]
        [DataMember]
        public int Model_sensitivity_group_id
        {
            get 
            {
                return Entity.Model_sensitivity_group_id;
            }
            set
            {
                // The equality guard means re-assigning the current value, for example setting 5
                // when it is already 5, writes nothing and raises no events.
                if (Entity.Model_sensitivity_group_id != value)
                {
                    SendPropertyChanging();
                    Entity.Model_sensitivity_group_id = value;
                    SendPropertyChanged("Model_sensitivity_group_id");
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
        public int Owner_type
        {
            get 
            {
                return Entity.Owner_type;
            }
            set
            {
                if (Entity.Owner_type != value)
                {
                    SendPropertyChanging();
                    Entity.Owner_type = value;
                    SendPropertyChanged("Owner_type");
                }
            }
        }

        [DataMember]
        public int Groupno
        {
            get 
            {
                return Entity.Groupno;
            }
            set
            {
                if (Entity.Groupno != value)
                {
                    SendPropertyChanging();
                    Entity.Groupno = value;
                    SendPropertyChanged("Groupno");
                }
            }
        }

        [DataMember]
        public int Selected_parameter
        {
            get 
            {
                return Entity.Selected_parameter;
            }
            set
            {
                if (Entity.Selected_parameter != value)
                {
                    SendPropertyChanging();
                    Entity.Selected_parameter = value;
                    SendPropertyChanged("Selected_parameter");
                }
            }
        }

        /// <summary>
        /// Float properties compare with !=. Because NaN != NaN is true, assigning NaN when the
        /// value is already NaN still writes and raises both events each time.
        /// </summary>
        [DataMember]
        public float Lower
        {
            get 
            {
                return Entity.Lower;
            }
            set
            {
                if (Entity.Lower != value)
                {
                    SendPropertyChanging();
                    Entity.Lower = value;
                    SendPropertyChanged("Lower");
                }
            }
        }

        [DataMember]
        public float Upper
        {
            get 
            {
                return Entity.Upper;
            }
            set
            {
                if (Entity.Upper != value)
                {
                    SendPropertyChanging();
                    Entity.Upper = value;
                    SendPropertyChanged("Upper");
                }
            }
        }

        [DataMember]
        public float Increment
        {
            get 
            {
                return Entity.Increment;
            }
            set
            {
                if (Entity.Increment != value)
                {
                    SendPropertyChanging();
                    Entity.Increment = value;
                    SendPropertyChanged("Increment");
                }
            }
        }

        /// <summary>
        /// Booleans follow the same pattern: only a real flip from false to true or back raises the
        /// events.
        /// </summary>
        [DataMember]
        public bool Is_constant_factor_applied
        {
            get 
            {
                return Entity.Is_constant_factor_applied;
            }
            set
            {
                if (Entity.Is_constant_factor_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Is_constant_factor_applied = value;
                    SendPropertyChanged("Is_constant_factor_applied");
                }
            }
        }

        [DataMember]
        public float Constant_factor
        {
            get 
            {
                return Entity.Constant_factor;
            }
            set
            {
                if (Entity.Constant_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Constant_factor = value;
                    SendPropertyChanged("Constant_factor");
                }
            }
        }

        /// <summary>
        /// Not a DataMember, so the parent link is neither serialized nor restored by the
        /// serializer.
        /// </summary>
        public Model Model
        {
            get
            {
                return _Model;
            }
            set
            {
                // Assigning the parent it already has returns at once, with no events and no
                // collection changes.
                if (this._Model != value)
                {
                    SendPropertyChanging();
                    Model previousModel = this._Model;
                    // Detaching undoes both links: first the entity link and the parent entity's
                    // collection, then the wrapper link. _Model is cleared before the wrapper
                    // collection removal, so any code that reads Model during that removal already
                    // sees no parent.
                    if (previousModel != null)
                    {
                        Entity.Model = null;
                        previousModel.Entity.Model_sensitivity_groups.Remove(Entity);
                        _Model = null;
                        previousModel.Model_sensitivity_groups.Remove(this);
                    }
                    // _Model is set before the wrapper is added to the new parent's collection, so
                    // code that reacts to the add already sees the new parent. Assigning null only
                    // detaches.
                    _Model = value;
                    if (value != null)
                    {
                        value.Model_sensitivity_groups.Add(this);
                        // Skips the entity-side link when the entity already points at this parent
                        // entity, which avoids a duplicate in the entity collection. For example,
                        // a wrapped entity loaded with Model set gets only the wrapper collection
                        // add.
                        if (Entity.Model != value.Entity)
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_sensitivity_groups.Add(Entity);
                        }
                    }
                    // Even when both the old and new parent change, one PropertyChanging and one
                    // PropertyChanged are raised for the whole reassignment.
                    SendPropertyChanged("Model");
                }
            }
        }
        #endregion
        #region Initialize

        /// <summary>
        /// Adopts the given entity, or creates a new one when the argument is null or left out.
        /// </summary>
        private void Initialize(Entities.ResourcesDB.Model_sensitivity_group? entity = null) {
            Entity = entity ?? new Entities.ResourcesDB.Model_sensitivity_group();
        }

        #endregion
        #region OnDeserializing

        /// <summary>
        /// The data contract serializer does not run constructors, so without this hook Entity
        /// would be null and the first DataMember setter it calls would throw. Only Entity is
        /// rebuilt; _Model and the subscriber lists stay null.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
        #endregion
    }
}
