/*
 * Wraps a persistence entity of the same name so that its integer fields can be serialized as data
 * members and watched through property-change events. Each scalar property reads and writes
 * straight through to the wrapped entity. On a write it raises a changing notification before the
 * store and a changed notification after it, and only when the value differs. The Site property
 * keeps two link graphs in step: the wrapper-level link to a Site wrapper and its Result_targets
 * set, and the link between the underlying entities. Construction and deserialization both go
 * through Initialize, so an entity is in place before any property is used.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using AlroVex.SI.Entities.ProjectDB;
    
    
    [DataContract(IsReference=true)]
    public class Result_target : INotifyPropertyChanging, INotifyPropertyChanged {
        
        /// <summary>
        /// Shared by every instance and created once. SendPropertyChanging passes this same object
        /// with an empty property name, so changing listeners are not told which property is about
        /// to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;
        
        /// <summary>
        /// Sole store for all scalar values, since the wrapper keeps no copies of them. Two
        /// wrappers built around the same entity therefore see each other's writes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Result_target _entity;
        
        /// <summary>
        /// Backing delegate for the PropertyChanging event. The explicit accessors below combine
        /// handlers into it, and SendPropertyChanging invokes it directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEvent;

        /// <summary>
        /// Backing delegate for the PropertyChanged event, used the same way by
        /// SendPropertyChanged.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Wrapper-level link, separate from Entity.Site. Only the Site setter keeps the two
        /// consistent.
        /// </summary>
        private Site _Site;
        
        static Result_target() {
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }
        
        /// <summary>
        /// Starts with a fresh, empty entity, because Initialize replaces the null argument with a
        /// new instance.
        /// </summary>
        public Result_target() {
            this.Initialize(null);
        }
        
        /// <summary>
        /// Wraps the given entity without copying it. A null argument falls back to a new entity,
        /// just as the parameterless constructor does.
        /// </summary>
        public Result_target(AlroVex.SI.Entities.ProjectDB.Result_target entity) {
            this.Initialize(entity);
        }
        
        /// <summary>
        /// The setter swaps the backing store silently: it raises no notifications and leaves _Site
        /// as it was.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Result_target Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int Result_target_id {
            get {
                return this.Entity.Result_target_id;
            }
            set {
                // The equality guard means that assigning the current value raises no events. For
                // example, setting 5 when the entity already holds 5 does nothing. Every scalar
                // setter below follows this same changing, store, changed sequence.
                if ((this.Entity.Result_target_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Result_target_id = value;
                    this.SendPropertyChanged("Result_target_id");
                }
            }
        }
        
        [DataMember]
        public int Site_id {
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
        
        [DataMember]
        public int Analysis_level {
            get {
                return this.Entity.Analysis_level;
            }
            set {
                if ((this.Entity.Analysis_level != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Analysis_level = value;
                    this.SendPropertyChanged("Analysis_level");
                }
            }
        }
        
        [DataMember]
        public int Option {
            get {
                return this.Entity.Option;
            }
            set {
                if ((this.Entity.Option != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Option = value;
                    this.SendPropertyChanged("Option");
                }
            }
        }
        
        [DataMember]
        public int Leg_origin {
            get {
                return this.Entity.Leg_origin;
            }
            set {
                if ((this.Entity.Leg_origin != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Leg_origin = value;
                    this.SendPropertyChanged("Leg_origin");
                }
            }
        }
        
        [DataMember]
        public int Lane_origin {
            get {
                return this.Entity.Lane_origin;
            }
            set {
                if ((this.Entity.Lane_origin != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Lane_origin = value;
                    this.SendPropertyChanged("Lane_origin");
                }
            }
        }
        
        [DataMember]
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
        
        [DataMember]
        public int Vehmov_origin {
            get {
                return this.Entity.Vehmov_origin;
            }
            set {
                if ((this.Entity.Vehmov_origin != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Vehmov_origin = value;
                    this.SendPropertyChanged("Vehmov_origin");
                }
            }
        }
        
        [DataMember]
        public int Vehmov_dest {
            get {
                return this.Entity.Vehmov_dest;
            }
            set {
                if ((this.Entity.Vehmov_dest != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Vehmov_dest = value;
                    this.SendPropertyChanged("Vehmov_dest");
                }
            }
        }
        
        [DataMember]
        public int MC_class {
            get {
                return this.Entity.MC_class;
            }
            set {
                if ((this.Entity.MC_class != value)) {
                    this.SendPropertyChanging();
                    this.Entity.MC_class = value;
                    this.SendPropertyChanged("MC_class");
                }
            }
        }
        
        [DataMember]
        public int Pedmov_option {
            get {
                return this.Entity.Pedmov_option;
            }
            set {
                if ((this.Entity.Pedmov_option != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Pedmov_option = value;
                    this.SendPropertyChanged("Pedmov_option");
                }
            }
        }
        
        [DataMember]
        public int Pedmov_origin {
            get {
                return this.Entity.Pedmov_origin;
            }
            set {
                if ((this.Entity.Pedmov_origin != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Pedmov_origin = value;
                    this.SendPropertyChanged("Pedmov_origin");
                }
            }
        }
        
        [DataMember]
        public int Pedmov_type {
            get {
                return this.Entity.Pedmov_type;
            }
            set {
                if ((this.Entity.Pedmov_type != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Pedmov_type = value;
                    this.SendPropertyChanged("Pedmov_type");
                }
            }
        }
        
        [DataMember]
        public int Pedmov_stage_no {
            get {
                return this.Entity.Pedmov_stage_no;
            }
            set {
                if ((this.Entity.Pedmov_stage_no != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Pedmov_stage_no = value;
                    this.SendPropertyChanged("Pedmov_stage_no");
                }
            }
        }
        
        /// <summary>
        /// Not marked as a data member, so the data contract serializer leaves this link out and it
        /// must be rebuilt after deserialization.
        /// </summary>
        public Site Site {
            get {
                return this._Site;
            }
            set {
                // Assigning the value that is already set is a no-op and raises no events.
                if ((this._Site != value)) {
                    this.SendPropertyChanging();
                    Site previousValue = this._Site;
                    bool hasPreviousValue = (previousValue != null);
                    // Detaching from the old site happens first, in this order: clear the entity's
                    // site, remove the entity from the old site entity's set, clear _Site, then
                    // remove this wrapper from the old wrapper's set. Both graphs lose the old
                    // link before the new one is added.
                    if (hasPreviousValue) {
                        Entity.Site = null;
                        previousValue.Entity.Result_targets.Remove(Entity);
                        this._Site = null;
                        previousValue.Result_targets.Remove(this);
                    }
                    // Assigning null stops here, leaving the object fully detached with both links
                    // cleared.
                    this._Site = value;
                    if ((value != null)) {
                        // Removes any other wrapper in the new site's set that wraps this same
                        // entity before adding this one. This keeps at most one wrapper per entity
                        // in that set: a second wrapper around the same entity, added earlier, is
                        // replaced by this one.
                        value.Result_targets.RemoveWhere(o => o.Entity == Entity);
                        value.Result_targets.Add(this);
                        // The entity link is rewritten only when the entity does not already point
                        // at the new site's entity, which skips a redundant add to that entity's
                        // collection.
                        if ((Entity.Site != value.Entity)) {
                            Entity.Site = value.Entity;
                            value.Entity.Result_targets.Add(Entity);
                        }
                    }
                    // Raised after both graphs are updated, including when the new value is null.
                    this.SendPropertyChanged("Site");
                }
            }
        }
        
        #region Change Notification
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event PropertyChangingEventHandler PropertyChanging {
            // The explicit accessors keep handlers in the private field so that
            // SendPropertyChanging can invoke them without going through the event.
            add {
                this.PropertyChangingEvent = ((PropertyChangingEventHandler)(Delegate.Combine(this.PropertyChangingEvent, value)));
            }
            remove {
                this.PropertyChangingEvent = ((PropertyChangingEventHandler)(Delegate.Remove(this.PropertyChangingEvent, value)));
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                this.PropertyChangedEvent = ((PropertyChangedEventHandler)(Delegate.Combine(this.PropertyChangedEvent, value)));
            }
            remove {
                this.PropertyChangedEvent = ((PropertyChangedEventHandler)(Delegate.Remove(this.PropertyChangedEvent, value)));
            }
        }
        
        protected virtual void SendPropertyChanging() {
            // With no subscribers the delegate is null and nothing is raised.
            if ((this.PropertyChangingEvent != null)) {
                this.PropertyChangingEvent(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this.PropertyChangedEvent != null)) {
                // Unlike the changing notification, each call allocates new arguments carrying the
                // specific property name.
                this.PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        
        /// <summary>
        /// The optional parameter lets OnDeserializing call this without an argument, which always
        /// yields a new entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Result_target entity = null) {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Result_target();
        }
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context) {
            this.Initialize();
        }
    }
}
