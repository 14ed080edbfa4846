/*
 * Wraps a ProjectDB Output_lane entity as a serializable, change-notifying object, with
 * Output_leg_id, Capacity and the other lane values forwarded to the entity's fields. Each
 * property reads and writes straight through Entity, so the entity is the only store for these
 * values and this object holds none of its own. Each setter raises PropertyChanging, writes the
 * entity, then raises PropertyChanged, and does so only when the value differs. Subscribers are
 * held in two delegate fields that are updated without locks.
 */
#pragma warning disable 1591

namespace AlroVex.SI.Convert.SIP.DataV9 {
    
    
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Output_lane : object, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// One static args object is shared by every instance and passed on every PropertyChanging
        /// raise, so no allocation happens per change and handlers get no property name from it.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
        
        /// <summary>
        /// Backing store for every scalar property; each getter and setter dereferences it, so
        /// while it is null any property access throws NullReferenceException.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_lane _entity;
        
        /// <summary>
        /// Combined delegate of all PropertyChanging subscribers, replaced as a whole by the event
        /// accessors rather than mutated in place.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
        
        /// <summary>
        /// Combined delegate of all PropertyChanged subscribers, swapped by the same
        /// compare-and-exchange loop as the changing handler.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// The Output_leg_id setter writes only the entity's id and leaves this reference
        /// unchanged.
        /// </summary>
        private Output_leg _Output_leg;
        
        private System.Collections.Generic.HashSet<Output_lane_greenperiod> _Output_lane_greenperiods;
        
        private System.Collections.Generic.HashSet<Output_lane_mc> _Output_lane_mcs;
        
        private System.Collections.Generic.HashSet<Output_lane_od> _Output_lane_ods;
        
        private System.Collections.Generic.HashSet<Output_lane_platoon> _Output_lane_platoons;
        
        public Output_lane() {
            // The parameterless form passes null to Initialize, so Entity must be supplied before
            // any property is read or written.
            this.Initialize(null);
        }

        public Output_lane(AlroVex.SI.Entities.ProjectDB.Output_lane entity) {
            this.Initialize(entity);
        }
        
        internal AlroVex.SI.Entities.ProjectDB.Output_lane Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        
        /// <summary>Occurs before a property value changes.</summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
            add {
                System.ComponentModel.PropertyChangingEventHandler previous;
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                do {
                    previous = current;
                    // Delegate.Combine builds a new delegate, so the list held in the field is
                    // never modified and a raise already in progress keeps its own snapshot.
                    System.ComponentModel.PropertyChangingEventHandler updated = ((System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Combine(previous, value)));
                    // CompareExchange stores the new list only if the field still holds the one
                    // read before; if another thread changed it in between, the returned value
                    // differs, the loop rebuilds from that value and retries, so no concurrent
                    // subscription is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, updated, previous);
                }
                while ((object)current != previous);
            }
            remove {
                System.ComponentModel.PropertyChangingEventHandler previous;
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                do {
                    previous = current;
                    // Delegate.Remove drops the last matching occurrence of the handler; removing
                    // one that was never added yields the same list, and removing the only handler
                    // yields null.
                    System.ComponentModel.PropertyChangingEventHandler updated = ((System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, updated, previous);
                }
                while ((object)current != previous);
            }
        }
        
        /// <summary>Occurs after a property value changes.</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler previous;
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                do {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler updated = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, updated, previous);
                }
                while ((object)current != previous);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler previous;
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                do {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler updated = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, updated, previous);
                }
                while ((object)current != previous);
            }
        }
        
        /// <summary>Raises the <see cref="E:Output_lane.PropertyChanging" /> event.</summary>
        protected virtual void SendPropertyChanging() {
            // A null field means no subscribers, so nothing is raised.
            if (this._propertyChanging != null) {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>Raises the <see cref="E:Output_lane.PropertyChanged" /> event.</summary>
        protected virtual void SendPropertyChanged(string propertyName) {
            if (this._propertyChanged != null) {
                // A fresh args object carrying the property name is built for each raise, unlike
                // the shared changing args.
                this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>The lane identifier</summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [System.ComponentModel.DataAnnotations.Key()]
        public int Output_lane_id {
            get {
                return this.Entity.Output_lane_id;
            }
            set {
                // Equal values return early, so re-setting an unchanged value raises no events and
                // leaves the entity untouched.
                if ((this.Entity.Output_lane_id != value)) {
                    // Changing is raised before the entity write so handlers still see the old
                    // value, and Changed after it so they see the new one.
                    this.SendPropertyChanging();
                    this.Entity.Output_lane_id = value;
                    this.SendPropertyChanged("Output_lane_id");
                }
            }
        }
        
        /// <summary>The leg to which the lane belongs</summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Output_leg_id {
            get {
                return this.Entity.Output_leg_id;
            }
            set {
                if ((this.Entity.Output_leg_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Output_leg_id = value;
                    this.SendPropertyChanged("Output_leg_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Laneno {
            get {
                return this.Entity.Laneno;
            }
            set {
                if ((this.Entity.Laneno != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Laneno = value;
                    this.SendPropertyChanged("Laneno");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Capacity {
            get {
                return this.Entity.Capacity;
            }
            set {
                // Float inequality is exact: 1.0f and 1.0000001f differ and raise events, while
                // NaN compares unequal to itself, so assigning NaN when the value is already NaN
                // still raises both events and rewrites it.
                if ((this.Entity.Capacity != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity = value;
                    this.SendPropertyChanged("Capacity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Capacity_end_deps {
            get {
                return this.Entity.Capacity_end_deps;
            }
            set {
                if ((this.Entity.Capacity_end_deps != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_end_deps = value;
                    this.SendPropertyChanged("Capacity_end_deps");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Capacity_min {
            get {
                return this.Entity.Capacity_min;
            }
            set {
                if ((this.Entity.Capacity_min != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_min = value;
                    this.SendPropertyChanged("Capacity_min");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Delay_ctrl {
            get {
                return this.Entity.Delay_ctrl;
            }
            set {
                // Like the other delay and capacity setters, this one keeps the same changing,
                // write, changed order and the same exact float comparison.
                if ((this.Entity.Delay_ctrl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_ctrl = value;
                    this.SendPropertyChanged("Delay_ctrl");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Delay_geo {
            get {
                return this.Entity.Delay_geo;
            }
            set {
                if ((this.Entity.Delay_geo != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_geo = value;
                    this.SendPropertyChanged("Delay_geo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Delay_idle {
            get {
                return this.Entity.Delay_idle;
            }
            set {
                if ((this.Entity.Delay_idle != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_idle = value;
                    this.SendPropertyChanged("Delay_idle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Delay_model_1 {
            get {
                return this.Entity.Delay_model_1;
            }
            set {
                // The name passed to PropertyChanged is the literal property name, so renaming the
                // property requires updating this string to keep bindings working.
                if ((this.Entity.Delay_model_1 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_model_1 = value;
                    this.SendPropertyChanged("Delay_model_1");
                }
            }
        }
    }
}
#pragma warning restore 1591
