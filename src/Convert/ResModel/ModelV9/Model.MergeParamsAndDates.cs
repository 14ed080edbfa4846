/*
 * Wraps a resources-database Model entity held in Entity, exposing lazily loaded child wrapper
 * sets and UTC date properties backed by strings. Each set's getter creates an empty set on first
 * access and then loads wrappers for related entities that no wrapper yet holds. A wrapper is
 * attached only by setting its Model to this instance. The date properties parse their string
 * field once into a cached value, and the setters keep the cache and the string in step while
 * raising change notifications.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9 {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using AlroVex.SI.Resources;

    public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged {

        #region Model_lane_exit
        /// <summary>
        /// Deserialization method, that runs before the object is deserialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context) {
            // Initialize with no argument gives Entity a fresh empty entity before members are
            // filled in, since data-contract deserialization does not run constructors.
            Initialize();
        }

        /// <summary>
        /// Wraps each related entity of Entity.Model_lane_exits that no wrapper in
        /// _Model_lane_exits already holds, so a repeated call adds no duplicates; nothing happens
        /// when Entity is null.
        /// </summary>
        private void LoadModel_lane_exits() {
            if ((this.Entity != null)) {
                // The list of already wrapped entities is taken once, before any new wrapper is
                // attached.
                var currentEntities = this._Model_lane_exits
                    .Select(o => o.Entity)
                    .ToList();

                // ToList fixes the sequence before the loop, so attaching wrappers inside the loop
                // cannot change what is being iterated.
                var ListOfRelatedEntity = this.Entity.Model_lane_exits
                    .Where(o => !currentEntities.Contains(o))
                    .ToList();

                foreach (var relatedEntity in ListOfRelatedEntity) {
                    var I = new Model_lane_exit(relatedEntity);
                    // Setting Model is the only attaching step here; the new wrapper is not stored
                    // anywhere else by this method.
                    I.Model = this;
                }
            }
        }

        /// <summary>
        /// Works like the loader: assigning Model is the only action taken, and the object is not
        /// added to any set here.
        /// </summary>
        public void AddModel_lane_exit(Model_lane_exit obj) {
            obj.Model = this;
        }
        #endregion


        #region Model_lane_exit_merge_param
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_lane_exit_merge_param> Model_lane_exit_merge_params {
            get {
                // The empty set is assigned before loading, so the loader reads an empty set, not
                // null. Example: if Entity holds three merge params, the first read wraps all
                // three, and later reads return the same set without loading again.
                if (_Model_lane_exit_merge_params == null) {
                    _Model_lane_exit_merge_params = new HashSet<Model_lane_exit_merge_param>();
                    LoadModel_lane_exit_merge_params();
                }
                return this._Model_lane_exit_merge_params;
            }
        }

        /// <summary>
        /// Follows the same skip-already-wrapped rule as the lane exit loader, comparing against
        /// _Model_lane_exit_merge_params.
        /// </summary>
        private void LoadModel_lane_exit_merge_params() {
            if ((this.Entity != null)) {
                var currentEntities = this._Model_lane_exit_merge_params
                    .Select(o => o.Entity)
                    .ToList();

                var ListOfRelatedEntity = this.Entity.Model_lane_exit_merge_params
                    .Where(o => !currentEntities.Contains(o))
                    .ToList();

                foreach (var relatedEntity in ListOfRelatedEntity) {
                    var I = new Model_lane_exit_merge_param(relatedEntity);
                    I.Model = this;
                }
            }
        }

        public void AddModel_lane_exit_merge_param(Model_lane_exit_merge_param obj) {
            obj.Model = this;
        }
        #endregion


        #region Model_MC_merge_param_sitecontroltype
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_MC_merge_param_sitecontroltype> Model_MC_merge_param_sitecontroltypes {
            get {
                // Same order as above: create the empty set first, then fill it from Entity once.
                if (_Model_MC_merge_param_sitecontroltypes == null) {
                    _Model_MC_merge_param_sitecontroltypes = new HashSet<Model_MC_merge_param_sitecontroltype>();
                    LoadModel_MC_merge_param_sitecontroltypes();
                }
                return this._Model_MC_merge_param_sitecontroltypes;
            }
        }

        private void LoadModel_MC_merge_param_sitecontroltypes() {
            if ((this.Entity != null)) {
                var currentEntities = this._Model_MC_merge_param_sitecontroltypes
                    .Select(o => o.Entity)
                    .ToList();

                var ListOfRelatedEntity = this.Entity.Model_MC_merge_param_sitecontroltypes
                    .Where(o => !currentEntities.Contains(o))
                    .ToList();

                foreach (var relatedEntity in ListOfRelatedEntity) {
                    var I = new Model_MC_merge_param_sitecontroltype(relatedEntity);
                    I.Model = this;
                }
            }
        }

        public void AddModel_MC_merge_param_sitecontroltype(Model_MC_merge_param_sitecontroltype obj) {
            obj.Model = this;
        }
        #endregion


        #region Extensibility Method Definitions
        /// <summary>
        /// Method is called during object initialization, can contain additional initialization instructions.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model entity = null) {
            // A null argument yields a new empty entity; a given entity is wrapped as it is.
            this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model();
        }
        #endregion

        /// <summary>
        /// Createddate_string is the stored form; _Createddate caches its parsed UTC value after
        /// the first read or write.
        /// </summary>
        public DateTime Createddate {
            get {
                if ((!this._Createddate.HasValue)) {
                    this._Createddate = SIResourcesDB.ParseStringToUtcDateTime(Createddate_string);
                }
                return this._Createddate.Value;
            }
            set {
                // The cache is filled before the comparison so that _Createddate.Value can be read
                // below.
                if ((!this._Createddate.HasValue)) {
                    this._Createddate = SIResourcesDB.ParseStringToUtcDateTime(Createddate_string);
                }
                DateTime utcValue;
                // Utc values are kept as they are; Local and Unspecified values go through
                // ToUniversalTime, which treats Unspecified as local. Example: 10:00 local at
                // UTC+2 is stored as 08:00 UTC.
                if ((value.Kind == DateTimeKind.Utc)) {
                    utcValue = value;
                } else {
                    utcValue = value.ToUniversalTime();
                }
                // Values are compared as UTC instants, so setting the same instant again raises no
                // events and leaves the string unchanged.
                var isChanged = (this._Createddate.Value != utcValue);
                if (isChanged) {
                    // Changing is raised first, then the cache and string are updated together,
                    // then Changed is raised for Createddate and, through OnCreateddateChanged,
                    // for Createddate_localtime.
                    this.SendPropertyChanging();
                    this._Createddate = utcValue;
                    Createddate_string = SIResourcesDB.ConvertDateTimeToString(utcValue);
                    SendPropertyChanged("Createddate");
                    OnCreateddateChanged();
                }
            }
        }

        private void OnCreateddateChanged() {
            SendPropertyChanged("Createddate_localtime");
        }

        /// <summary>
        /// Uses the same lazy parse, UTC conversion and notification order as Createddate, with
        /// Lastmodifieddate_string and _Lastmodifieddate.
        /// </summary>
        public DateTime Lastmodifieddate {
            get {
                if ((!this._Lastmodifieddate.HasValue)) {
                    this._Lastmodifieddate = SIResourcesDB.ParseStringToUtcDateTime(Lastmodifieddate_string);
                }
                return this._Lastmodifieddate.Value;
            }
            set {
                if ((!this._Lastmodifieddate.HasValue)) {
                    this._Lastmodifieddate = SIResourcesDB.ParseStringToUtcDateTime(Lastmodifieddate_string);
                }
                DateTime utcValue;
                if ((value.Kind == DateTimeKind.Utc)) {
                    utcValue = value;
                } else {
                    utcValue = value.ToUniversalTime();
                }
                var isChanged = (this._Lastmodifieddate.Value != utcValue);
                if (isChanged) {
                    this.SendPropertyChanging();
                    this._Lastmodifieddate = utcValue;
                    Lastmodifieddate_string = SIResourcesDB.ConvertDateTimeToString(utcValue);
                    SendPropertyChanged("Lastmodifieddate");
                    OnLastmodifieddateChanged();
                }
            }
        }

        private void OnLastmodifieddateChanged() {
            // The local-time companion is announced only after the UTC value and its string have
            // both been updated.
            SendPropertyChanged("Lastmodifieddate_localtime");
        }
    }
}
