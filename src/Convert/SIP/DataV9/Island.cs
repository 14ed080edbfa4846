/*
 * Wraps a stored island entity as an observable, serializable object whose scalar properties read
 * and write straight through to that entity, raising changing and changed notifications only when
 * a value actually differs. The Lane and Leg_item references keep the wrapper-level links and the
 * entity-level links in step, and Leg is derived from Leg_item. Connections are exposed two ways:
 * IslandConnection1s is built lazily from the entity's own connections, resolving each far island
 * among the islands of every leg in the same site, while IslandConnection2s searches that same
 * site-wide set for connections whose second island is this one. Every scalar accessor
 * dereferences Entity, so one must exist before any property is touched.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Linq;
    using System.ComponentModel.DataAnnotations;
    
    
    /// <summary>
    /// IsReference makes the data contract serializer write shared objects once and refer to them
    /// afterwards, so a graph where connections point back to islands serializes without being
    /// duplicated.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Island : INotifyPropertyChanging, INotifyPropertyChanged {
        
        /// <summary>
        /// One instance is shared by every island and every property; its name is empty, so
        /// PropertyChanging handlers cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        /// <summary>
        /// Every scalar property reads and writes through this entity; Initialize sets it to a
        /// fresh entity when none is supplied, so it is non-null after either constructor and
        /// before deserialized members are assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Island _entity;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// Wrapper-side reference held next to Entity.Lane; it is changed only through the Lane
        /// setter, which updates both sides.
        /// </summary>
        private Lane _Lane;
        
        private Leg_item _Leg_item;
        
        /// <summary>
        /// Stays null until IslandConnection1s is first read, which creates it and fills it from
        /// the entity.
        /// </summary>
        private HashSet<IslandConnection> _IslandConnection1s;

        public Island() {
            this.Initialize();
        }
        
        /// <summary>
        /// A null entity is not kept: Initialize falls back to a new, empty entity.
        /// </summary>
        public Island(AlroVex.SI.Entities.ProjectDB.Island entity) {
            this.Initialize(entity);
        }

        /// <summary>
        /// This is an entity object used by the data context.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Island Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        /// <summary>
        /// Lock-free subscribe: combine with the handler list just read, then publish it only if
        /// the field still holds that list; if another thread changed it in between,
        /// CompareExchange returns the newer list and the loop retries against it, so no concurrent
        /// subscription is lost.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler expected;
                PropertyChangingEventHandler current = this._propertyChanging;
                do {
                    expected = current;
                    PropertyChangingEventHandler combined = ((PropertyChangingEventHandler)(global::System.Delegate.Combine(expected, value)));
                    current = global::System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this._propertyChanging, combined, expected);
                }
                while ((object.ReferenceEquals(current, expected) != true));
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the list unchanged.
            remove {
                PropertyChangingEventHandler expected;
                PropertyChangingEventHandler current = this._propertyChanging;
                do {
                    expected = current;
                    PropertyChangingEventHandler combined = ((PropertyChangingEventHandler)(global::System.Delegate.Remove(expected, value)));
                    current = global::System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this._propertyChanging, combined, expected);
                }
                while ((object.ReferenceEquals(current, expected) != true));
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler expected;
                PropertyChangedEventHandler current = this._propertyChanged;
                do {
                    expected = current;
                    PropertyChangedEventHandler combined = ((PropertyChangedEventHandler)(global::System.Delegate.Combine(expected, value)));
                    current = global::System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, combined, expected);
                }
                while ((object.ReferenceEquals(current, expected) != true));
            }
            remove {
                PropertyChangedEventHandler expected;
                PropertyChangedEventHandler current = this._propertyChanged;
                do {
                    expected = current;
                    PropertyChangedEventHandler combined = ((PropertyChangedEventHandler)(global::System.Delegate.Remove(expected, value)));
                    current = global::System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, combined, expected);
                }
                while ((object.ReferenceEquals(current, expected) != true));
            }
        }
        
        /// <summary>
        /// Raised before the entity is written, so handlers still see the old value; it carries the
        /// shared empty-name arguments.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this._propertyChanging != null)) {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Raised after the entity has been written, with the name of the property that changed.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName) {
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Marked as the key for data annotations; like the other scalars it lives only on the
        /// entity.
        /// </summary>
        [Key]
        [DataMember()]
        public int Island_id {
            get {
                return this.Entity.Island_id;
            }
            set {
                if ((this.Entity.Island_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Island_id = value;
                    this.SendPropertyChanged("Island_id");
                }
            }
        }
        
        [DataMember()]
        public int Leg_item_id {
            get {
                return this.Entity.Leg_item_id;
            }
            set {
                if ((this.Entity.Leg_item_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Leg_item_id = value;
                    this.SendPropertyChanged("Leg_item_id");
                }
            }
        }
        
        /// <summary>
        /// Lifted comparison on the nullable: null against null counts as equal and raises nothing,
        /// while null against 5 counts as different and raises both events.
        /// </summary>
        [DataMember()]
        public Nullable<int> Lane_id {
            get {
                return this.Entity.Lane_id;
            }
            set {
                if ((this.Entity.Lane_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Lane_id = value;
                    this.SendPropertyChanged("Lane_id");
                }
            }
        }
        
        [DataMember()]
        public int Type {
            get {
                return this.Entity.Type;
            }
            set {
                if ((this.Entity.Type != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }
        
        [DataMember()]
        public int Island_no {
            get {
                return this.Entity.Island_no;
            }
            set {
                if ((this.Entity.Island_no != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Island_no = value;
                    this.SendPropertyChanged("Island_no");
                }
            }
        }
        
        [DataMember()]
        public bool Is_pedstage_separator {
            get {
                return this.Entity.Is_pedstage_separator;
            }
            set {
                if ((this.Entity.Is_pedstage_separator != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_pedstage_separator = value;
                    this.SendPropertyChanged("Is_pedstage_separator");
                }
            }
        }
        
        [DataMember()]
        public bool Is_rou_splitter {
            get {
                return this.Entity.Is_rou_splitter;
            }
            set {
                if ((this.Entity.Is_rou_splitter != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_rou_splitter = value;
                    this.SendPropertyChanged("Is_rou_splitter");
                }
            }
        }
        
        [DataMember()]
        public bool Length_user {
            get {
                return this.Entity.Length_user;
            }
            set {
                if ((this.Entity.Length_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Length_user = value;
                    this.SendPropertyChanged("Length_user");
                }
            }
        }
        
        /// <summary>
        /// Float comparison: because NaN is never equal to itself, assigning NaN when the length is
        /// already NaN still raises both events.
        /// </summary>
        [DataMember()]
        public float Length {
            get {
                return this.Entity.Length;
            }
            set {
                if ((this.Entity.Length != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Length = value;
                    this.SendPropertyChanged("Length");
                }
            }
        }
        
        [DataMember()]
        public float Width {
            get {
                return this.Entity.Width;
            }
            set {
                if ((this.Entity.Width != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Width = value;
                    this.SendPropertyChanged("Width");
                }
            }
        }
        
        [DataMember()]
        public float Width_back {
            get {
                return this.Entity.Width_back;
            }
            set {
                if ((this.Entity.Width_back != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Width_back = value;
                    this.SendPropertyChanged("Width_back");
                }
            }
        }
        
        [DataMember()]
        public int Fill_style {
            get {
                return this.Entity.Fill_style;
            }
            set {
                if ((this.Entity.Fill_style != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Fill_style = value;
                    this.SendPropertyChanged("Fill_style");
                }
            }
        }
        
        [DataMember()]
        public int Colour {
            get {
                return this.Entity.Colour;
            }
            set {
                if ((this.Entity.Colour != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Colour = value;
                    this.SendPropertyChanged("Colour");
                }
            }
        }
        
        [DataMember()]
        public bool Is_short {
            get {
                return this.Entity.Is_short;
            }
            set {
                if ((this.Entity.Is_short != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_short = value;
                    this.SendPropertyChanged("Is_short");
                }
            }
        }
        
        [DataMember()]
        public bool Is_for_freeway {
            get {
                return this.Entity.Is_for_freeway;
            }
            set {
                if ((this.Entity.Is_for_freeway != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_for_freeway = value;
                    this.SendPropertyChanged("Is_for_freeway");
                }
            }
        }

        /// <summary>
        /// Changing the lane first detaches the entity from the old lane's entity collection, then
        /// links it to the new lane's entity; assigning the same wrapper again does nothing. Only
        /// entity-level collections are touched here.
        /// </summary>
        public Lane Lane {
            get {
                return this._Lane;
            }
            set {
                if ((this._Lane != value)) {
                    this.SendPropertyChanging();
                    Lane previousValue = this._Lane;
                    // The entity link is cleared and removed from the old lane before the field is
                    // overwritten, while previousValue still holds the old lane.
                    if ((previousValue != null)) {
                        this.Entity.Lane = null;
                        previousValue.Entity.Islands.Remove(this.Entity);
                    }
                    this._Lane = value;
                    if ((value != null)) {
                        // The check avoids adding the entity a second time to the new lane's
                        // collection when the entity already points at that lane.
                        if ((this.Entity.Lane != value.Entity)) {
                            this.Entity.Lane = value.Entity;
                            value.Entity.Islands.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Lane");
                }
            }
        }
        
        /// <summary>
        /// Moving an island updates four links: the wrapper and entity collections of the old leg
        /// item, then those of the new one. Setting null only detaches.
        /// </summary>
        public Leg_item Leg_item {
            get {
                return this._Leg_item;
            }
            set {
                if ((this._Leg_item != value)) {
                    this.SendPropertyChanging();
                    Leg_item previousValue = this._Leg_item;
                    if ((previousValue != null)) {
                        this.Entity.Leg_item = null;
                        previousValue.Entity.Islands.Remove(this.Entity);
                        // The field is cleared before this island is removed from the old owner's
                        // wrapper set, so during that call the island already reads as detached.
                        _Leg_item = null;
                        previousValue.Islands.Remove(this);
                    }
                    this._Leg_item = value;
                    if ((value != null)) {
                        // Any other wrapper around the same entity is dropped first, so the new
                        // owner's set keeps exactly one wrapper per entity, this one.
                        value.Islands.RemoveWhere(o => o.Entity == Entity);
                        value.Islands.Add(this);
                        if ((this.Entity.Leg_item != value.Entity)) {
                            this.Entity.Leg_item = value.Entity;
                            value.Entity.Islands.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Leg_item");
                }
            }
        }
        
        /// <summary>
        /// The getter never returns null, so EmitDefaultValue never suppresses this member; reading
        /// it during serialization also triggers the lazy load.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<IslandConnection> IslandConnection1s {
            get {
                if ((this._IslandConnection1s == null)) {
                    this._IslandConnection1s = new HashSet<IslandConnection>();
                    this.LoadIslandConnection1s();
                }
                return this._IslandConnection1s;
            }
        }
        
        /// <summary>
        /// Wraps each entity connection not yet wrapped, sets its first island to this one and,
        /// when a leg and site are reachable, resolves its second island among every island of the
        /// site's legs. Without an entity, without connections, or without a site, nothing is
        /// resolved.
        /// </summary>
        private void LoadIslandConnection1s() {
            if ((this.Entity != null) && this.Entity.IslandConnection1s.Any()) {
                List<Island> parentCollection = null;
                Leg parent = this.Leg;
                if ((parent != null) && (parent.Site != null)) {
                    // Built once per load so each child's lookup scans one flat list of islands
                    // across all legs of the site.
                    parentCollection = parent.Site.Legs.SelectMany(l=>l.Islands).ToList();
                }
                List<AlroVex.SI.Entities.ProjectDB.IslandConnection> currentEntities = this._IslandConnection1s.Select(m=>m.Entity).ToList();
                // The filter list is materialized before the loop so wrapping children cannot
                // change the sequence being enumerated.
                foreach (AlroVex.SI.Entities.ProjectDB.IslandConnection child in this.Entity.IslandConnection1s.Where(e=>!(currentEntities.Contains(e))).ToList()) {
                    IslandConnection wrappedEntity = new IslandConnection(child);
                    wrappedEntity.Island1 = this;
                    if ((child.Island2 != null) && (parentCollection != null)) {
                        // When no island in the site wraps the child's second entity,
                        // FirstOrDefault yields null and the second island stays null.
                        wrappedEntity.Island2 = parentCollection.FirstOrDefault(o=>(o.Entity == child.Island2));
                    }
                }
            }
        }
        
        /// <summary>
        /// Linking is done entirely through the connection's Island1 setter; this method does
        /// nothing else.
        /// </summary>
        public void AddIslandConnection(IslandConnection obj) {
            obj.Island1 = this;
        }

        /// <summary>
        /// Both constructors and OnDeserializing route here, so this is the single place where a
        /// missing entity is replaced.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Island entity = null) {
            this.Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Island());
        }
 
        /// <summary>
        /// The data contract serializer does not run constructors, so this hook creates an entity
        /// before members are assigned; without it the scalar setters would dereference a null
        /// Entity.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializing(StreamingContext context) {
            this.Initialize();
        }

        /// <summary>
        /// Derived, not stored: null whenever the island has no leg item.
        /// </summary>
        public Leg Leg {
            get {
                return ((this.Leg_item != null) 
                            ? this.Leg_item.Leg
                            : null);
            }
        }

        /// <summary>
        /// Recomputed on each read: with no leg or site it returns a new empty list, otherwise a
        /// lazy query that scans every island of the site each time it is enumerated.
        /// </summary>
        public IEnumerable<IslandConnection> IslandConnection2s {
            get {
                var parent = this.Leg;
                bool noParent = (parent == null || parent.Site == null);
                if (noParent) {
                    return new List<IslandConnection>();
                }
                // Reading IslandConnection1s on each island inside the query triggers that
                // island's lazy load, and the match is by wrapper reference, not by entity.
                var parentCollection = parent.Site.Legs.SelectMany(l=>l.Islands).SelectMany(o=>o.IslandConnection1s).Where(c=>(c.Island2 == this));
                return parentCollection;
            }
        }
    }
}
