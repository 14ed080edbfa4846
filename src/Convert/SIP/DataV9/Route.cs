/*
 * Wraps a project-database route entity in an object that supports data binding and data-contract
 * serialization. Every scalar property reads and writes straight through to the wrapped entity,
 * and raises PropertyChanging then PropertyChanged only when the new value differs from the stored
 * one. The Network link is kept in step on both the wrapper side and the entity side, while the
 * RouteFolder link is synced on the entity side and in this wrapper's own field. The RouteNwSites
 * and Route_mcs sets are filled lazily on first read by wrapping child entities. The entity is the
 * only store for scalar state, so one must exist before any property is touched; the constructors
 * and the deserialization hook ensure that through Initialize.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// IsReference=true makes the serializer write this object once and refer back to it by id
    /// wherever else it appears. This lets the cyclic links between a route, its network and its
    /// child wrappers be serialized without endless recursion.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Route : INotifyPropertyChanging, INotifyPropertyChanged {
        #region Memebers
        
        /// <summary>
        /// One shared instance with an empty property name is reused for every changing
        /// notification, so no allocation happens per call. The cost is that PropertyChanging
        /// handlers cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] // ensures variable is not shown to codeuser in debugger
        private AlroVex.SI.Entities.ProjectDB.Route _entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] // ensures variable is not shown to codeuser in debugger
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] // ensures variable is not shown to codeuser in debugger
        private PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// Wrapper-side parent link; the matching entity-side link is Entity.Network, and the
        /// Network setter updates both together.
        /// </summary>
        private Network _Network;
        
        /// <summary>
        /// Stays null until RouteNwSites is first read; null therefore means "not loaded yet", not
        /// "no sites".
        /// </summary>
        private HashSet<RouteNwSite> _RouteNwSites;
        
        private HashSet<Route_mc> _Route_mcs;
        
        /// <summary>
        /// Wrapper-side folder link; its setter updates this field and the entity-side link, but no
        /// wrapper-level collection on the folder.
        /// </summary>
        private RouteFolder _RouteFolder;
        #endregion

        
        #region Constructors
        /// <summary>
        /// Starts with a fresh, empty entity so the property accessors have something to read and
        /// write.
        /// </summary>
        public Route() {
            Initialize();

        }

        /// <summary>
        /// Wraps the given entity without copying it, so later property writes change that entity.
        /// Passing null falls back to a fresh entity through Initialize.
        /// </summary>
        public Route(AlroVex.SI.Entities.ProjectDB.Route entity) {
            Initialize(entity);

        }
        #endregion

        
        #region Properties
        
        /// <summary>
        /// Swapping the entity raises no change events. It also leaves _Network, _RouteFolder and
        /// any already loaded child sets untouched, so those still refer to wrappers built around
        /// the previous entity.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Route Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                // Lock-free subscribe: the loop builds a combined list from a snapshot and
                // installs it only if the field still holds that snapshot. For example, if thread
                // A reads list L and thread B installs L+b first, A's exchange returns L+b instead
                // of L. A then retries from L+b and ends with L+b+a, so no subscription is lost.
                PropertyChangingEventHandler eventHandler =  this._propertyChanging;;
                PropertyChangingEventHandler prevHandler;
                do {
                    prevHandler = eventHandler;
                    PropertyChangingEventHandler nextHandler = (PropertyChangingEventHandler)Delegate.Combine(prevHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, nextHandler, prevHandler);
                } while (eventHandler != prevHandler);
            }
            // Same compare-and-swap retry as add. Delegate.Remove drops the last matching entry,
            // and removing a handler that was never added leaves the list unchanged.
            remove {
                PropertyChangingEventHandler eventHandler = this._propertyChanging;
                PropertyChangingEventHandler prevHandler;
                do {
                    prevHandler = eventHandler;
                    PropertyChangingEventHandler nextHandler = (PropertyChangingEventHandler)Delegate.Remove(prevHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, nextHandler, prevHandler);
                } while (eventHandler != prevHandler);
            }
        }

        /// <summary>
        /// PropertyChanged uses the same lock-free combine and remove scheme as PropertyChanging
        /// above.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler eventHandler = this._propertyChanged;
                PropertyChangedEventHandler prevHandler;
                do {
                    prevHandler = eventHandler;
                    PropertyChangedEventHandler nextHandler = (PropertyChangedEventHandler)Delegate.Combine(prevHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, nextHandler, prevHandler);
                } while (eventHandler != prevHandler);
            }
            remove {
                PropertyChangedEventHandler eventHandler = this._propertyChanged;
                PropertyChangedEventHandler prevHandler;
                do {
                    prevHandler = eventHandler;
                    PropertyChangedEventHandler nextHandler = (PropertyChangedEventHandler)Delegate.Remove(prevHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, nextHandler, prevHandler);
                } while (eventHandler != prevHandler);
            }
        }

        /// <summary>
        /// Called by every setter before the value is written, so handlers still see the old value
        /// on the entity.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((_propertyChanging != null)) {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// A new args object is built per call with the name the setter passes as a string literal.
        /// Renaming a property therefore needs the matching literal changed too, or bound listeners
        /// stop updating.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((_propertyChanged != null)) {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Marked as the key through DataAnnotations; the setter still lets it change like any
        /// other field and only raises the usual events.
        /// </summary>
        [DataMember]
        [Key()]
        public int Route_id {
            get {
                return Entity.Route_id;
            }
            set {
                // The pattern for every scalar setter is compare, then notify-before, write,
                // notify-after. Writing Route_id = 7 when the entity already holds 7 skips all
                // three steps, so no events fire.
                if ((Entity.Route_id != value)) {
                    SendPropertyChanging();
                    Entity.Route_id = value;
                    SendPropertyChanged("Route_id");
                }
            }
        }

        /// <summary>
        /// Writing this only changes the scalar on the entity. The Network wrapper, _Network and
        /// both Routes collections are left as they were.
        /// </summary>
        [DataMember]
        public int Network_id {
            get {
                return Entity.Network_id;
            }
            set {
                if ((Entity.Network_id != value)) {
                    SendPropertyChanging();
                    Entity.Network_id = value;
                    SendPropertyChanged("Network_id");
                }
            }
        }

        [DataMember]
        public int Position {
            get {
                return Entity.Position;
            }
            set {
                if ((Entity.Position != value)) {
                    SendPropertyChanging();
                    Entity.Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }

        [DataMember]
        public string Name {
            get {
                return Entity.Name;
            }
            set {
                // String != compares contents ordinally, so "A" to "A" fires nothing, while null
                // to "" counts as a change and fires both events.
                if ((Entity.Name != value)) {
                    SendPropertyChanging();
                    Entity.Name = value;
                    SendPropertyChanged("Name");
                }
            }
        }

        [DataMember]
        public string RouteID {
            get {
                return Entity.RouteID;
            }
            set {
                if ((Entity.RouteID != value)) {
                    SendPropertyChanging();
                    Entity.RouteID = value;
                    SendPropertyChanged("RouteID");
                }
            }
        }

        [DataMember]
        public string Title {
            get {
                return Entity.Title;
            }
            set {
                if ((Entity.Title != value)) {
                    SendPropertyChanging();
                    Entity.Title = value;
                    SendPropertyChanged("Title");
                }
            }
        }

        [DataMember]
        public string Category {
            get {
                return Entity.Category;
            }
            set {
                if ((Entity.Category != value)) {
                    SendPropertyChanging();
                    Entity.Category = value;
                    SendPropertyChanged("Category");
                }
            }
        }

        /// <summary>
        /// Any int is accepted; no range check is made here before the value is stored on the
        /// entity.
        /// </summary>
        [DataMember]
        public int LOSMethod {
            get {
                return Entity.LOSMethod;
            }
            set {
                if ((Entity.LOSMethod != value)) {
                    SendPropertyChanging();
                    Entity.LOSMethod = value;
                    SendPropertyChanged("LOSMethod");
                }
            }
        }

        [DataMember]
        public int LOSTarget {
            get {
                return Entity.LOSTarget;
            }
            set {
                if ((Entity.LOSTarget != value)) {
                    SendPropertyChanging();
                    Entity.LOSTarget = value;
                    SendPropertyChanged("LOSTarget");
                }
            }
        }

        [DataMember]
        public int RouteSummaryOption {
            get {
                return Entity.RouteSummaryOption;
            }
            set {
                if ((Entity.RouteSummaryOption != value)) {
                    SendPropertyChanging();
                    Entity.RouteSummaryOption = value;
                    SendPropertyChanged("RouteSummaryOption");
                }
            }
        }

        [DataMember]
        public int RouteSummaryMCClass {
            get {
                return Entity.RouteSummaryMCClass;
            }
            set {
                if ((Entity.RouteSummaryMCClass != value)) {
                    SendPropertyChanging();
                    Entity.RouteSummaryMCClass = value;
                    SendPropertyChanged("RouteSummaryMCClass");
                }
            }
        }

        [DataMember]
        public int RouteDisplayOption {
            get {
                return Entity.RouteDisplayOption;
            }
            set {
                if ((Entity.RouteDisplayOption != value)) {
                    SendPropertyChanging();
                    Entity.RouteDisplayOption = value;
                    SendPropertyChanged("RouteDisplayOption");
                }
            }
        }

        [DataMember]
        public int RouteDisplayMCClass {
            get {
                return Entity.RouteDisplayMCClass;
            }
            set {
                if ((Entity.RouteDisplayMCClass != value)) {
                    SendPropertyChanging();
                    Entity.RouteDisplayMCClass = value;
                    SendPropertyChanged("RouteDisplayMCClass");
                }
            }
        }

        [DataMember]
        public int SignalOffsetMethod {
            get {
                return Entity.SignalOffsetMethod;
            }
            set {
                if ((Entity.SignalOffsetMethod != value)) {
                    SendPropertyChanging();
                    Entity.SignalOffsetMethod = value;
                    SendPropertyChanged("SignalOffsetMethod");
                }
            }
        }

        [DataMember]
        public int SignalOffsetCalMCClass {
            get {
                return Entity.SignalOffsetCalMCClass;
            }
            set {
                if ((Entity.SignalOffsetCalMCClass != value)) {
                    SendPropertyChanging();
                    Entity.SignalOffsetCalMCClass = value;
                    SendPropertyChanged("SignalOffsetCalMCClass");
                }
            }
        }

        [DataMember]
        public bool IsIncludedInMultiRoutesSummary {
            get {
                return Entity.IsIncludedInMultiRoutesSummary;
            }
            set {
                if ((Entity.IsIncludedInMultiRoutesSummary != value)) {
                    SendPropertyChanging();
                    Entity.IsIncludedInMultiRoutesSummary = value;
                    SendPropertyChanged("IsIncludedInMultiRoutesSummary");
                }
            }
        }

        [DataMember]
        public bool IsIncludedInSignalOffsetCal {
            get {
                return Entity.IsIncludedInSignalOffsetCal;
            }
            set {
                if ((Entity.IsIncludedInSignalOffsetCal != value)) {
                    SendPropertyChanging();
                    Entity.IsIncludedInSignalOffsetCal = value;
                    SendPropertyChanged("IsIncludedInSignalOffsetCal");
                }
            }
        }

        [DataMember]
        public int SignalOffsetPriority {
            get {
                return Entity.SignalOffsetPriority;
            }
            set {
                if ((Entity.SignalOffsetPriority != value)) {
                    SendPropertyChanging();
                    Entity.SignalOffsetPriority = value;
                    SendPropertyChanged("SignalOffsetPriority");
                }
            }
        }

        /// <summary>
        /// This option and Percentile_travel_time below are stored independently; neither setter
        /// reads or adjusts the other.
        /// </summary>
        [DataMember]
        public int Percentile_travel_time_option {
            get {
                return Entity.Percentile_travel_time_option;
            }
            set {
                if ((Entity.Percentile_travel_time_option != value)) {
                    SendPropertyChanging();
                    Entity.Percentile_travel_time_option = value;
                    SendPropertyChanged("Percentile_travel_time_option");
                }
            }
        }

        [DataMember]
        public int Percentile_travel_time {
            get {
                return Entity.Percentile_travel_time;
            }
            set {
                if ((Entity.Percentile_travel_time != value)) {
                    SendPropertyChanging();
                    Entity.Percentile_travel_time = value;
                    SendPropertyChanged("Percentile_travel_time");
                }
            }
        }

        [DataMember]
        public bool IsIncludedInProjectSummary {
            get {
                return Entity.IsIncludedInProjectSummary;
            }
            set {
                if ((Entity.IsIncludedInProjectSummary != value)) {
                    SendPropertyChanging();
                    Entity.IsIncludedInProjectSummary = value;
                    SendPropertyChanged("IsIncludedInProjectSummary");
                }
            }
        }

        /// <summary>
        /// The created-by metadata from here on is stored verbatim as strings and ints; nothing
        /// here parses the date string or checks it against the other fields.
        /// </summary>
        [DataMember]
        public string Created_date_string {
            get {
                return Entity.Created_date_string;
            }
            set {
                if ((Entity.Created_date_string != value)) {
                    SendPropertyChanging();
                    Entity.Created_date_string = value;
                    SendPropertyChanged("Created_date_string");
                }
            }
        }

        [DataMember]
        public string Created_by {
            get {
                return Entity.Created_by;
            }
            set {
                if ((Entity.Created_by != value)) {
                    SendPropertyChanging();
                    Entity.Created_by = value;
                    SendPropertyChanged("Created_by");
                }
            }
        }

        [DataMember]
        public string Created_by_company {
            get {
                return Entity.Created_by_company;
            }
            set {
                if ((Entity.Created_by_company != value)) {
                    SendPropertyChanging();
                    Entity.Created_by_company = value;
                    SendPropertyChanged("Created_by_company");
                }
            }
        }

        [DataMember]
        public string Created_version {
            get {
                return Entity.Created_version;
            }
            set {
                if ((Entity.Created_version != value)) {
                    SendPropertyChanging();
                    Entity.Created_version = value;
                    SendPropertyChanged("Created_version");
                }
            }
        }

        [DataMember]
        public int Created_by_license_ID {
            get {
                return Entity.Created_by_license_ID;
            }
            set {
                if ((Entity.Created_by_license_ID != value)) {
                    SendPropertyChanging();
                    Entity.Created_by_license_ID = value;
                    SendPropertyChanged("Created_by_license_ID");
                }
            }
        }

        [DataMember]
        public int Created_by_license_category {
            get {
                return Entity.Created_by_license_category;
            }
            set {
                if ((Entity.Created_by_license_category != value)) {
                    SendPropertyChanging();
                    Entity.Created_by_license_category = value;
                    SendPropertyChanged("Created_by_license_category");
                }
            }
        }

        [DataMember]
        public int Created_by_license_type {
            get {
                return Entity.Created_by_license_type;
            }
            set {
                if ((Entity.Created_by_license_type != value)) {
                    SendPropertyChanging();
                    Entity.Created_by_license_type = value;
                    SendPropertyChanged("Created_by_license_type");
                }
            }
        }

        [DataMember]
        public int Created_by_license_expiry_type {
            get {
                return Entity.Created_by_license_expiry_type;
            }
            set {
                if ((Entity.Created_by_license_expiry_type != value)) {
                    SendPropertyChanging();
                    Entity.Created_by_license_expiry_type = value;
                    SendPropertyChanged("Created_by_license_expiry_type");
                }
            }
        }

        [DataMember]
        public int Created_by_license_level {
            get {
                return Entity.Created_by_license_level;
            }
            set {
                if ((Entity.Created_by_license_level != value)) {
                    SendPropertyChanging();
                    Entity.Created_by_license_level = value;
                    SendPropertyChanged("Created_by_license_level");
                }
            }
        }

        [DataMember]
        public int Created_by_source_app_type {
            get {
                return Entity.Created_by_source_app_type;
            }
            set {
                if ((Entity.Created_by_source_app_type != value)) {
                    SendPropertyChanging();
                    Entity.Created_by_source_app_type = value;
                    SendPropertyChanged("Created_by_source_app_type");
                }
            }
        }

        /// <summary>
        /// None of the setters here update these modified-by fields, so they change only when a
        /// caller writes them.
        /// </summary>
        [DataMember]
        public string Modified_date_string {
            get {
                return Entity.Modified_date_string;
            }
            set {
                if ((Entity.Modified_date_string != value)) {
                    SendPropertyChanging();
                    Entity.Modified_date_string = value;
                    SendPropertyChanged("Modified_date_string");
                }
            }
        }

        [DataMember]
        public string Modified_by {
            get {
                return Entity.Modified_by;
            }
            set {
                if ((Entity.Modified_by != value)) {
                    SendPropertyChanging();
                    Entity.Modified_by = value;
                    SendPropertyChanged("Modified_by");
                }
            }
        }

        [DataMember]
        public string Modified_by_company {
            get {
                return Entity.Modified_by_company;
            }
            set {
                if ((Entity.Modified_by_company != value)) {
                    SendPropertyChanging();
                    Entity.Modified_by_company = value;
                    SendPropertyChanged("Modified_by_company");
                }
            }
        }

        [DataMember]
        public string Modified_version {
            get {
                return Entity.Modified_version;
            }
            set {
                if ((Entity.Modified_version != value)) {
                    SendPropertyChanging();
                    Entity.Modified_version = value;
                    SendPropertyChanged("Modified_version");
                }
            }
        }

        [DataMember]
        public int Modified_by_license_ID {
            get {
                return Entity.Modified_by_license_ID;
            }
            set {
                if ((Entity.Modified_by_license_ID != value)) {
                    SendPropertyChanging();
                    Entity.Modified_by_license_ID = value;
                    SendPropertyChanged("Modified_by_license_ID");
                }
            }
        }

        [DataMember]
        public int Modified_by_license_category {
            get {
                return Entity.Modified_by_license_category;
            }
            set {
                if ((Entity.Modified_by_license_category != value)) {
                    SendPropertyChanging();
                    Entity.Modified_by_license_category = value;
                    SendPropertyChanged("Modified_by_license_category");
                }
            }
        }

        [DataMember]
        public int Modified_by_license_type {
            get {
                return Entity.Modified_by_license_type;
            }
            set {
                if ((Entity.Modified_by_license_type != value)) {
                    SendPropertyChanging();
                    Entity.Modified_by_license_type = value;
                    SendPropertyChanged("Modified_by_license_type");
                }
            }
        }

        [DataMember]
        public int Modified_by_license_expiry_type {
            get {
                return Entity.Modified_by_license_expiry_type;
            }
            set {
                if ((Entity.Modified_by_license_expiry_type != value)) {
                    SendPropertyChanging();
                    Entity.Modified_by_license_expiry_type = value;
                    SendPropertyChanged("Modified_by_license_expiry_type");
                }
            }
        }

        [DataMember]
        public int Modified_by_license_level {
            get {
                return Entity.Modified_by_license_level;
            }
            set {
                if ((Entity.Modified_by_license_level != value)) {
                    SendPropertyChanging();
                    Entity.Modified_by_license_level = value;
                    SendPropertyChanged("Modified_by_license_level");
                }
            }
        }

        [DataMember]
        public int Modified_by_source_app_type {
            get {
                return Entity.Modified_by_source_app_type;
            }
            set {
                if ((Entity.Modified_by_source_app_type != value)) {
                    SendPropertyChanging();
                    Entity.Modified_by_source_app_type = value;
                    SendPropertyChanged("Modified_by_source_app_type");
                }
            }
        }

        /// <summary>
        /// The spare int and float slots follow the same write-through pattern and carry no logic
        /// of their own here.
        /// </summary>
        [DataMember]
        public int Spare_int_1 {
            get {
                return Entity.Spare_int_1;
            }
            set {
                if ((Entity.Spare_int_1 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_int_1 = value;
                    SendPropertyChanged("Spare_int_1");
                }
            }
        }

        [DataMember]
        public int Spare_int_2 {
            get {
                return Entity.Spare_int_2;
            }
            set {
                if ((Entity.Spare_int_2 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_int_2 = value;
                    SendPropertyChanged("Spare_int_2");
                }
            }
        }

        [DataMember]
        public int Spare_int_3 {
            get {
                return Entity.Spare_int_3;
            }
            set {
                if ((Entity.Spare_int_3 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_int_3 = value;
                    SendPropertyChanged("Spare_int_3");
                }
            }
        }

        [DataMember]
        public int Spare_int_4 {
            get {
                return Entity.Spare_int_4;
            }
            set {
                if ((Entity.Spare_int_4 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_int_4 = value;
                    SendPropertyChanged("Spare_int_4");
                }
            }
        }

        [DataMember]
        public int Spare_int_5 {
            get {
                return Entity.Spare_int_5;
            }
            set {
                if ((Entity.Spare_int_5 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_int_5 = value;
                    SendPropertyChanged("Spare_int_5");
                }
            }
        }

        [DataMember]
        public float Spare_real_1 {
            get {
                return Entity.Spare_real_1;
            }
            set {
                // For floats, != is true when both sides are NaN, so writing NaN over a stored NaN
                // raises both events again every time.
                if ((Entity.Spare_real_1 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_real_1 = value;
                    SendPropertyChanged("Spare_real_1");
                }
            }
        }

        [DataMember]
        public float Spare_real_2 {
            get {
                return Entity.Spare_real_2;
            }
            set {
                if ((Entity.Spare_real_2 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_real_2 = value;
                    SendPropertyChanged("Spare_real_2");
                }
            }
        }

        [DataMember]
        public float Spare_real_3 {
            get {
                return Entity.Spare_real_3;
            }
            set {
                if ((Entity.Spare_real_3 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_real_3 = value;
                    SendPropertyChanged("Spare_real_3");
                }
            }
        }

        [DataMember]
        public float Spare_real_4 {
            get {
                return Entity.Spare_real_4;
            }
            set {
                if ((Entity.Spare_real_4 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_real_4 = value;
                    SendPropertyChanged("Spare_real_4");
                }
            }
        }

        [DataMember]
        public float Spare_real_5 {
            get {
                return Entity.Spare_real_5;
            }
            set {
                if ((Entity.Spare_real_5 != value)) {
                    SendPropertyChanging();
                    Entity.Spare_real_5 = value;
                    SendPropertyChanged("Spare_real_5");
                }
            }
        }

        /// <summary>
        /// Nullable comparison is lifted: null to 5 or 5 to null counts as a change, while null to
        /// null fires nothing. Writing this does not touch the RouteFolder wrapper or _RouteFolder.
        /// </summary>
        [DataMember]
        public System.Nullable<int> RouteFolder_id {
            get {
                return Entity.RouteFolder_id;
            }
            set {
                if ((Entity.RouteFolder_id != value)) {
                    SendPropertyChanging();
                    Entity.RouteFolder_id = value;
                    SendPropertyChanged("RouteFolder_id");
                }
            }
        }

        [DataMember]
        public bool Is_time_distance_reverse_included {
            get {
                return Entity.Is_time_distance_reverse_included;
            }
            set {
                if ((Entity.Is_time_distance_reverse_included != value)) {
                    SendPropertyChanging();
                    Entity.Is_time_distance_reverse_included = value;
                    SendPropertyChanged("Is_time_distance_reverse_included");
                }
            }
        }

        /// <summary>
        /// Stored independently of Is_time_distance_reverse_included; neither setter consults the
        /// other.
        /// </summary>
        [DataMember]
        public int Time_distance_direction {
            get {
                return Entity.Time_distance_direction;
            }
            set {
                if ((Entity.Time_distance_direction != value)) {
                    SendPropertyChanging();
                    Entity.Time_distance_direction = value;
                    SendPropertyChanged("Time_distance_direction");
                }
            }
        }
        
        /// <summary>
        /// Moves the route between networks while keeping four links consistent: _Network,
        /// Entity.Network, and the Routes collections on both the wrapper and the entity of each
        /// network. Assigning the current network again is a no-op with no events.
        /// </summary>
        public Network Network {
            get {
                return this._Network;
            }
            set {
                if ((this._Network != value)) {
                    this.SendPropertyChanging();
                    Network oldValue = this._Network;
                    // The old network is detached on both levels first, so the route is never
                    // listed under two networks at once.
                    if ((oldValue != null)) {
                        this.Entity.Network = null;
                        oldValue.Entity.Routes.Remove(this.Entity);
                        // _Network is cleared before removal from the old wrapper collection, so
                        // during that removal the route no longer reports the old network as its
                        // parent.
                        this._Network = null;
                        oldValue.Routes.Remove(this);
                    }
                    this._Network = value;
                    if ((value != null)) {
                        // Drops any other wrapper around this same entity from the new network's
                        // set before adding this one. For example, if the network already held
                        // wrapper W around entity E and a second wrapper for E is assigned, W is
                        // removed first, so E ends up listed once.
                        value.Routes.RemoveWhere(o => o.Entity == Entity);
                        value.Routes.Add(this);
                        // The entity link is only written when it differs, so an entity that
                        // already points at this network is not added to its Routes collection a
                        // second time.
                        if ((this.Entity.Network != value.Entity)) {
                            this.Entity.Network = value.Entity;
                            value.Entity.Routes.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Network");
                }
            }
        }
        
        /// <summary>
        /// EmitDefaultValue=false only skips a null set, and this getter never returns null.
        /// Serializing therefore always emits the set and also triggers the lazy load.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<RouteNwSite> RouteNwSites {
            get {
                if ((this._RouteNwSites == null)) {
                    // The field is assigned before loading, so any reentrant read of RouteNwSites
                    // during the load gets this same set instead of starting a second load.
                    this._RouteNwSites = new HashSet<RouteNwSite>();
                    this.LoadRouteNwSites();
                }
                return this._RouteNwSites;
            }
        }
        
        /// <summary>
        /// Wraps each child site entity not yet wrapped and attaches it through the wrapper's Route
        /// setter. The method never adds to _RouteNwSites itself, so the set only fills to the
        /// extent that setter registers the wrapper here.
        /// </summary>
        private void LoadRouteNwSites() {
            if ((this.Entity == null)) {
                return;
            }
            // With no child entities there is nothing to wrap, so the network sites are not even
            // read.
            if (this.Entity.RouteNwSites.Any()) {
                // Snapshot of the network's site wrappers, taken once and reused for every child.
                // It stays null when the route has no network, which later skips the site lookup.
                List<NetworkSite> networkSites = (this.Network != null) ? this.Network.NetworkSites.ToList() : null;
                // Entities that already have a wrapper in the set are excluded below, so calling
                // this again does not create duplicate wrappers.
                var currentEntities = _RouteNwSites.Select(o => o.Entity).ToList();
                foreach (AlroVex.SI.Entities.ProjectDB.RouteNwSite childEntity in this.Entity.RouteNwSites.Where(e => !currentEntities.Contains(e)).ToList()) {
                    RouteNwSite newWrapper = new RouteNwSite(childEntity);
                    newWrapper.Route = this;
                    // Reuses the network's existing wrapper for the child's site rather than
                    // creating one. If no wrapper matches, FirstOrDefault yields null and the
                    // child's NetworkSite is set to null.
                    if ((childEntity.NetworkSite != null) && (networkSites != null)) {
                        newWrapper.NetworkSite = networkSites.FirstOrDefault(s => s.Entity == childEntity.NetworkSite);
                    }
                }
            }
        }

        /// <summary>
        /// Attaching is done entirely through the child's Route setter; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public void AddRouteNwSite(RouteNwSite obj) {
            obj.Route = this;
        }
        
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Route_mc> Route_mcs {
            get {
                if ((this._Route_mcs == null)) {
                    this._Route_mcs = new HashSet<Route_mc>();
                    this.LoadRoute_mcs();
                }
                return this._Route_mcs;
            }
        }
        
        /// <summary>
        /// Same lazy wrapping as LoadRouteNwSites, but with no site lookup and no Any()
        /// short-circuit.
        /// </summary>
        private void LoadRoute_mcs() {
            if ((this.Entity == null)) {
                return;
            }
            var currentEntities = _Route_mcs.Select(o => o.Entity).ToList();
            // The filtered query is turned into a list first, so the loop works on a fixed
            // snapshot even if attaching a wrapper changes the entity's collection.
            foreach (AlroVex.SI.Entities.ProjectDB.Route_mc currentEntity in this.Entity.Route_mcs.Where(e => !currentEntities.Contains(e)).ToList()) {
                Route_mc newWrapper = new Route_mc(currentEntity);
                newWrapper.Route = this;
            }
        }

        /// <summary>
        /// Like AddRouteNwSite, this relies only on the child's Route setter; a null argument
        /// throws NullReferenceException.
        /// </summary>
        public void AddRoute_mc(Route_mc obj) {
            obj.Route = this;
        }
        
        /// <summary>
        /// Re-parents the route to another folder on the entity level and in _RouteFolder.
        /// Assigning the current folder again is a no-op with no events.
        /// </summary>
        public RouteFolder RouteFolder {
            get {
                return this._RouteFolder;
            }
            set {
                if ((this._RouteFolder != value)) {
                    this.SendPropertyChanging();
                    RouteFolder oldValue = this._RouteFolder;
                    // The old folder's entity collection loses this route before the new link is
                    // made, so the entity is not listed under both folders.
                    if ((oldValue != null)) {
                        this.Entity.RouteFolder = null;
                        oldValue.Entity.Routes.Remove(this.Entity);
                    }
                    this._RouteFolder = value;
                    if ((value != null)) {
                        // The guard keeps the entity from being added twice to a folder it already
                        // points at.
                        if ((this.Entity.RouteFolder != value.Entity)) {
                            this.Entity.RouteFolder = value.Entity;
                            value.Entity.Routes.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("RouteFolder");
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The data-contract serializer creates the object without running any constructor, so
        /// _entity would be null. This hook supplies a fresh entity before the data-member setters
        /// write into it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        /// <summary>
        /// The single place that sets the entity for all creation paths. A null argument, the
        /// default, yields a fresh entity, so Entity is never null after construction or
        /// deserialization starts.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Route entity = null) {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Route();
        }
        #endregion
    }
}
