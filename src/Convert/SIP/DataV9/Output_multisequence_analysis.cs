/*
 * Wraps a ProjectDB Output_multisequence_analysis entity as a serializable object that reports its
 * own changes. Each scalar property reads and writes the matching entity field, and when the value
 * changes it raises PropertyChanging and then PropertyChanged. The Outputset property keeps the
 * parent link consistent on both the wrapper side and the entity side. Output_multisequence_phases
 * is built on first read by wrapping the entity's phases. Entity must be non-null before any
 * property is used, so the constructors and the deserialization hook supply a fresh entity when
 * none is given.
 */
using System.Linq;

namespace AlroVex.SI.Convert.SIP.DataV9 {

    /// <summary>
    /// IsReference = true makes the data contract serializer keep object identity, so a wrapper
    /// reached twice in one graph is written once and read back as one instance.
    /// </summary>
    [System.Runtime.Serialization.DataContract(IsReference = true)]
    public class Output_multisequence_analysis : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {

        /// <summary>
        /// One shared instance with an empty property name is passed to every PropertyChanging
        /// call. Handlers therefore learn that something is about to change but not which property.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);

        /// <summary>
        /// Backing store for every scalar property. The wrapper keeps no copy of those values, so
        /// reads and writes go straight to this entity.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_multisequence_analysis _entity;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Parent wrapper. It is kept only here and is not serialized, because Outputset has no
        /// DataMember attribute; the parent travels only as Outputset_id.
        /// </summary>
        Outputset _Outputset;

        /// <summary>
        /// Stays null until Output_multisequence_phases is first read, which then creates and fills
        /// it.
        /// </summary>
        System.Collections.Generic.HashSet<Output_multisequence_phase> _Output_multisequence_phases;

        /// <summary>
        /// Starts with a new, empty entity, so the scalar properties can be read at once and return
        /// that entity's field values.
        /// </summary>
        public Output_multisequence_analysis() {
            Initialize();
        }

        /// <summary>
        /// Wraps an existing entity without copying it, so changes made through this wrapper show
        /// on that entity. Passing null gives the same result as the default constructor.
        /// </summary>
        public Output_multisequence_analysis(AlroVex.SI.Entities.ProjectDB.Output_multisequence_analysis entity) {
            Initialize(entity);
        }

        /// <summary>
        /// Every scalar property dereferences this value. Assigning null here makes those
        /// properties throw until a new entity is set.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_multisequence_analysis Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }

        /// <summary>
        /// Add and remove use a compare-and-swap loop instead of a lock. Each pass combines the
        /// handler into the delegate last read, then stores it only if the field still holds that
        /// delegate.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
            add {
                System.ComponentModel.PropertyChangingEventHandler handler = this._propertyChanging;
                System.ComponentModel.PropertyChangingEventHandler handler2;
                do {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangingEventHandler handler3 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(handler2, value);
                    // CompareExchange returns what the field held. If another thread changed it in
                    // between, that value differs from handler2 and the loop retries with it. For
                    // example, if two threads add A and B at once, one swap fails and its retry
                    // combines into the list that already has the other handler.
                    handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, handler3, handler2);
                } while ((object)handler != (object)handler2);
            }
            remove {
                System.ComponentModel.PropertyChangingEventHandler handler = this._propertyChanging;
                System.ComponentModel.PropertyChangingEventHandler handler2;
                do {
                    handler2 = handler;
                    // Delegate.Remove takes out the last occurrence of value. If value was never
                    // added, the result equals handler2 and the swap stores the same list back.
                    System.ComponentModel.PropertyChangingEventHandler handler3 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, handler3, handler2);
                } while ((object)handler != (object)handler2);
            }
        }

        /// <summary>
        /// Same lock-free pattern as PropertyChanging, applied to the post-change event.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler handler = this._propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, handler3, handler2);
                } while ((object)handler != (object)handler2);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler handler = this._propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler handler2;
                do {
                    handler2 = handler;
                    System.ComponentModel.PropertyChangedEventHandler handler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, handler3, handler2);
                } while ((object)handler != (object)handler2);
            }
        }

        /// <summary>
        /// Called by setters just before they write, and only when the new value differs. It does
        /// nothing when there are no subscribers.
        /// </summary>
        protected virtual void SendPropertyChanging() {

            if ((this._propertyChanging != null)) {
                this._propertyChanging(this, Output_multisequence_analysis.emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Allocates new event args on each call, carrying the name the setter passes, which
        /// matches the property name.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName) {

            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The identifier is marked as the data-annotations key. Its setter follows the same
        /// compare, notify and write sequence as the other scalar properties.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        [System.Runtime.Serialization.DataMember]
        public int Output_multisequence_analysis_id {
            get {
                return this.Entity.Output_multisequence_analysis_id;
            }
            set {
                // Values that are equal raise no events and skip the write, so assigning the
                // current id again is silent.
                if ((this.Entity.Output_multisequence_analysis_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Output_multisequence_analysis_id = value;
                    this.SendPropertyChanged("Output_multisequence_analysis_id");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public int Outputset_id {
            get {
                return this.Entity.Outputset_id;
            }
            set {
                if ((this.Entity.Outputset_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Outputset_id = value;
                    this.SendPropertyChanged("Outputset_id");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public int Seq_position {
            get {
                return this.Entity.Seq_position;
            }
            set {
                if ((this.Entity.Seq_position != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Seq_position = value;
                    this.SendPropertyChanged("Seq_position");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Cycle_time {
            get {
                return this.Entity.Cycle_time;
            }
            set {
                // Float fields are compared with !=. Because NaN never equals itself, assigning
                // NaN over NaN still writes and raises both events, while assigning 1.5 over 1.5
                // does neither.
                if ((this.Entity.Cycle_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Cycle_time = value;
                    this.SendPropertyChanged("Cycle_time");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Deg_satn {
            get {
                return this.Entity.Deg_satn;
            }
            set {
                if ((this.Entity.Deg_satn != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Deg_satn = value;
                    this.SendPropertyChanged("Deg_satn");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Capacity_effective {
            get {
                return this.Entity.Capacity_effective;
            }
            set {
                if ((this.Entity.Capacity_effective != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_effective = value;
                    this.SendPropertyChanged("Capacity_effective");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Practical_spare_capacity {
            get {
                return this.Entity.Practical_spare_capacity;
            }
            set {
                if ((this.Entity.Practical_spare_capacity != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Practical_spare_capacity = value;
                    this.SendPropertyChanged("Practical_spare_capacity");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Delay_control_average {
            get {
                return this.Entity.Delay_control_average;
            }
            set {
                if ((this.Entity.Delay_control_average != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_average = value;
                    this.SendPropertyChanged("Delay_control_average");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Stop_rate {
            get {
                return this.Entity.Stop_rate;
            }
            set {
                if ((this.Entity.Stop_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Stop_rate = value;
                    this.SendPropertyChanged("Stop_rate");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Queue_maxback_percentile {
            get {
                return this.Entity.Queue_maxback_percentile;
            }
            set {
                if ((this.Entity.Queue_maxback_percentile != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_maxback_percentile = value;
                    this.SendPropertyChanged("Queue_maxback_percentile");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Queue_dist_maxback_percentile {
            get {
                return this.Entity.Queue_dist_maxback_percentile;
            }
            set {
                if ((this.Entity.Queue_dist_maxback_percentile != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_dist_maxback_percentile = value;
                    this.SendPropertyChanged("Queue_dist_maxback_percentile");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Performance_index {
            get {
                return this.Entity.Performance_index;
            }
            set {
                if ((this.Entity.Performance_index != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Performance_index = value;
                    this.SendPropertyChanged("Performance_index");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Operating_cost_total {
            get {
                return this.Entity.Operating_cost_total;
            }
            set {
                if ((this.Entity.Operating_cost_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Operating_cost_total = value;
                    this.SendPropertyChanged("Operating_cost_total");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Fuel_consumption_total {
            get {
                return this.Entity.Fuel_consumption_total;
            }
            set {
                if ((this.Entity.Fuel_consumption_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Fuel_consumption_total = value;
                    this.SendPropertyChanged("Fuel_consumption_total");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Carbon_dioxide_total {
            get {
                return this.Entity.Carbon_dioxide_total;
            }
            set {
                if ((this.Entity.Carbon_dioxide_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_dioxide_total = value;
                    this.SendPropertyChanged("Carbon_dioxide_total");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Carbon_monoxide_total {
            get {
                return this.Entity.Carbon_monoxide_total;
            }
            set {
                if ((this.Entity.Carbon_monoxide_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_monoxide_total = value;
                    this.SendPropertyChanged("Carbon_monoxide_total");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Hydrocarbons_total {
            get {
                return this.Entity.Hydrocarbons_total;
            }
            set {
                if ((this.Entity.Hydrocarbons_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Hydrocarbons_total = value;
                    this.SendPropertyChanged("Hydrocarbons_total");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Nox_total {
            get {
                return this.Entity.Nox_total;
            }
            set {
                if ((this.Entity.Nox_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Nox_total = value;
                    this.SendPropertyChanged("Nox_total");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float SpeedEfficiency {
            get {
                return this.Entity.SpeedEfficiency;
            }
            set {
                if ((this.Entity.SpeedEfficiency != value)) {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiency = value;
                    this.SendPropertyChanged("SpeedEfficiency");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public float Travel_speed {
            get {
                return this.Entity.Travel_speed;
            }
            set {
                if ((this.Entity.Travel_speed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Travel_speed = value;
                    this.SendPropertyChanged("Travel_speed");
                }
            }
        }

        /// <summary>
        /// Keeps four links in step: this wrapper's parent, the entity's parent, and the child
        /// collections of both the old and the new parent, on both the wrapper side and the entity
        /// side. Moving from set A to set B removes this from A's two collections, adds it to B's,
        /// and points Entity.Outputset at B.Entity. Assigning null only detaches.
        /// </summary>
        public Outputset Outputset {
            get {
                return this._Outputset;
            }
            set {
                if ((this._Outputset != value)) {
                    this.SendPropertyChanging();
                    // The previous parent is captured before _Outputset is cleared, so its
                    // collections can still be reached for removal.
                    Outputset previousValue = this._Outputset;
                    if (previousValue != null) {
                        this.Entity.Outputset = null;
                        previousValue.Entity.Output_multisequence_analyses.Remove(this.Entity);
                        // The back-reference is cleared before the removal from the old parent's
                        // wrapper set, so that during that call this wrapper already reports no
                        // parent.
                        this._Outputset = null;
                        previousValue.Output_multisequence_analyses.Remove(this);
                    }
                    // The new parent is recorded before its collections are touched. Any reads of
                    // this property from then on see the new value.
                    this._Outputset = value;
                    if (value != null) {
                        // This drops any wrapper for the same entity, including this one, before
                        // re-adding this one. The set then ends up holding exactly this wrapper
                        // for the entity.
                        value.Output_multisequence_analyses.RemoveWhere(o => o.Entity == Entity);
                        value.Output_multisequence_analyses.Add(this);
                        // The entity side is updated only when its parent actually differs. This
                        // prevents adding the same entity to the parent entity's collection a
                        // second time when the entity link was already in place.
                        if ((Entity.Outputset != value.Entity)) {
                            this.Entity.Outputset = value.Entity;
                            value.Entity.Output_multisequence_analyses.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Outputset");
                }
            }
        }

        /// <summary>
        /// The getter never returns null. A serializer reading it also triggers the first load from
        /// the entity.
        /// </summary>
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public System.Collections.Generic.HashSet<Output_multisequence_phase> Output_multisequence_phases {
            get {
                // The field is assigned before loading so that a read of this property during the
                // load sees a non-null set and does not start a second load.
                if ((this._Output_multisequence_phases == null)) {
                    this._Output_multisequence_phases = new System.Collections.Generic.HashSet<Output_multisequence_phase>();
                    this.LoadOutput_multisequence_phases();
                }
                return this._Output_multisequence_phases;
            }
        }

        /// <summary>
        /// Wraps each entity phase that has no wrapper in the set yet. Matching is done on the
        /// Entity of the existing wrappers, so calling it again adds wrappers only for phases added
        /// to the entity since the last call.
        /// </summary>
        private void LoadOutput_multisequence_phases() {
            // With no entity there is nothing to load, and the set stays empty.
            if ((Entity != null)) {
                // Snapshot of the entities already wrapped, taken before any new wrapper is
                // created. This keeps the filter below stable while the loop changes the set.
                System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Output_multisequence_phase> currentEntities = this._Output_multisequence_phases.Select(o => o.Entity).ToList();
                // ToList evaluates the filter before the loop starts, so the loop never enumerates
                // the entity collection while the new wrappers are being attached.
                System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Output_multisequence_phase> newEntities = Entity.Output_multisequence_phases.Where(e => !currentEntities.Contains(e)).ToList();
                foreach (AlroVex.SI.Entities.ProjectDB.Output_multisequence_phase entity in newEntities) {
                    Output_multisequence_phase obj = new Output_multisequence_phase(entity);
                    // The wrapper is not added to the set here. Its parent is assigned, and any
                    // membership comes from that assignment.
                    obj.Output_multisequence_analysis = this;
                }
            }
        }

        /// <summary>
        /// Only sets the phase's parent to this. Unlike the loader, it does no duplicate check of
        /// its own. A null argument throws NullReferenceException.
        /// </summary>
        public void AddOutput_multisequence_phase(Output_multisequence_phase obj) {
            obj.Output_multisequence_analysis = this;
        }

        /// <summary>
        /// Only Entity is assigned; the parent and the phase set are left as they are.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_multisequence_analysis entity = null) {
            this.Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Output_multisequence_analysis());
        }

        /// <summary>
        /// The data contract serializer builds instances without running a constructor, so Entity
        /// would be null when the DataMember setters run. This hook runs first and gives them an
        /// entity to write into.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) {
            // A fresh entity is created, and the incoming member values are then written onto it.
            this.Initialize();
        }
    }
}
