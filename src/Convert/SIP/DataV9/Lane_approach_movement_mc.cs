/*
 * Wraps a ProjectDB Lane_approach_movement_mc entity so that its scalar values are read and
 * written straight through that entity. Each write that changes a value is bracketed by
 * PropertyChanging and PropertyChanged notifications. The two navigation properties keep wrapper
 * objects in private fields, and reassigning them also updates the entity-level reference and the
 * related entity collections. Both constructors and the deserialization hook go through
 * Initialize, so every instance has an entity before any property is touched. Handlers are added
 * and removed with lock-free compare-and-swap loops, so concurrent subscriptions are not lost.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading;

namespace AlroVex.SI.Convert.SIP.DataV9 {

    /// <summary>
    /// IsReference makes the data-contract serializer keep object identity, so an instance reached
    /// twice in a graph is written once and referenced after that.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Lane_approach_movement_mc : INotifyPropertyChanging, INotifyPropertyChanged {
        /// <summary>
        /// Changing notifications never name the property, so one shared argument object with an
        /// empty name serves every setter.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Lane_approach_movement_mc entity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler propertyChanging;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// The navigation fields carry no DataMember attribute, so they are not serialized and are
        /// null after deserialization until they are reassigned.
        /// </summary>
        private Lane_approach_movement _Lane_approach_movement;
        private Movement_class _Movement_class;

        public Lane_approach_movement_mc() {
        this.Initialize();
        }

        public Lane_approach_movement_mc(AlroVex.SI.Entities.ProjectDB.Lane_approach_movement_mc entity) {
        this.Initialize(entity);
        }

        /// <summary>
        /// Assigning here swaps the backing entity silently: no notifications are raised and the
        /// navigation fields are not touched.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Lane_approach_movement_mc Entity {
            get { return this.entity; }
            set { this.entity = value; }
        }

        public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler current = this.propertyChanging;
                PropertyChangingEventHandler h;
                do {
                    h = current;
                    // Writes the combined delegate only if the field still equals the snapshot h.
                    // If another thread changed it first, the newer value is returned and the loop
                    // retries. Example: two handlers are added at once; one swap fails, re-reads
                    // the field that already holds the other handler, and combines onto it, so
                    // both handlers stay subscribed.
                    current = Interlocked.CompareExchange(ref this.propertyChanging, ((PropertyChangingEventHandler)(Delegate.Combine(h, value))), h);
                } while (current != h);
            }
            remove {
                PropertyChangingEventHandler current = this.propertyChanging;
                PropertyChangingEventHandler h;
                do {
                    h = current;
                    // Same retry loop as add, but with Delegate.Remove; removing a handler that is
                    // not subscribed leaves the list as it was.
                    current = Interlocked.CompareExchange(ref this.propertyChanging, ((PropertyChangingEventHandler)(Delegate.Remove(h, value))), h);
                } while (current != h);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler current = this.propertyChanged;
                PropertyChangedEventHandler h;
                do {
                    h = current;
                    current = Interlocked.CompareExchange(ref this.propertyChanged, ((PropertyChangedEventHandler)(Delegate.Combine(h, value))), h);
                } while (current != h);
            }
            remove {
                PropertyChangedEventHandler current = this.propertyChanged;
                PropertyChangedEventHandler h;
                do {
                    h = current;
                    current = Interlocked.CompareExchange(ref this.propertyChanged, ((PropertyChangedEventHandler)(Delegate.Remove(h, value))), h);
                } while (current != h);
            }
        }

        protected virtual void SendPropertyChanging() {
            if ((this.propertyChanging != null)) { 
                this.propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike the changing notification, each call builds new arguments that carry the property
        /// name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this.propertyChanged != null)) { 
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [DataMember]
        [Key]
        public global::System.Int32 Lane_approach_movement_mc_id
        {
            get { return this.Entity.Lane_approach_movement_mc_id; }
            set
            {
                // Assigning the current value returns early, so no events are raised.
                if ((this.Entity.Lane_approach_movement_mc_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_approach_movement_mc_id = value;
                    this.SendPropertyChanged("Lane_approach_movement_mc_id");
                }

            }
        }

        [DataMember]
        public global::System.Int32 Lane_approach_movement_id
        {
            get
            {
                return this.Entity.Lane_approach_movement_id;
            }
            set
            {
                if ((this.Entity.Lane_approach_movement_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_approach_movement_id = value;
                    this.SendPropertyChanged("Lane_approach_movement_id");
                }

            }
        }

        [DataMember]
        public Nullable<global::System.Int32> Movement_class_id
        {
            get
            {
                return this.Entity.Movement_class_id;
            }
            set
            {
                // Nullable comparison: null against null counts as equal and raises nothing, while
                // null against 5 counts as a change.
                if ((this.Entity.Movement_class_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Movement_class_id = value;
                    this.SendPropertyChanged("Movement_class_id");
                }

            }
        }

        [DataMember]
        public global::System.Boolean Exists
        {
            get
            {
                return this.Entity.Exists;
            }
            set
            {
                if ((this.Entity.Exists != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Exists = value;
                    this.SendPropertyChanged("Exists");
                }

            }
        }

        public global::AlroVex.SI.Convert.SIP.DataV9.Lane_approach_movement Lane_approach_movement
        {
            get
            {
                return this._Lane_approach_movement;
            }
            set
            {
                if ((this._Lane_approach_movement != value))
                {
                    this.SendPropertyChanging();
                    AlroVex.SI.Convert.SIP.DataV9.Lane_approach_movement previouslyReferenced = this._Lane_approach_movement;
                    // Detaches from the old parent on both layers: it clears the entity reference,
                    // removes the entity from the old parent entity's collection, clears the
                    // field, and removes this wrapper from the old parent's wrapper collection.
                    if ((previouslyReferenced != null))
                    {
                        this.Entity.Lane_approach_movement = null;
                        previouslyReferenced.Entity.Lane_approach_movement_mcs.Remove(this.Entity);
                        this._Lane_approach_movement = null;
                        previouslyReferenced.Lane_approach_movement_mcs.Remove(this);
                    }
                    this._Lane_approach_movement = value;
                    if ((value != null))
                    {
                        // Drops any wrapper in the new parent's collection that wraps this same
                        // entity before adding this one, so two wrappers of one entity do not sit
                        // side by side.
                        value.Lane_approach_movement_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_approach_movement_mcs.Add(this);
                        // The entity link is written only when it differs. This stops the entity
                        // from being added again to a parent collection it is already linked into.
                        if ((this.Entity.Lane_approach_movement != value.Entity))
                        {
                            this.Entity.Lane_approach_movement = value.Entity;
                            value.Entity.Lane_approach_movement_mcs.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Lane_approach_movement");
                }

            }
        }

        /// <summary>
        /// Unlike Lane_approach_movement, only the entity layer is relinked here. No wrapper
        /// collection on Movement_class is updated, and the wrapper field is not cleared before it
        /// is overwritten.
        /// </summary>
        public global::AlroVex.SI.Convert.SIP.DataV9.Movement_class Movement_class
        {
            get
            {
                return this._Movement_class;
            }
            set
            {
                if ((this._Movement_class != value))
                {
                    this.SendPropertyChanging();
                    AlroVex.SI.Convert.SIP.DataV9.Movement_class previouslyReferenced = this._Movement_class;
                    if ((previouslyReferenced != null))
                    {
                        this.Entity.Movement_class = null;
                        previouslyReferenced.Entity.Lane_approach_movement_mcs.Remove(this.Entity);
                    }
                    this._Movement_class = value;
                    if ((value != null))
                    {
                        if ((this.Entity.Movement_class != value.Entity))
                        {
                            this.Entity.Movement_class = value.Entity;
                            value.Entity.Lane_approach_movement_mcs.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Movement_class");
                }

            }
        }

        /// <summary>
        /// With no argument, or with null, a new empty entity is created; otherwise the given
        /// entity is adopted as is.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Lane_approach_movement_mc entity = null) {
            this.Entity = (((entity == null) 
                        ? (new AlroVex.SI.Entities.ProjectDB.Lane_approach_movement_mc())
                        : entity));
        }

        /// <summary>
        /// The data-contract serializer does not run constructors, so this hook creates the entity
        /// before members are filled in. Without it, each DataMember setter would dereference a
        /// null Entity.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]

        public void OnDeserializing(StreamingContext context) {
            Initialize();
        }
    }
}
