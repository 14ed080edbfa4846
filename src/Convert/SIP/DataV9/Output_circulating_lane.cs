/*
 * Wraps a persistence entity for a circulating lane and exposes its columns as change-notifying,
 * data-contract serializable properties. Each scalar property reads and writes straight through to
 * the wrapped entity, raising PropertyChanging before a real change and PropertyChanged after it.
 * The Output_leg property keeps the wrapper link and the entity link to the parent leg in step on
 * both sides. Child mc wrappers are built lazily from the entity's own collection the first time
 * the set is read. Before deserialized members are assigned, a fresh entity is created so their
 * write-through setters have a target.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// IsReference=true makes the serializer write each object once and refer back to it, so the
    /// lane, its leg and its mc children can point at each other without endless nesting.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Output_circulating_lane: INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every PropertyChanging raise; its property name is empty, so listeners learn
        /// only that some property of this lane is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Backing store for every scalar property; Initialize substitutes a new entity for null,
        /// so after construction or deserialization this is never null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_circulating_lane _entity;

        /// <summary>
        /// Wrapper-side parent link; the Output_leg setter keeps it consistent with
        /// Entity.Output_leg.
        /// </summary>
        private Output_leg _Output_leg;
        /// <summary>
        /// Null means the children have not been loaded yet; the first read of
        /// Output_circulating_lane_mcs fills it.
        /// </summary>
        private HashSet<Output_circulating_lane_mc> _Output_circulating_lane_mcs;
    
        public Output_circulating_lane() 
        {
            Initialize();
        }
    
        /// <summary>
        /// Wraps an existing entity; passing null gives a new blank entity instead.
        /// </summary>
        public Output_circulating_lane(AlroVex.SI.Entities.ProjectDB.Output_circulating_lane entity) 
        {
            Initialize(entity);
        }

        /// <summary>
        /// Replacing the entity here raises no change events and does not touch the parent or child
        /// links.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_circulating_lane Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Lock-free subscribe: if another thread swapped the field between the read and
                // the compare-exchange, the loop recombines with the newer delegate and retries,
                // so no subscriber is lost.
                PropertyChangingEventHandler current = _propertyChanging;
                PropertyChangingEventHandler combinedHandler = (PropertyChangingEventHandler)System.Delegate.Combine(current, value);
                PropertyChangingEventHandler orig = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, combinedHandler, current);
                while (orig != current)
                {
                    current = orig;
                    combinedHandler = (PropertyChangingEventHandler)System.Delegate.Combine(current, value);
                    orig = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, combinedHandler, current);
                }
            }
            remove
            {
                PropertyChangingEventHandler current = _propertyChanging;
                PropertyChangingEventHandler removedHandler = (PropertyChangingEventHandler)System.Delegate.Remove(current, value);
                PropertyChangingEventHandler orig = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, removedHandler, current);
                while (orig != current)
                {
                    // Re-reads the field for the retry; like the add path, it repeats until the
                    // swap succeeds against an unchanged value.
                    current = _propertyChanging;
                    removedHandler = (PropertyChangingEventHandler)System.Delegate.Remove(current, value);
                    orig = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, removedHandler, current);
                }
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler current = _propertyChanged;
                PropertyChangedEventHandler combinedHandler = (PropertyChangedEventHandler)System.Delegate.Combine(current, value);
                PropertyChangedEventHandler orig = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combinedHandler, current);
                while (orig != current)
                {
                    current = orig;
                    combinedHandler = (PropertyChangedEventHandler)System.Delegate.Combine(current, value);
                    orig = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combinedHandler, current);
                }
            }
            remove
            {
                PropertyChangedEventHandler current = _propertyChanged;
                PropertyChangedEventHandler removedHandler = (PropertyChangedEventHandler)System.Delegate.Remove(current, value);
                PropertyChangedEventHandler orig = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, removedHandler, current);
                while (orig != current)
                {
                    current = _propertyChanged;
                    removedHandler = (PropertyChangedEventHandler)System.Delegate.Remove(current, value);
                    orig = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, removedHandler, current);
                }
            }
        }
    
        /// <summary>
        /// Sends the shared empty-name args; virtual so derived types can intercept the
        /// notification.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }
    
        /// <summary>
        /// Builds new args on each call so listeners receive the exact name of the changed
        /// property.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((_propertyChanged != null))
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    
        /// <summary>
        /// Marks the identity column for the data annotations used by consumers of this type.
        /// </summary>
        [DataMember]
        [Key]
        public int Output_circulating_lane_id
        {
            get 
            { 
            	return _entity.Output_circulating_lane_id; 
            }
            set 
            { 
            	// Equal values return without events, so assigning the current id is a no-op.
            	if (_entity.Output_circulating_lane_id != value)
                {
                    SendPropertyChanging();
            		_entity.Output_circulating_lane_id = value;
                    SendPropertyChanged("Output_circulating_lane_id");
                }
            }
        }
    
        [DataMember]
        public int Output_leg_id
        {
            get 
            { 
            	return _entity.Output_leg_id; 
            }
            set 
            { 
            	if (_entity.Output_leg_id != value)
                {
                    SendPropertyChanging();
            		_entity.Output_leg_id = value;
                    SendPropertyChanged("Output_leg_id");
                }
            }
        }
    
        [DataMember]
        public int Laneno
        {
            get 
            { 
            	return _entity.Laneno; 
            }
            set 
            { 
            	if (_entity.Laneno != value)
                {
                    SendPropertyChanging();
            		_entity.Laneno = value;
                    SendPropertyChanged("Laneno");
                }
            }
        }
    
        [DataMember]
        public float Roucircf_veh
        {
            get 
            { 
            	return _entity.Roucircf_veh; 
            }
            set 
            { 
            	// Floats are compared with !=, so assigning NaN over a stored NaN still counts as
            	// a change and raises both events.
            	if (_entity.Roucircf_veh != value)
                {
                    SendPropertyChanging();
            		_entity.Roucircf_veh = value;
                    SendPropertyChanged("Roucircf_veh");
                }
            }
        }
    
        [DataMember]
        public float Roucircf_pcu
        {
            get 
            { 
            	return _entity.Roucircf_pcu; 
            }
            set 
            { 
            	if (_entity.Roucircf_pcu != value)
                {
                    SendPropertyChanging();
            		_entity.Roucircf_pcu = value;
                    SendPropertyChanged("Roucircf_pcu");
                }
            }
        }
    
        [DataMember]
        public float Roucircf_percent
        {
            get 
            { 
            	return _entity.Roucircf_percent; 
            }
            set 
            { 
            	if (_entity.Roucircf_percent != value)
                {
                    SendPropertyChanging();
            		_entity.Roucircf_percent = value;
                    SendPropertyChanged("Roucircf_percent");
                }
            }
        }
    
        public Output_leg Output_leg
        {
            get { return _Output_leg; }
            set
            {
                // The comparison is by reference, so assigning the same leg wrapper again does
                // nothing and raises no events.
                if (!ReferenceEquals(_Output_leg , value))
                {
                    SendPropertyChanging();
                    var previousValue = _Output_leg;
                    // Detaches from the old leg on both sides: the entity link, the old leg
                    // entity's collection, this field, and then the old leg wrapper's set.
                    if (previousValue != null)
                    {
                        Entity.Output_leg = null;
                        previousValue.Entity.Output_circulating_lanes.Remove(Entity);
                        _Output_leg = null;
                        previousValue.Output_circulating_lanes.Remove(this);
                    }
                    _Output_leg = value;
                    if ((value != null))
                    {
                        // Drops any other wrapper of the same entity from the new leg's set, so
                        // that set holds one wrapper per lane entity before this one is added.
                        value.Output_circulating_lanes.RemoveWhere(o => o.Entity == Entity);
                        value.Output_circulating_lanes.Add(this);
                        // The entity side is only relinked when it does not already point at the
                        // new leg's entity, so a lane built from an already linked entity is not
                        // added to the leg's entity collection a second time.
                        if (!ReferenceEquals(Entity.Output_leg, value.Entity))
                        {
                            Entity.Output_leg = value.Entity;
                            value.Entity.Output_circulating_lanes.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Output_leg");
                }
            }
        }
    
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Output_circulating_lane_mc> Output_circulating_lane_mcs
        {
            get
            { 
            	// The first read creates the set and fills it from the entity; later reads return
            	// the same set without reloading.
            	if (null == _Output_circulating_lane_mcs)
                {
                    _Output_circulating_lane_mcs = new HashSet<Output_circulating_lane_mc>();
            		LoadOutput_circulating_lane_mcs();
                }
                return _Output_circulating_lane_mcs; 
            }
        }

        private void LoadOutput_circulating_lane_mcs()
        {
            // With no entity there is nothing to wrap, so the set stays empty.
            if (null == _entity)
            {
                return;
            }
            // Entities that already have a wrapper in the set are skipped, so calling this again
            // does not create duplicate wrappers.
            var currentEntities = _Output_circulating_lane_mcs.Select(o => o.Entity).ToList();
		    // The filter is copied to a list before the loop, so the loop works on a fixed
		    // snapshot of the entity's collection.
		    foreach(var entity in _entity.Output_circulating_lane_mcs.Where(e => !currentEntities.Contains(e)).ToList())
            {
                var item = new Output_circulating_lane_mc(entity);
                
                // The new wrapper is not added to the set here; only its back-reference to this
                // lane is assigned.
                item.Output_circulating_lane = this;
            }
        }
    
        /// <summary>
        /// Attaching a child is done through the child's own back-reference setter rather than by
        /// adding to the set directly.
        /// </summary>
        public void AddOutput_circulating_lane_mc(Output_circulating_lane_mc obj)
        {
            obj.Output_circulating_lane = this;
        }
    
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_circulating_lane entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_circulating_lane();
        }
    
        /// <summary>
        /// The data contract serializer does not run constructors, so this hook creates the entity
        /// before the DataMember setters write through it; without it those setters would hit a
        /// null entity.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }
    }
}
