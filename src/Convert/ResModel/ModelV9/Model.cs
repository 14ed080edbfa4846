/*
 * Wraps a resources-database Model entity so that its values can be read and written through
 * change-notifying properties and serialized as a data contract. Each property getter reads
 * straight from Entity. Each setter writes through to Entity only when the value differs, firing
 * PropertyChanging first and PropertyChanged after. Both constructors clear the two date fields
 * and then hand the entity, or null, to Initialize. A group of On...Changed handlers cuts text
 * values down to the length limits held in the MAX_ constants.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9 {
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;


    [DataContract(IsReference = true)]
    public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged {
        /// <summary>
        /// One shared instance with an empty property name is used for every PropertyChanging
        /// event. This avoids an allocation per change, but it means listeners cannot tell from
        /// these args which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs =
            new PropertyChangingEventArgs(string.Empty);

        /// <summary>
        /// Hidden from debugger variable windows. Every public property below reads and writes
        /// through this object, so it must be non-null before any of them is touched, or a
        /// NullReferenceException follows.
        /// </summary>
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model _Entity;

        /// <summary>
        /// Backing delegate for the PropertyChanging event. It is updated only by the lock-free add
        /// and remove accessors below.
        /// </summary>
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _PropertyChanging;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _PropertyChanged;

        /// <summary>
        /// None of these set fields carry [DataMember], so DataContractSerializer does not write
        /// them through the fields themselves.
        /// </summary>
        private HashSet<Model_analysis> _Model_analyses;

        private HashSet<Model_lane_approach> _Model_lane_approaches;

        private HashSet<Model_lane_segment> _Model_lane_segments;

        private HashSet<Model_leg> _Model_legs;

        private HashSet<Model_leg_label> _Model_leg_labels;

        private HashSet<Model_leg_rou_hcm> _Model_leg_rou_hcms;

        private HashSet<Model_leg_roundabout> _Model_leg_roundabouts;

        private HashSet<Model_MC_accel_param> _Model_MC_accel_params;

        private HashSet<Model_MC_decel_param> _Model_MC_decel_params;

        private HashSet<Model_MC_fuel_emission> _Model_MC_fuel_emissions;

        private HashSet<Model_movement_class> _Model_movement_classes;

        private HashSet<Model_movement_class_sitecontroltype> _Model_movement_class_sitecontroltypes;

        private HashSet<Model_movement_ped> _Model_movement_peds;

        private HashSet<Model_movement_vehicle_od> _Model_movement_vehicle_ods;

        private HashSet<Model_movement_vehicle_od_awsc> _Model_movement_vehicle_od_awscs;

        private HashSet<Model_movement_vehicle_od_mc> _Model_movement_vehicle_od_mcs;

        private HashSet<Model_movement_vehicle_od_roundabout> _Model_movement_vehicle_od_roundabouts;

        private HashSet<Model_movement_vehicle_od_signalised> _Model_movement_vehicle_od_signaliseds;

        private HashSet<Model_movement_vehicle_od_signcontrolled> _Model_movement_vehicle_od_signcontrolleds;

        private HashSet<Model_Network> _Model_Networks;

        private HashSet<Model_NetworkCCG> _Model_NetworkCCGs;

        private HashSet<Model_NetworkResultTarget> _Model_NetworkResultTargets;

        private HashSet<Model_NetworkSite> _Model_NetworkSites;

        private HashSet<Model_phase> _Model_phases;

        private HashSet<Model_result_target> _Model_result_targets;

        private HashSet<Model_Route> _Model_Routes;

        private HashSet<Model_sensitivity_group> _Model_sensitivity_groups;

        private HashSet<Model_sequence> _Model_sequences;

        private HashSet<Model_site> _Model_sites;

        private HashSet<Model_site_bytype> _Model_site_bytypes;

        private HashSet<Model_site_modelsetting> _Model_site_modelsettings;

        private HashSet<Model_twoway_signcontrol_adj_geometry_control> _Model_twoway_signcontrol_adj_geometry_controls;

        private HashSet<Model_twoway_signcontrol_adj_major_num_lane> _Model_twoway_signcontrol_adj_major_num_lanes;

        private HashSet<Model_Network_mc> _Model_Network_mcs;

        private HashSet<Model_Route_mc> _Model_Route_mcs;

        private HashSet<Model_sitemodelparameter> _Model_sitemodelparameters;

        private HashSet<Model_sitemodelparameter_awsc> _Model_sitemodelparameter_awscs;

        private HashSet<Model_sitemodelparameter_roundabout> _Model_sitemodelparameter_roundabouts;

        private HashSet<Model_sitemodelparameter_signalised> _Model_sitemodelparameter_signaliseds;

        private HashSet<Model_sitemodelparameter_signcontrolled> _Model_sitemodelparameter_signcontrolleds;

        private HashSet<Model_phasemovement_vehicle> _Model_phasemovement_vehicles;

        private HashSet<Model_lane_exit> _Model_lane_exits;

        private HashSet<Model_lane_exit_merge_param> _Model_lane_exit_merge_params;

        private HashSet<Model_MC_merge_param_sitecontroltype> _Model_MC_merge_param_sitecontroltypes;

        /// <summary>
        /// Limits enforced by the truncation handlers below. The user-name limit is shared by
        /// Createdbyname and Lastmodifiedbyname, and the company limit by Createdbycompany and
        /// Lastmodifiedbycompany.
        /// </summary>
        public const int MAX_NAME_LENGTH = 50;
        public const int MAX_DESCRIPTION_LENGTH = 255;
        public const int MAX_USER_NAME_LENGTH = 100;
        public const int MAX_COMPANY_NAME_LENGTH = 100;

        /// <summary>
        /// Both constructors set this and _Lastmodifieddate to null before calling Initialize.
        /// </summary>
        private DateTime? _Createddate;

        private DateTime? _Lastmodifieddate;

        public Model() {
            _Createddate = null;
            _Lastmodifieddate = null;
            this.Initialize(null);
        }

        /// <summary>
        /// Takes the same path as the parameterless constructor, except that the given entity,
        /// rather than null, is passed to Initialize.
        /// </summary>
        public Model(AlroVex.SI.Entities.ResourcesDB.Model entity) {
            _Createddate = null;
            _Lastmodifieddate = null;
            this.Initialize(entity);
        }

        /// <summary>
        /// Swaps the wrapped object without raising PropertyChanging or PropertyChanged. Listeners
        /// are therefore not told when every property value changes at once because a new entity
        /// was assigned. The comparison is by reference, so assigning the same instance again does
        /// nothing.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model Entity {
            get {
                return _Entity;
            }
            set {
                var previousValue = _Entity;
                var newValue = value;
                if ((previousValue != newValue)) {
                    _Entity = newValue;
                }
            }
        }

        /// <summary>
        /// Keeps only the first MAX_NAME_LENGTH characters. For example, a 60-character name
        /// becomes its first 50 characters, while a name of exactly 50 is left alone because the
        /// test is strictly greater than. The shortened value is written back through the Name
        /// property.
        /// </summary>
        private void OnNameChanged() {
            if ((this.Name.Length > MAX_NAME_LENGTH)) {
                this.Name = this.Name.Substring(0, MAX_NAME_LENGTH);
            }
        }

        /// <summary>
        /// Same truncation rule as OnNameChanged, with a limit of 255 characters.
        /// </summary>
        private void OnDescriptionChanged() {
            if ((this.Description.Length > MAX_DESCRIPTION_LENGTH)) {
                this.Description = this.Description.Substring(0, MAX_DESCRIPTION_LENGTH);
            }
        }

        /// <summary>
        /// Cuts the creator's name to 100 characters. For example, a 120-character value keeps
        /// characters 0 to 99.
        /// </summary>
        private void OnCreatedbynameChanged() {
            if ((this.Createdbyname.Length > MAX_USER_NAME_LENGTH)) {
                this.Createdbyname = this.Createdbyname.Substring(0, MAX_USER_NAME_LENGTH);
            }
        }

        private void OnCreatedbycompanyChanged() {
            if ((this.Createdbycompany.Length > MAX_COMPANY_NAME_LENGTH)) {
                this.Createdbycompany = this.Createdbycompany.Substring(0, MAX_COMPANY_NAME_LENGTH);
            }
        }

        /// <summary>
        /// Applies the same 100-character limit to the last modifier's name.
        /// </summary>
        private void OnLastmodifiedbynameChanged() {
            if ((this.Lastmodifiedbyname.Length > MAX_USER_NAME_LENGTH)) {
                this.Lastmodifiedbyname = this.Lastmodifiedbyname.Substring(0, MAX_USER_NAME_LENGTH);
            }
        }

        /// <summary>
        /// Applies the same 100-character company limit as OnCreatedbycompanyChanged, here to the
        /// last modifier's company.
        /// </summary>
        private void OnLastmodifiedbycompanyChanged() {
            if ((this.Lastmodifiedbycompany.Length > MAX_COMPANY_NAME_LENGTH)) {
                this.Lastmodifiedbycompany = this.Lastmodifiedbycompany.Substring(0, MAX_COMPANY_NAME_LENGTH);
            }
        }

        /// <summary>
        /// Lock-free subscription. The accessor builds a combined delegate from the handler it last
        /// read, then publishes it only if the field still holds that handler. If another thread
        /// changed the field in between, CompareExchange returns the newer handler and the loop
        /// retries with it, so no concurrent subscription is lost.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler previousHandler;
                PropertyChangingEventHandler handler;
                handler = this._PropertyChanging;
                do {
                    previousHandler = handler;
                    PropertyChangingEventHandler newHandler = ((PropertyChangingEventHandler)(System.Delegate.Combine(previousHandler, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, newHandler, previousHandler);
                }
                while ((object.ReferenceEquals(handler, previousHandler) == false));
            }
            // Mirrors add. Delegate.Remove yields null once the last handler is gone, which is
            // what the null checks in SendPropertyChanging rely on.
            remove {
                PropertyChangingEventHandler previousHandler;
                PropertyChangingEventHandler handler;
                handler = this._PropertyChanging;
                do {
                    previousHandler = handler;
                    PropertyChangingEventHandler newHandler = ((PropertyChangingEventHandler)(System.Delegate.Remove(previousHandler, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, newHandler, previousHandler);
                }
                while ((object.ReferenceEquals(handler, previousHandler) == false));
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap retry loop as PropertyChanging, here for the post-change
        /// event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler previousHandler;
                PropertyChangedEventHandler handler;
                handler = this._PropertyChanged;
                do {
                    previousHandler = handler;
                    PropertyChangedEventHandler newHandler = ((PropertyChangedEventHandler)(System.Delegate.Combine(previousHandler, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, newHandler, previousHandler);
                }
                while ((object.ReferenceEquals(handler, previousHandler) == false));
            }
            remove {
                PropertyChangedEventHandler previousHandler;
                PropertyChangedEventHandler handler;
                handler = this._PropertyChanged;
                do {
                    previousHandler = handler;
                    PropertyChangedEventHandler newHandler = ((PropertyChangedEventHandler)(System.Delegate.Remove(previousHandler, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, newHandler, previousHandler);
                }
                while ((object.ReferenceEquals(handler, previousHandler) == false));
            }
        }

        /// <summary>
        /// Fires before the entity is written, always with the shared empty-name args.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((this._PropertyChanging != null)) {
                this._PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike the changing event, a new args object carrying the property name is allocated for
        /// each notification.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName) {
            if ((this._PropertyChanged != null)) {
                this._PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Marked as the key. With IsReference on the contract, the serializer also preserves
        /// object identity, so a Model reached twice in a graph is written once and referenced
        /// afterwards.
        /// </summary>
        [DataMember]
        [Key]
        public int Model_id {
            get {
                return this.Entity.Model_id;
            }
            set {
                // The equality guard means assigning the current value raises no events and leaves
                // the entity untouched.
                if ((this.Entity.Model_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }

        [DataMember]
        public string Signature {
            get {
                return this.Entity.Signature;
            }
            set {
                // For strings, != compares contents, not references, so an equal string from
                // elsewhere triggers no notification.
                if ((this.Entity.Signature != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Signature = value;
                    this.SendPropertyChanged("Signature");
                }
            }
        }

        [DataMember]
        public int Base_model_id {
            get {
                return this.Entity.Base_model_id;
            }
            set {
                // Follows the same order as every setter here: notify changing, write to Entity,
                // then notify changed with the property name.
                if ((this.Entity.Base_model_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Base_model_id = value;
                    this.SendPropertyChanged("Base_model_id");
                }
            }
        }

        [DataMember]
        public int Position {
            get {
                return this.Entity.Position;
            }
            set {
                // Position follows the same guarded write-through pattern, raising events only on
                // an actual change.
                if ((this.Entity.Position != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Position = value;
                    this.SendPropertyChanged("Position");
                }
            }
        }
    }
}
