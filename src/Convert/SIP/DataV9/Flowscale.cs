/*
 * Wraps a project-database Flowscale entity in a serializable object that raises change
 * notifications. Each scalar property reads and writes straight through to the wrapped entity. A
 * write raises PropertyChanging before it and PropertyChanged after it, but only when the value
 * actually differs. The Analysis property keeps two layers in step: this wrapper's parent
 * reference and the parent wrapper's Flowscales collection, plus the matching entity-level link
 * and collection. Both constructors create the wrapped entity, and the deserialization hook
 * creates it again, so an entity is in place before any deserialized member is assigned.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.Threading;
    using AlroVex.SI.Entities.ProjectDB;

    /// <summary>
    /// IsReference makes the data contract serializer write a shared instance once and refer back
    /// to it afterwards, so object identity survives a round trip.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Flowscale : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds every persisted value; the wrapper itself stores only the Analysis link.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Entities.ProjectDB.Flowscale entity;

        /// <summary>
        /// Starts from a fresh, empty entity.
        /// </summary>
        public Flowscale()
        {
            this.Initialize();
        }

        /// <summary>
        /// Swapping the entity here raises no notifications, and the properties then read from the
        /// new object.
        /// </summary>
        internal Entities.ProjectDB.Flowscale Entity
        {
            get
            {
                return this.entity;
            }
            set
            {
                this.entity = value;
            }
        }

        /// <summary>
        /// Wraps the given entity; passing null gives a fresh entity through Initialize.
        /// </summary>
        public Flowscale(Entities.ProjectDB.Flowscale entity)
        {
            this.Initialize(entity);
        }

        /// <summary>
        /// Parent wrapper; it carries no DataMember attribute, so it is not serialized.
        /// </summary>
        private Analysis _Analysis;

        /// <summary>
        /// Shared by every PropertyChanging call, so subscribers are never told which property is
        /// about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler invokePropertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler invokePropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Lock-free subscribe: delegates are immutable, so Combine builds a new invocation
                // list. CompareExchange stores that list only if the field still holds the list it
                // was built from. If another thread changed the field meanwhile, CompareExchange
                // returns that newer list, and the loop retries on top of it.
                PropertyChangingEventHandler currentInvoker = this.invokePropertyChanging;
                PropertyChangingEventHandler alteredInvoker;
                do
                {
                    alteredInvoker = currentInvoker;
                    PropertyChangingEventHandler newInvoker = (PropertyChangingEventHandler)Delegate.Combine(alteredInvoker, value);
                    currentInvoker = Interlocked.CompareExchange(ref this.invokePropertyChanging, newInvoker, alteredInvoker);
                } while ((object)currentInvoker != alteredInvoker);
            }
            // Same retry loop using Delegate.Remove; removing a handler that was never added
            // leaves the list unchanged.
            remove
            {
                PropertyChangingEventHandler currentInvoker = this.invokePropertyChanging;
                PropertyChangingEventHandler alteredInvoker;
                do
                {
                    alteredInvoker = currentInvoker;
                    PropertyChangingEventHandler newInvoker = (PropertyChangingEventHandler)Delegate.Remove(alteredInvoker, value);
                    currentInvoker = Interlocked.CompareExchange(ref this.invokePropertyChanging, newInvoker, alteredInvoker);
                } while ((object)currentInvoker != alteredInvoker);
            }
        }

        /// <summary>
        /// Same lock-free add and remove pattern as PropertyChanging, applied to the
        /// PropertyChanged list.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler currentInvoker = this.invokePropertyChanged;
                PropertyChangedEventHandler alteredInvoker;
                do
                {
                    alteredInvoker = currentInvoker;
                    PropertyChangedEventHandler newInvoker = (PropertyChangedEventHandler)Delegate.Combine(alteredInvoker, value);
                    currentInvoker = Interlocked.CompareExchange(ref this.invokePropertyChanged, newInvoker, alteredInvoker);
                } while ((object)currentInvoker != alteredInvoker);
            }
            remove
            {
                PropertyChangedEventHandler currentInvoker = this.invokePropertyChanged;
                PropertyChangedEventHandler alteredInvoker;
                do
                {
                    alteredInvoker = currentInvoker;
                    PropertyChangedEventHandler newInvoker = (PropertyChangedEventHandler)Delegate.Remove(alteredInvoker, value);
                    currentInvoker = Interlocked.CompareExchange(ref this.invokePropertyChanged, newInvoker, alteredInvoker);
                } while ((object)currentInvoker != alteredInvoker);
            }
        }

        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise passes the shared empty-name args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((invokePropertyChanging != null))
            {
                invokePropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Builds new args on each call, carrying the given property name.
        /// </summary>
        protected virtual void SendPropertyChanged(String? propertyName)
        {
            if ((invokePropertyChanged != null))
            {
                invokePropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The Key attribute marks this as the identity value, read from and written to the entity.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [global::System.ComponentModel.DataAnnotations.Key]
        public Int32 Flowscale_id
        {
            get
            {
                return this.Entity.Flowscale_id;
            }
            set
            {
                // This guard, repeated in each setter, means that assigning the current value
                // raises no events.
                if ((value != this.Entity.Flowscale_id))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flowscale_id = value;
                    this.SendPropertyChanged("Flowscale_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Int32 Analysis_id
        {
            get
            {
                return this.Entity.Analysis_id;
            }
            set
            {
                if ((this.Entity.Analysis_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Analysis_id = value;
                    this.SendPropertyChanged("Analysis_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Int32 Target
        {
            get
            {
                return this.Entity.Target;
            }
            set
            {
                if ((value != this.Entity.Target))
                {
                    this.SendPropertyChanging();
                    this.Entity.Target = value;
                    this.SendPropertyChanged("Target");
                }
            }
        }

        /// <summary>
        /// Single uses IEEE comparison: NaN != NaN is true, so assigning NaN while NaN is stored
        /// raises both events every time.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public Single Lower
        {
            get
            {
                return this.Entity.Lower;
            }
            set
            {
                if ((value != this.Entity.Lower))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lower = value;
                    this.SendPropertyChanged("Lower");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Single Upper
        {
            get
            {
                return this.Entity.Upper;
            }
            set
            {
                if ((value != this.Entity.Upper))
                {
                    this.SendPropertyChanging();
                    this.Entity.Upper = value;
                    this.SendPropertyChanged("Upper");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Boolean Is_constant_factor_applied
        {
            get
            {
                return this.Entity.Is_constant_factor_applied;
            }
            set
            {
                if ((value != this.Entity.Is_constant_factor_applied))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_constant_factor_applied = value;
                    this.SendPropertyChanged("Is_constant_factor_applied");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Single Constant_factor
        {
            get
            {
                return this.Entity.Constant_factor;
            }
            set
            {
                if ((value != this.Entity.Constant_factor))
                {
                    this.SendPropertyChanging();
                    this.Entity.Constant_factor = value;
                    this.SendPropertyChanged("Constant_factor");
                }
            }
        }

        /// <summary>
        /// Setting this keeps four links consistent: this field, the parent wrapper's Flowscales,
        /// the entity's Analysis, and the parent entity's Flowscales.
        /// </summary>
        public Analysis Analysis
        {
            get
            {
                return this._Analysis;
            }
            set
            {
                if ((this._Analysis != value))
                {
                    this.SendPropertyChanging();
                    Analysis previousValue = this._Analysis;
                    Boolean hasPreviousValue = (this._Analysis != null);
                    // Detaching from the old parent clears the entity link and removes the entity
                    // from the old parent entity's collection first. Only after that is the field
                    // cleared and this wrapper removed from the old parent's collection.
                    if (hasPreviousValue)
                    {
                        this.Entity.Analysis = null;
                        previousValue.Entity.Flowscales.Remove(this.Entity);
                        this._Analysis = null;
                        previousValue.Flowscales.Remove(this);
                    }
                    this._Analysis = value;
                    Boolean hasNewValue = (value != null);
                    if (hasNewValue)
                    {
                        // Drops any other wrapper around the same entity before adding this one,
                        // so the parent holds one wrapper per entity. For example, if wrappers A
                        // and B both wrap entity E and B is attached, assigning A's Analysis
                        // removes B and adds A.
                        value.Flowscales.RemoveWhere(o => o.Entity == Entity);
                        value.Flowscales.Add(this);
                        // Linking only when the entity points elsewhere stops the entity from
                        // being added twice to the parent entity's collection when it is already
                        // attached.
                        if (this.Entity.Analysis != value.Entity)
                        {
                            this.Entity.Analysis = value.Entity;
                            value.Entity.Flowscales.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Analysis");
                }
            }
        }

        /// <summary>
        /// Called with no argument or with null, it creates a new entity; otherwise it adopts the
        /// one passed in.
        /// </summary>
        private void Initialize(Entities.ProjectDB.Flowscale? entity = default)
        {
            this.entity = entity ?? new global::AlroVex.SI.Entities.ProjectDB.Flowscale();
        }

        /// <summary>
        /// The data contract serializer does not run constructors. Without this hook the entity
        /// would be null, and the first DataMember setter would throw a NullReferenceException on
        /// this.Entity.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
