/*
 * Wraps a persisted `SIDiagnostic` entity from `ProjectDB` as a serializable object that raises
 * change notifications. Each scalar property reads and writes straight through to the wrapped
 * entity, and the setter raises `PropertyChanging` before and `PropertyChanged` after a write, but
 * only when the new value differs. The `Network`, `Project`, `Route` and `Site` properties keep
 * their own wrapper references and copy each link onto the entities, adding the entity to or
 * removing it from the parent entity's `SIDiagnostics` collection. Both constructors and the
 * deserialization hook go through `Initialize`, so a new or deserialized instance starts with an
 * entity in place.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    
    
    /// <summary>
    /// `IsReference=true` makes the data contract serializer write a shared instance once and refer
    /// back to it afterwards, so object graphs with repeated references or cycles round-trip.
    /// </summary>
    [DataContract(IsReference=true)]
    public class SIDiagnostic : INotifyPropertyChanging, INotifyPropertyChanged {
        
        /// <summary>
        /// Every changing notification reuses this one instance, whose property name is empty, so
        /// changing subscribers cannot tell which property is about to change.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        /// <summary>
        /// All scalar properties delegate to this object; if it were null, every scalar getter and
        /// setter would throw `NullReferenceException`.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.SIDiagnostic _entity;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// The navigation getters return these wrapper fields, not anything read from the entity,
        /// so a wrapper built around an entity that is already linked reports null here until the
        /// property is assigned.
        /// </summary>
        private Network _Network;
        
        private Project _Project;
        
        private Route _Route;
        
        private Site _Site;
        
        /// <summary>
        /// Starts with a fresh, empty entity created by `Initialize`.
        /// </summary>
        public SIDiagnostic() {
            this.Initialize();
        }
        
        /// <summary>
        /// The given entity is used as it is, so writes through this wrapper land directly on the
        /// caller's object; a null argument gets a new entity instead.
        /// </summary>
        public SIDiagnostic(AlroVex.SI.Entities.ProjectDB.SIDiagnostic entity) {
            this.Initialize(entity);
        }
        
        /// <summary>
        /// Assigning here swaps the backing entity without raising any notification and without
        /// touching the cached navigation wrappers.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.SIDiagnostic Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        /// <summary>
        /// Lock-free subscription: the add accessor builds a combined delegate from the value it
        /// last read. `CompareExchange` installs it only if the field still holds that value;
        /// otherwise the loop retries with the value the exchange returned, so concurrent
        /// subscribers do not overwrite each other.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler current = this._propertyChanging;
                PropertyChangingEventHandler previous;
                do {
                    previous = current;
                    PropertyChangingEventHandler combined =
                    ((PropertyChangingEventHandler)(Delegate.Combine(previous, value)));
                    current =
                    System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, previous);
                }
                while ((current != previous));
            }
            // Same retry loop using `Delegate.Remove`; removing a handler that was never added
            // leaves the list unchanged, and the loop ends after one pass.
            remove {
                PropertyChangingEventHandler current = this._propertyChanging;
                PropertyChangingEventHandler previous;
                do {
                    previous = current;
                    PropertyChangingEventHandler reduced =
                    ((PropertyChangingEventHandler)(Delegate.Remove(previous, value)));
                    current =
                    System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// Same compare-and-swap pattern as `PropertyChanging`, applied to the changed-event field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler current = this._propertyChanged;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler combined =
                    ((PropertyChangedEventHandler)(Delegate.Combine(previous, value)));
                    current =
                    System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                PropertyChangedEventHandler current = this._propertyChanged;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler reduced =
                    ((PropertyChangedEventHandler)(Delegate.Remove(previous, value)));
                    current =
                    System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// Does nothing when there are no subscribers; it is virtual so a subclass can intercept or
        /// suppress the notification.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this._propertyChanging != null)) {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Unlike the changing event, each call allocates arguments that carry the actual property
        /// name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Marked as the key for data-annotation consumers and serialized like the other scalar
        /// members.
        /// </summary>
        [DataMember()]
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        public int SIDiagnostic_id {
            get {
                return this.Entity.SIDiagnostic_id;
            }
            set {
                // The inequality guard means assigning the current value raises no events; for
                // example, setting 5 when the id is already 5 does nothing.
                if ((this.Entity.SIDiagnostic_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.SIDiagnostic_id = value;
                    this.SendPropertyChanged("SIDiagnostic_id");
                }
            }
        }
        
        [DataMember()]
        public int Project_id {
            get {
                return this.Entity.Project_id;
            }
            set {
                if ((this.Entity.Project_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Project_id = value;
                    this.SendPropertyChanged("Project_id");
                }
            }
        }
        
        /// <summary>
        /// Lifted nullable comparison: null versus 3 counts as a change, while null versus null
        /// does not, so clearing an already-empty id stays silent.
        /// </summary>
        [DataMember()]
        public Nullable<int> Site_id {
            get {
                return this.Entity.Site_id;
            }
            set {
                if ((this.Entity.Site_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Site_id = value;
                    this.SendPropertyChanged("Site_id");
                }
            }
        }
        
        [DataMember()]
        public Nullable<int> Network_id {
            get {
                return this.Entity.Network_id;
            }
            set {
                if ((this.Entity.Network_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Network_id = value;
                    this.SendPropertyChanged("Network_id");
                }
            }
        }
        
        [DataMember()]
        public Nullable<int> Route_id {
            get {
                return this.Entity.Route_id;
            }
            set {
                if ((this.Entity.Route_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Route_id = value;
                    this.SendPropertyChanged("Route_id");
                }
            }
        }
        
        /// <summary>
        /// String `!=` compares contents, so assigning an equal string held in a different instance
        /// raises no events.
        /// </summary>
        [DataMember()]
        public string Log_time_string {
            get {
                return this.Entity.Log_time_string;
            }
            set {
                if ((this.Entity.Log_time_string != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Log_time_string = value;
                    this.SendPropertyChanged("Log_time_string");
                }
            }
        }
        
        /// <summary>
        /// Stored and compared as a plain int.
        /// </summary>
        [DataMember()]
        public int Message_type {
            get {
                return this.Entity.Message_type;
            }
            set {
                if ((this.Entity.Message_type != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Message_type = value;
                    this.SendPropertyChanged("Message_type");
                }
            }
        }
        
        [DataMember()]
        public int Message_source {
            get {
                return this.Entity.Message_source;
            }
            set {
                if ((this.Entity.Message_source != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Message_source = value;
                    this.SendPropertyChanged("Message_source");
                }
            }
        }
        
        [DataMember()]
        public string Message {
            get {
                return this.Entity.Message;
            }
            set {
                if ((this.Entity.Message != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Message = value;
                    this.SendPropertyChanged("Message");
                }
            }
        }
        
        /// <summary>
        /// Same write-through and notify pattern as the other int members.
        /// </summary>
        [DataMember()]
        public int Spare_int_1 {
            get {
                return this.Entity.Spare_int_1;
            }
            set {
                if ((this.Entity.Spare_int_1 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_1 = value;
                    this.SendPropertyChanged("Spare_int_1");
                }
            }
        }
        
        [DataMember()]
        public int Spare_int_2 {
            get {
                return this.Entity.Spare_int_2;
            }
            set {
                if ((this.Entity.Spare_int_2 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_2 = value;
                    this.SendPropertyChanged("Spare_int_2");
                }
            }
        }
        
        [DataMember()]
        public int Spare_int_3 {
            get {
                return this.Entity.Spare_int_3;
            }
            set {
                if ((this.Entity.Spare_int_3 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_3 = value;
                    this.SendPropertyChanged("Spare_int_3");
                }
            }
        }
        
        [DataMember()]
        public int Spare_int_4 {
            get {
                return this.Entity.Spare_int_4;
            }
            set {
                if ((this.Entity.Spare_int_4 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_4 = value;
                    this.SendPropertyChanged("Spare_int_4");
                }
            }
        }
        
        [DataMember()]
        public int Spare_int_5 {
            get {
                return this.Entity.Spare_int_5;
            }
            set {
                if ((this.Entity.Spare_int_5 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_5 = value;
                    this.SendPropertyChanged("Spare_int_5");
                }
            }
        }
        
        /// <summary>
        /// Float comparison has a NaN case: NaN `!=` NaN is true, so assigning NaN when the value
        /// is already NaN raises both events on every assignment.
        /// </summary>
        [DataMember()]
        public float Spare_real_1 {
            get {
                return this.Entity.Spare_real_1;
            }
            set {
                if ((this.Entity.Spare_real_1 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_1 = value;
                    this.SendPropertyChanged("Spare_real_1");
                }
            }
        }
        
        [DataMember()]
        public float Spare_real_2 {
            get {
                return this.Entity.Spare_real_2;
            }
            set {
                if ((this.Entity.Spare_real_2 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_2 = value;
                    this.SendPropertyChanged("Spare_real_2");
                }
            }
        }
        
        [DataMember()]
        public float Spare_real_3 {
            get {
                return this.Entity.Spare_real_3;
            }
            set {
                if ((this.Entity.Spare_real_3 != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_3 = value;
                    this.SendPropertyChanged("Spare_real_3");
                }
            }
        }
        
        /// <summary>
        /// Not a `DataMember`, so this link is not serialized; after deserialization it is null
        /// until assigned again.
        /// </summary>
        public Network Network {
            get {
                return this._Network;
            }
            set {
                // Assigning the wrapper that is already held raises no events and changes no
                // entity links.
                if ((this._Network != value)) {
                    this.SendPropertyChanging();
                    Network previousValue = this._Network;
                    // Detach first: the entity's link is cleared and the entity is taken out of
                    // the old parent entity's collection, so it is never listed under two
                    // networks.
                    if ((previousValue != null)) {
                        this.Entity.Network = null;
                        previousValue.Entity.SIDiagnostics.Remove(this.Entity);
                    }
                    this._Network = value;
                    if ((value != null)) {
                        // Linking only when the entity is not already attached avoids adding it to
                        // `SIDiagnostics` a second time. For example, if the wrapped entity
                        // already points at N's entity, assigning N's wrapper only updates
                        // `_Network`.
                        if ((this.Entity.Network != value.Entity)) {
                            this.Entity.Network = value.Entity;
                            value.Entity.SIDiagnostics.Add(this.Entity);
                        }
                    }
                    // Raised after both the wrapper field and the entity link reflect the new
                    // value.
                    this.SendPropertyChanged("Network");
                }
            }
        }
        
        /// <summary>
        /// Unlike the other navigation properties, this one also maintains the wrapper-level
        /// `SIDiagnostics` collection on the `Project` objects, besides the entity-level one.
        /// </summary>
        public Project Project {
            get {
                return this._Project;
            }
            set {
                if ((this._Project != value)) {
                    this.SendPropertyChanging();
                    Project previousValue = this._Project;
                    if ((previousValue != null)) {
                        this.Entity.Project = null;
                        previousValue.Entity.SIDiagnostics.Remove(this.Entity);
                        // `_Project` is cleared before this wrapper is removed from the old
                        // project's collection, so during that removal this object no longer
                        // reports the old project.
                        this._Project = null;
                        previousValue.SIDiagnostics.Remove(this);
                    }
                    this._Project = value;
                    if ((value != null)) {
                        // Any other wrapper around the same entity is dropped before this one is
                        // added. If, for example, a separately deserialized copy of this
                        // diagnostic is already listed, it is replaced by this instance.
                        value.SIDiagnostics.RemoveWhere(o => o.Entity == Entity);
                        value.SIDiagnostics.Add(this);
                        // The entity link is set only if it differs, which prevents a duplicate
                        // entry in the parent entity's collection.
                        if ((this.Entity.Project != value.Entity)) {
                            this.Entity.Project = value.Entity;
                            value.Entity.SIDiagnostics.Add(this.Entity);
                        }
                    }
                    // Raised once, after both wrapper-level and entity-level collections have been
                    // updated.
                    this.SendPropertyChanged("Project");
                }
            }
        }
        
        /// <summary>
        /// Follows the same detach-then-attach sequence as `Network`, using the route's entity
        /// collection.
        /// </summary>
        public Route Route {
            get {
                return this._Route;
            }
            set {
                if ((this._Route != value)) {
                    this.SendPropertyChanging();
                    Route previousValue = this._Route;
                    if ((previousValue != null)) {
                        this.Entity.Route = null;
                        previousValue.Entity.SIDiagnostics.Remove(this.Entity);
                    }
                    this._Route = value;
                    if ((value != null)) {
                        // Skips the entity update when it already points at this route, which
                        // keeps `SIDiagnostics` free of duplicates.
                        if ((this.Entity.Route != value.Entity)) {
                            this.Entity.Route = value.Entity;
                            value.Entity.SIDiagnostics.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Route");
                }
            }
        }
        
        /// <summary>
        /// Follows the same detach-then-attach sequence as `Network`, using the site's entity
        /// collection.
        /// </summary>
        public Site Site {
            get {
                return this._Site;
            }
            set {
                if ((this._Site != value)) {
                    this.SendPropertyChanging();
                    Site previousValue = this._Site;
                    if ((previousValue != null)) {
                        this.Entity.Site = null;
                        previousValue.Entity.SIDiagnostics.Remove(this.Entity);
                    }
                    this._Site = value;
                    if ((value != null)) {
                        // Skips the entity update when it already points at this site, which keeps
                        // `SIDiagnostics` free of duplicates.
                        if ((this.Entity.Site != value.Entity)) {
                            this.Entity.Site = value.Entity;
                            value.Entity.SIDiagnostics.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Site");
                }
            }
        }
        
        /// <summary>
        /// The optional parameter lets the parameterless constructor and the deserialization hook
        /// share this path; a null entity is replaced with a new empty one.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.SIDiagnostic entity = null) {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.SIDiagnostic();
        }
        
        /// <summary>
        /// The data contract serializer does not run constructors, so this hook, called before any
        /// member is assigned, supplies the entity. Without it, the first `DataMember` setter would
        /// dereference a null `Entity`. The attribute above hides the method from IntelliSense.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context) {
            // The instance gets a fresh, empty entity, which the deserialized member values then
            // fill in.
            this.Initialize();
        }
    }
}
