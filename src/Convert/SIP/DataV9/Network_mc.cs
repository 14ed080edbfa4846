/*
 * Wraps an inner project-database Network_mc entity in a change-notifying object: each scalar
 * property reads and writes that entity and raises PropertyChanging and PropertyChanged around
 * each real change. Both constructors and data-contract deserialization go through Initialize, so
 * Entity is set before any property is touched. The Network property keeps two parallel links in
 * step: the link between wrapper objects, through the parent wrapper's Network_mcs set, and the
 * link between the inner entities. Network is not a data member, so only the scalar values travel
 * through serialization, and they land in the entity that OnDeserializing creates.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
    [System.Runtime.Serialization.DataContract(IsReference = true)]
    public class Network_mc: System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// One shared instance with an empty property name, reused for every changing event, so a
        /// PropertyChanging listener cannot tell from the arguments which property is about to
        /// change.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Network_mc _entity;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Parent wrapper, held only on this side and not marked as a data member, so it starts out
        /// null after deserialization.
        /// </summary>
        private Network _Network;
        public Network_mc() {
            this.Initialize();
        }
        public Network_mc(AlroVex.SI.Entities.ProjectDB.Network_mc entity) {
            this.Initialize(entity);
        }
        internal AlroVex.SI.Entities.ProjectDB.Network_mc Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        /// <summary>
        /// Lock-free add: the current delegate is read, the combined delegate is built, and
        /// CompareExchange stores it only if the field still holds what was read; otherwise the
        /// loop retries with the newer value, so concurrent subscriptions are not lost.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
            add {
                 System.ComponentModel.PropertyChangingEventHandler b;
                 System.ComponentModel.PropertyChangingEventHandler b1 = this._propertyChanging;
                do {
                    b = b1;
                    System.ComponentModel.PropertyChangingEventHandler value1 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(b, value);
                    b1 = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this._propertyChanging, value1, b);
                } while ((object)b != (object)b1);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the list unchanged.
            remove {
                 System.ComponentModel.PropertyChangingEventHandler b;
                 System.ComponentModel.PropertyChangingEventHandler b1 = this._propertyChanging;
                do {
                    b = b1;
                    System.ComponentModel.PropertyChangingEventHandler value1 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(b, value);
                    b1 = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this._propertyChanging, value1, b);
                } while ((object)b != (object)b1);
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                 System.ComponentModel.PropertyChangedEventHandler b;
                 System.ComponentModel.PropertyChangedEventHandler b1 = this._propertyChanged;
                do {
                    b = b1;
                    System.ComponentModel.PropertyChangedEventHandler value1 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(b, value);
                    b1 = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this._propertyChanged, value1, b);
                } while ((object)b != (object)b1);
            }
            remove {
                 System.ComponentModel.PropertyChangedEventHandler b;
                 System.ComponentModel.PropertyChangedEventHandler b1 = this._propertyChanged;
                do {
                    b = b1;
                    System.ComponentModel.PropertyChangedEventHandler value1 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(b, value);
                    b1 = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this._propertyChanged, value1, b);
                } while ((object)b != (object)b1);
            }
        }
        /// <summary>
        /// Raised before the entity is modified, with the shared empty-name arguments.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this._propertyChanging != null)) {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        /// <summary>
        /// Builds new arguments on each call so that listeners receive the exact property name
        /// passed by the setter.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName) {
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        [System.Runtime.Serialization.DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int Network_mc_id {
            get {
                return this.Entity.Network_mc_id;
            }
            set {
                // Assigning the value already stored raises no events; for example, setting 5 when
                // Network_mc_id is already 5 does nothing.
                if ((this.Entity.Network_mc_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Network_mc_id = value;
                    this.SendPropertyChanged(("Network_mc_id"));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public int Network_id {
            get {
                return this.Entity.Network_id;
            }
            set {
                if ((this.Entity.Network_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Network_id = value;
                    this.SendPropertyChanged(("Network_id"));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public int MC_class {
            get {
                return this.Entity.MC_class;
            }
            set {
                if ((this.Entity.MC_class != value)) {
                    this.SendPropertyChanging();
                    this.Entity.MC_class = value;
                    this.SendPropertyChanged(("MC_class"));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public int DesiredSpeedMethod {
            get {
                return this.Entity.DesiredSpeedMethod;
            }
            set {
                if ((this.Entity.DesiredSpeedMethod != value)) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeedMethod = value;
                    this.SendPropertyChanged(("DesiredSpeedMethod"));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public float DesiredSpeed {
            get {
                return this.Entity.DesiredSpeed;
            }
            set {
                // With float values, NaN never equals itself, so assigning NaN over a stored NaN
                // still counts as a change and raises both events.
                if ((this.Entity.DesiredSpeed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.DesiredSpeed = value;
                    this.SendPropertyChanged(("DesiredSpeed"));
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public float LowerLimitOfSpeedEfficiency {
            get {
                return this.Entity.LowerLimitOfSpeedEfficiency;
            }
            set {
                if ((this.Entity.LowerLimitOfSpeedEfficiency != value)) {
                    this.SendPropertyChanging();
                    this.Entity.LowerLimitOfSpeedEfficiency = value;
                    this.SendPropertyChanged(("LowerLimitOfSpeedEfficiency"));
                }
            }
        }
        public Network Network {
            get {
                return this._Network;
            }
            set {
                // When the parent changes, the old parent is detached first and then the new one
                // is attached, all between one changing event and one changed event.
                if ((_Network != value))
                {
                    this.SendPropertyChanging();
                    Network previousValue = this._Network;
                    // Detaching clears the entity's back reference and removes the entity from the
                    // old parent entity's collection. _Network is cleared before this wrapper is
                    // removed from the old parent's set, so any code that reads Network during
                    // that removal sees no parent.
                    if ((previousValue != null))
                    {
                    	Entity.Network = null;
                    	previousValue.Entity.Network_mcs.Remove(Entity);
                    	_Network = null;
                    	previousValue.Network_mcs.Remove(this);
                    }
                    this._Network = value;
                    if ((value != null))
                    {
                    	// Drops any wrapper in the new parent's set that wraps this same entity,
                    	// so the set keeps at most one wrapper per entity before this one is
                    	// added.
                    	value.Network_mcs.RemoveWhere(o => o.Entity == Entity);
                    	value.Network_mcs.Add(this);
                    	// The entity-level link is written only when it does not already point at
                    	// the new parent's entity, so an entity that is already linked is not
                    	// added to the parent entity's collection a second time.
                    	if (((Entity.Network == value.Entity) == false))
                    	{
                    		Entity.Network = value.Entity;
                    		value.Entity.Network_mcs.Add(Entity);
                    	}
                    }
                    // Raised only after both the wrapper link and the entity link reflect the new
                    // parent.
                    this.SendPropertyChanged("Network");
                }
            }
        }
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Network_mc entity = null) {
            // A null argument, which is also the default, gives a fresh empty entity, so a wrapper
            // never exists without one.
            this.Entity = ((entity != null) ? entity : new AlroVex.SI.Entities.ProjectDB.Network_mc());
        }
        /// <summary>
        /// The data-contract serializer does not run constructors, so this hook supplies the entity
        /// before the data-member setters are called; without it those setters would dereference a
        /// null Entity.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) {
            this.Initialize();
        }
        /// <summary>
        /// Runs once, before the type is first used, so emptyChangingEventArgs is ready before any
        /// setter can raise an event.
        /// </summary>
        static Network_mc() {
            emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);
        }
    }
}
