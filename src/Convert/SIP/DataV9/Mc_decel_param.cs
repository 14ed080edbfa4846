/*
 * Wraps a ProjectDB Mc_decel_param entity in a data-contract object that reads and writes each
 * scalar value through that entity. Each setter first compares the new value with the stored one.
 * Only when they differ does it raise PropertyChanging, write the entity, then raise
 * PropertyChanged with the property name. The Movement_class property keeps the wrapper graph and
 * the entity graph in step: it detaches from the previous owner's collections and attaches to the
 * new owner's. An entity is supplied or created in both constructors and again before
 * deserialization, so the setters have something to write into.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Threading;
    using AlroVex.SI.Entities.ProjectDB;

    [DataContract(IsReference=true)]
    public class Mc_decel_param : INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Shared by all instances: changing notifications carry an empty property name, so
        /// listeners learn that something will change but not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Mc_decel_param _Entity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEvent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;
        /// <summary>
        /// Owner wrapper, stored apart from the entity's own reference; the Movement_class setter
        /// keeps the two consistent.
        /// </summary>
        private Movement_class _Movement_class;

        static Mc_decel_param()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        }

        public Mc_decel_param()
        {
            this.Initialize(null);
        }

        public Mc_decel_param(AlroVex.SI.Entities.ProjectDB.Mc_decel_param entity)
        {
            this.Initialize(entity);
        }

        internal AlroVex.SI.Entities.ProjectDB.Mc_decel_param Entity
        {
            get
            {
                return this._Entity;
            }
            set
            {
                this._Entity = value;
            }
        }

        public event PropertyChangingEventHandler PropertyChanging
        {
            // Combines the handler into a snapshot and publishes the result only if the field
            // still holds that snapshot. If another thread changed the field first, the loop
            // retries with the value it read back, so neither thread's handler is lost.
            add
            {
                PropertyChangingEventHandler propertyChangingEvent = this.PropertyChangingEvent;
                while (true)
                {
                    PropertyChangingEventHandler comparand = propertyChangingEvent;
                    PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler) Delegate.Combine(comparand, value);
                    propertyChangingEvent = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.PropertyChangingEvent, handler3, comparand);
                    if (ReferenceEquals(propertyChangingEvent, comparand))
                    {
                        return;
                    }
                }
            }
            // Same loop using Delegate.Remove; removing a handler that was never added yields an
            // unchanged list, and the exchange then succeeds on the first pass.
            remove
            {
                PropertyChangingEventHandler propertyChangingEvent = this.PropertyChangingEvent;
                while (true)
                {
                    PropertyChangingEventHandler source = propertyChangingEvent;
                    PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler) Delegate.Remove(source, value);
                    propertyChangingEvent = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.PropertyChangingEvent, handler3, source);
                    if (ReferenceEquals(propertyChangingEvent, source))
                    {
                        return;
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Same compare-and-swap pattern as PropertyChanging, applied to PropertyChanged.
            add
            {
                PropertyChangedEventHandler propertyChangedEvent = this.PropertyChangedEvent;
                while (true)
                {
                    PropertyChangedEventHandler comparand = propertyChangedEvent;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler) Delegate.Combine(comparand, value);
                    propertyChangedEvent = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, handler3, comparand);
                    if (ReferenceEquals(propertyChangedEvent, comparand))
                    {
                        return;
                    }
                }
            }
            remove
            {
                PropertyChangedEventHandler propertyChangedEvent = this.PropertyChangedEvent;
                while (true)
                {
                    PropertyChangedEventHandler source = propertyChangedEvent;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler) Delegate.Remove(source, value);
                    propertyChangedEvent = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, handler3, source);
                    if (ReferenceEquals(propertyChangedEvent, source))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Called by each setter before the entity is written, so listeners can still read the old
        /// value.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChangingEvent != null)
            {
                this.PropertyChangingEvent(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Called after the write, with a new args object naming the changed property.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChangedEvent != null)
            {
                this.PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Identifying key of the record; reassigning the same value raises no notifications.
        /// </summary>
        [Key, DataMember]
        public int Mc_decel_param_id
        {
            get
            {
                return this.Entity.Mc_decel_param_id;
            }
            set
            {
                if (this.Entity.Mc_decel_param_id != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Mc_decel_param_id = value;
                    this.SendPropertyChanged("Mc_decel_param_id");
                }
            }
        }

        /// <summary>
        /// Writes only the id on the entity; the Movement_class navigation below is assigned
        /// separately.
        /// </summary>
        [DataMember]
        public int Movement_class_id
        {
            get
            {
                return this.Entity.Movement_class_id;
            }
            set
            {
                if (this.Entity.Movement_class_id != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Movement_class_id = value;
                    this.SendPropertyChanged("Movement_class_id");
                }
            }
        }

        [DataMember]
        public int Parameter
        {
            get
            {
                return this.Entity.Parameter;
            }
            set
            {
                if (this.Entity.Parameter != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Parameter = value;
                    this.SendPropertyChanged("Parameter");
                }
            }
        }

        [DataMember]
        public float Distance
        {
            get
            {
                return this.Entity.Distance;
            }
            set
            {
                // Floats are compared with ==, so a stored NaN never equals an incoming NaN.
                // Assigning NaN over NaN therefore still writes and raises both events.
                if (!(this.Entity.Distance == value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Distance = value;
                    this.SendPropertyChanged("Distance");
                }
            }
        }

        [DataMember]
        public float Rate
        {
            get
            {
                return this.Entity.Rate;
            }
            set
            {
                if (!(this.Entity.Rate == value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Rate = value;
                    this.SendPropertyChanged("Rate");
                }
            }
        }

        public Movement_class Movement_class
        {
            get
            {
                return this._Movement_class;
            }
            set
            {
                // Assigning the current owner again does nothing and raises no events.
                if (ReferenceEquals(this._Movement_class, value))
                {
                    return;
                }
                this.SendPropertyChanging();
                Movement_class previous = this._Movement_class;
                // Detaches from the old owner in both graphs. The entity link is cleared and the
                // entity is removed from the owner's entity collection, then the wrapper link and
                // the wrapper collection entry.
                if (previous != null)
                {
                    this.Entity.Movement_class = null;
                    previous.Entity.Mc_decel_params.Remove(this.Entity);
                    this._Movement_class = null;
                    previous.Mc_decel_params.Remove(this);
                }
                // A null value ends here with no owner; the entity link was already cleared above
                // if there was a previous owner.
                this._Movement_class = value;
                if (value != null)
                {
                    // Drops any existing wrapper for the same entity before adding this one, so
                    // the owner's collection does not end up with two wrappers around one entity.
                    value.Mc_decel_params.RemoveWhere(o => o.Entity == Entity);
                    value.Mc_decel_params.Add(this);
                    // Links the entities only when this entity does not already point at the new
                    // owner's entity. Wrapping an already linked entity therefore does not add it
                    // to the owner's entity collection a second time.
                    if (!ReferenceEquals(this.Entity.Movement_class, value.Entity))
                    {
                        this.Entity.Movement_class = value.Entity;
                        value.Entity.Mc_decel_params.Add(this.Entity);
                    }
                }
                this.SendPropertyChanged("Movement_class");
            }
        }

        /// <summary>
        /// Uses the given entity, or a fresh empty one when none is passed, so Entity is set on
        /// every construction path.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Mc_decel_param entity = null)
        {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Mc_decel_param();
        }

        /// <summary>
        /// Deserialization does not run constructors, so this hook creates an empty entity before
        /// the data members are assigned through the setters. Without it, the first setter would
        /// dereference a null Entity.
        /// </summary>
        [OnDeserializing, EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize(null);
        }
    }
}
