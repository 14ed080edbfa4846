/*
 * Wraps a stored lane platoon record so it can be sent by data contract serialization and watched
 * through change notifications. Each scalar property reads and writes the wrapped entity, raising
 * PropertyChanging before and PropertyChanged after a write, but only when the new value differs.
 * The Output_lane reference keeps both layers in step: the wrapper collections and the entity
 * collections of the old and new parent lane. Both constructors and the deserialization hook
 * install an entity before any property is used.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.SqlTypes;
    using System.Runtime.Serialization;
    using System.Threading;
    
    [DataContract(IsReference = true)]
    public class Output_lane_platoon : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// The backing record that every scalar property delegates to; if it is null, any property
        /// access throws NullReferenceException.
        /// </summary>
        private Entities.ProjectDB.Output_lane_platoon _entity;
        
        private PropertyChangingEventHandler _propertyChanging;
        
        /// <summary>
        /// Shared by all instances and built once in the static constructor; its property name is
        /// empty, so PropertyChanging listeners are not told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;
        
        /// <summary>
        /// Wrapper-level parent, held apart from Entity.Output_lane; the Output_lane setter keeps
        /// the two aligned.
        /// </summary>
        private Output_lane _Output_lane;
        
        public Output_lane_platoon()
        {
            Initialize();
        }
        
        /// <summary>
        /// Wraps the given entity as is, so edits through this object change that same record; a
        /// null argument falls back to a new entity inside Initialize.
        /// </summary>
        public Output_lane_platoon(Entities.ProjectDB.Output_lane_platoon entity)
        {
            Initialize(entity);
        }
        
        internal Entities.ProjectDB.Output_lane_platoon Entity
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
        
        public event PropertyChangingEventHandler PropertyChanging
        {
            remove
            {
                // Lock-free update: read the current delegate, build the list without the handler,
                // and store it only if the field still holds what was read; if another thread
                // changed it meanwhile, retry with the newer value so no concurrent subscription
                // is lost.
                PropertyChangingEventHandler current = _propertyChanging;
                PropertyChangingEventHandler original;
                do
                {
                    original = current;
                    PropertyChangingEventHandler updated = ((PropertyChangingEventHandler)(System.Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, updated, original);
                }
                while ((object)current != (object)original);
            }
            add
            {
                // Same compare-and-swap retry as remove, but combining the handler into the list.
                PropertyChangingEventHandler current = _propertyChanging;
                PropertyChangingEventHandler original;
                do
                {
                    original = current;
                    PropertyChangingEventHandler updated = ((PropertyChangingEventHandler)(System.Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, updated, original);
                }
                while ((object)current != (object)original);

            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            remove
            {
                PropertyChangedEventHandler current = _propertyChanged;
                PropertyChangedEventHandler original;
                do
                {
                    original = current;
                    PropertyChangedEventHandler updated = ((PropertyChangedEventHandler)(System.Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, updated, original);
                }
                while ((object)current != (object)original);
            }
            add
            {
                // Same lock-free retry pattern as the PropertyChanging accessors, applied to the
                // PropertyChanged list.
                PropertyChangedEventHandler current = _propertyChanged;
                PropertyChangedEventHandler original;
                do
                {
                    original = current;
                    PropertyChangedEventHandler updated = ((PropertyChangedEventHandler)(System.Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, updated, original);
                }
                while ((object)current != (object)original);
            }
        }

        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Called before each write, passing the shared empty-name arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Allocates new arguments on each call so listeners receive the changed property's name.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((_propertyChanged != null))
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [DataMember()]
        [Key]
        public int Output_lane_platoon_id
        {
            get
            {
                return Entity.Output_lane_platoon_id;
            }
            set
            {
                // Writes go ahead only on a real change: setting an id of 7 to 7 raises no events
                // and leaves the entity untouched.
                if ((Entity.Output_lane_platoon_id != value))
                {
                    SendPropertyChanging();
                    Entity.Output_lane_platoon_id = value;
                    SendPropertyChanged("Output_lane_platoon_id");
                }
            }
        }

        [DataMember()]
        public int Output_lane_id
        {
            get
            {
                return Entity.Output_lane_id;
            }
            set
            {
                if ((Entity.Output_lane_id != value))
                {
                    SendPropertyChanging();
                    Entity.Output_lane_id = value;
                    SendPropertyChanged("Output_lane_id");
                }
            }
        }

        [DataMember()]
        public int Step
        {
            get
            {
                return Entity.Step;
            }
            set
            {
                if ((Entity.Step != value))
                {
                    SendPropertyChanging();
                    Entity.Step = value;
                    SendPropertyChanged("Step");
                }
            }
        }
        
        [DataMember()]
        public float Arrival_flow
        {
            get
            {
                return Entity.Arrival_flow;
            }
            set
            {
                if ((Entity.Arrival_flow != value))
                {
                    SendPropertyChanging();
                    Entity.Arrival_flow = value;
                    SendPropertyChanged("Arrival_flow");
                }
            }
        }
        
        [DataMember()]
        public float Departure_flow
        {
            get
            {
                return Entity.Departure_flow;
            }
            set
            {
                if ((Entity.Departure_flow != value))
                {
                    SendPropertyChanging();
                    Entity.Departure_flow = value;
                    SendPropertyChanged("Departure_flow");
                }
            }
        }

        public Output_lane Output_lane
        {
            get
            {
                return _Output_lane;
            }
            set
            {
                // Compared by reference, so assigning the lane already held does nothing.
                if (((object)_Output_lane != (object)value))
                {
                    SendPropertyChanging();
                    Output_lane oldValue = _Output_lane;
                    
                    // Detaches from the old parent on both layers. The wrapper link is cleared
                    // before this platoon leaves the old wrapper collection, so any code reached
                    // through that removal already sees it detached.
                    if ((oldValue != null))
                    {
                        Entity.Output_lane = null;
                        oldValue.Entity.Output_lane_platoons.Remove(Entity);
                        _Output_lane = null;
                        oldValue.Output_lane_platoons.Remove(this);
                    }
                    
                    _Output_lane = value;
                    
                    if ((value != null))
                    {
                        // Drops any wrapper already listed for this same entity before adding this
                        // one, so two wrappers around one record are not both kept.
                        value.Output_lane_platoons.RemoveWhere(o => o.Entity == Entity);
                        value.Output_lane_platoons.Add(this);
                        
                        // The entity link is written only when it differs, so an entity that was
                        // already attached to this parent, for example one loaded together with
                        // it, is not added to the parent's entity collection a second time.
                        if ((Entity.Output_lane != value.Entity))
                        {
                            Entity.Output_lane = value.Entity;
                            value.Entity.Output_lane_platoons.Add(Entity);
                        }
                    }
                    
                    SendPropertyChanged("Output_lane");
                }
            }
        }

        /// <summary>
        /// With no argument, a fresh empty entity is created.
        /// </summary>
        private void Initialize(Entities.ProjectDB.Output_lane_platoon entity = null)
        {
            Entity = (entity ?? new Entities.ProjectDB.Output_lane_platoon());
        }
        
        /// <summary>
        /// Data contract deserialization does not run constructors, so this hook installs an entity
        /// before the data members are set; without it the DataMember setters would dereference a
        /// null Entity.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// Runs once before first use of the type and fills the shared changing-event arguments.
        /// </summary>
        static Output_lane_platoon()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }
    }
}
