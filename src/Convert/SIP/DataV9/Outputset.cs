/*
 * Wraps an entity object from the ProjectDB entities namespace and exposes its scalar values as
 * properties that raise change notifications. No scalar value is stored on the wrapper itself:
 * every getter reads from the wrapped entity and every setter writes back to it. Each setter
 * compares the incoming value with the entity's current one. Only when they differ does it raise
 * PropertyChanging, write through to the entity, and then raise PropertyChanged with the
 * property's name. The property accessors dereference the entity directly, so one must be set
 * before any property is read or written.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// There are no comments for Outputset in the schema.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Outputset : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// One shared instance with an empty property name is reused for every changing
        /// notification. Listeners therefore cannot tell from PropertyChanging which property is
        /// about to change; only PropertyChanged carries the name.
        /// </summary>
        private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(string.Empty);
        
        /// <summary>
        /// Hides the raw entity from debugger variable windows, so its values are inspected through
        /// the wrapper's properties instead.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Outputset _entity;
        
        /// <summary>
        /// Holds the single related network object, alongside the single related site in _DBSite.
        /// The collection fields below hold the many related output rows of each kind.
        /// </summary>
        private Network _DBNetwork;
        
        /// <summary>
        /// HashSet ignores an element that is already present according to its Equals and
        /// GetHashCode, so adding the same row twice leaves one copy.
        /// </summary>
        private global::System.Collections.Generic.HashSet<Output_site_meteredroundabout> _Output_site_meteredroundabouts;
        
        private global::System.Collections.Generic.HashSet<Output_site_pedestrian> _Output_site_pedestrians;
        
        private global::System.Collections.Generic.HashSet<Output_site_pedestrian_annual> _Output_site_pedestrian_annuals;
        
        private global::System.Collections.Generic.HashSet<Output_site_person> _Output_site_persons;
        
        private global::System.Collections.Generic.HashSet<Output_site_person_annual> _Output_site_person_annuals;
        
        private global::System.Collections.Generic.HashSet<Output_site_route> _Output_site_routes;
        
        private global::System.Collections.Generic.HashSet<Output_site_vehicle> _Output_site_vehicles;
        
        private global::System.Collections.Generic.HashSet<Output_site_vehicle_annual> _Output_site_vehicle_annuals;
        
        private Site _DBSite;
        
        private global::System.Collections.Generic.HashSet<Output_analysis_design_life> _Output_analysis_design_lifes;
        
        private global::System.Collections.Generic.HashSet<Output_analysis_flow_scale> _Output_analysis_flow_scales;
        
        private global::System.Collections.Generic.HashSet<Output_analysis_sensitivity> _Output_analysis_sensitivities;
        
        private global::System.Collections.Generic.HashSet<Output_graph_tuple> _Output_graph_tuples;
        
        private global::System.Collections.Generic.HashSet<Output_sequence> _Output_sequences;
        
        private global::System.Collections.Generic.HashSet<Output_phase_mov_timing_path> _Output_phase_mov_timing_paths;
        
        private global::System.Collections.Generic.HashSet<Output_leg> _Output_legs;
        
        private global::System.Collections.Generic.HashSet<Output_leg_person> _Output_leg_persons;
        
        private global::System.Collections.Generic.HashSet<Output_movement_ped> _Output_movement_peds;
        
        private global::System.Collections.Generic.HashSet<Output_movement_person_od> _Output_movement_person_ods;
        
        private global::System.Collections.Generic.HashSet<Output_movement_vehicle_od> _Output_movement_vehicle_ods;
        
        private global::System.Collections.Generic.HashSet<Output_multisequence_analysis> _Output_multisequence_analyses;
        
        private global::System.Collections.Generic.HashSet<Output_detailedtable> _Output_detailedtables;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Outputset()
        {
            // Both constructors go through Initialize; this one passes null, while the property
            // accessors dereference Entity directly, so it must be non-null before any property is
            // touched.
            this.Initialize(null);
        }
        
        public Outputset(AlroVex.SI.Entities.ProjectDB.Outputset entity)
        {
            this.Initialize(entity);
        }
        
        /// <summary>
        /// Replacing the entity raises no notifications, even though every property value seen
        /// through the wrapper changes at once.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Outputset Entity
        {
            get
            {
                return this._entity;
            }
            set
            {
                this._entity = value;
            }
        }
        
        /// <summary>
        /// Event that is raised before a property is changed.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Event that is raised after a property has changed.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Called by Propertes prior to sending a notification.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // Raising is skipped when nobody has subscribed, so a wrapper with no listeners pays
            // only for the comparison and the entity write.
            if ((this.PropertyChanging != null))
            {
                // Passes the shared empty-name arguments rather than allocating a new object per
                // call.
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Called by Properties after a property has been changed to sent a notification.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // Unlike the changing event, a new arguments object is built per call so that it
                // can carry the specific property name.
                this.PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Scalar Property
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.DataAnnotations.Key()]
        public int Outputset_id
        {
            get
            {
                return this.Entity.Outputset_id;
            }
            set
            {
                // Setting an equal value raises nothing: if Outputset_id is already 5, assigning 5
                // leaves both events silent. This property also carries the Key attribute, which
                // marks it as the identity member for data annotation consumers.
                if ((this.Entity.Outputset_id != value))
                {
                    // The changing event fires before the write, so its handlers can still read
                    // the old value through the getter. The changed event fires after the write,
                    // so its handlers see the new one.
                    this.SendPropertyChanging();
                    this.Entity.Outputset_id = value;
                    this.SendPropertyChanged("Outputset_id");
                }
            }
        }
        
        /// <summary>
        /// Scalar Property
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Site_id
        {
            get
            {
                return this.Entity.Site_id;
            }
            set
            {
                if ((this.Entity.Site_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Site_id = value;
                    this.SendPropertyChanged("Site_id");
                }
            }
        }
        
        /// <summary>
        /// Scalar Property
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<int> Network_id
        {
            get
            {
                return this.Entity.Network_id;
            }
            set
            {
                // The nullable comparison is lifted: null against 3 counts as different and raises
                // both events, while null against null counts as equal and raises nothing.
                if ((this.Entity.Network_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Network_id = value;
                    this.SendPropertyChanged("Network_id");
                }
            }
        }
        
        /// <summary>
        /// Scalar Property
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GeneratedTime_string
        {
            get
            {
                return this.Entity.GeneratedTime_string;
            }
            set
            {
                // String inequality here compares contents, so assigning a different string
                // instance with the same text raises nothing. Changing between null and an empty
                // string does count as a change.
                if ((this.Entity.GeneratedTime_string != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.GeneratedTime_string = value;
                    this.SendPropertyChanged("GeneratedTime_string");
                }
            }
        }
        
        /// <summary>
        /// Scalar Property
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GeneratedByVersion
        {
            get
            {
                return this.Entity.GeneratedByVersion;
            }
            set
            {
                if ((this.Entity.GeneratedByVersion != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.GeneratedByVersion = value;
                    this.SendPropertyChanged("GeneratedByVersion");
                }
            }
        }
        
        /// <summary>
        /// Scalar Property
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Analysis_method_flag
        {
            get
            {
                return this.Entity.Analysis_method_flag;
            }
            set
            {
                // Any int is accepted and written through; no range or allowed set of flag values
                // is enforced at this layer.
                if ((this.Entity.Analysis_method_flag != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Analysis_method_flag = value;
                    this.SendPropertyChanged("Analysis_method_flag");
                }
            }
        }
        
        /// <summary>
        /// Scalar Property
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Analysis_method
        {
            get
            {
                return this.Entity.Analysis_method;
            }
            set
            {
                // Same compare, notify, write and notify sequence as the other scalars; a repeated
                // assignment of the current method value produces no events.
                if ((this.Entity.Analysis_method != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Analysis_method = value;
                    this.SendPropertyChanged("Analysis_method");
                }
            }
        }
        
        /// <summary>
        /// Scalar Property
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int SIDRUNMessageType
        {
            get
            {
                return this.Entity.SIDRUNMessageType;
            }
            set
            {
                // The message type is stored as a plain int, so the wrapper neither validates nor
                // interprets it before passing it to the entity.
                if ((this.Entity.SIDRUNMessageType != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.SIDRUNMessageType = value;
                    this.SendPropertyChanged("SIDRUNMessageType");
                }
            }
        }
        
        /// <summary>
        /// Scalar Property
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int TWSC_calib_adjusted
        {
            // The getter reads straight from the entity with no caching, so a change made to the
            // entity directly is visible here but raises no event.
            get
            {
                return this.Entity.TWSC_calib_adjusted;
            }
            set
            {
                // The comparison guards the whole sequence, so a caller that sets all scalars from
                // a copy of the same row causes notifications only for the fields that really
                // differ.
                if ((this.Entity.TWSC_calib_adjusted != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.TWSC_calib_adjusted = value;
                    this.SendPropertyChanged("TWSC_calib_adjusted");
                }
            }
        }
    }
}
