using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// The model's single records (the defaults of each data item), its dates and the edit helpers
    /// of the model defaults dialog.
    /// </summary>
    public partial class Model
    {
        private DateTime? _Createddate;

        private DateTime? _Lastmodifieddate;

        private int _CurrentMCClass;

        #region Created and modified

        /// <summary>
        /// The creation time in UTC, stored as text in Createddate_string.
        /// </summary>
        public DateTime Createddate
        {
            get
            {
                if (!_Createddate.HasValue)
                    _Createddate = SIResourcesDB.ParseStringToUtcDateTime(Createddate_string);
                return _Createddate.Value;
            }
            set
            {
                DateTime utcValue = value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
                if (Createddate == utcValue)
                    return;
                SendPropertyChanging();
                _Createddate = utcValue;
                Createddate_string = SIResourcesDB.ConvertDateTimeToString(utcValue);
                SendPropertyChanged(nameof(Createddate));
            }
        }

        /// <summary>
        /// The time of the last change in UTC, stored as text in Lastmodifieddate_string.
        /// </summary>
        public DateTime Lastmodifieddate
        {
            get
            {
                if (!_Lastmodifieddate.HasValue)
                    _Lastmodifieddate = SIResourcesDB.ParseStringToUtcDateTime(Lastmodifieddate_string);
                return _Lastmodifieddate.Value;
            }
            set
            {
                DateTime utcValue = value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
                if (Lastmodifieddate == utcValue)
                    return;
                SendPropertyChanging();
                _Lastmodifieddate = utcValue;
                Lastmodifieddate_string = SIResourcesDB.ConvertDateTimeToString(utcValue);
                SendPropertyChanged(nameof(Lastmodifieddate));
            }
        }

        /// <summary>
        /// Marks the model as made now, by this user and company with this program version.
        /// </summary>
        public void InitialiseCreatedModifiedInfo()
        {
            Createddate = DateTime.UtcNow;
            Createdbyname = Environment.UserName;
            Createdbycompany = SIResourceManager.COMPANYNAME;
            Created_version = ProgramVersion;
            UpdateModifiedInfo();
        }

        /// <summary>
        /// Marks the model as changed now, by this user and company with this program version.
        /// </summary>
        public void UpdateModifiedInfo()
        {
            Lastmodifieddate = DateTime.UtcNow;
            Lastmodifiedbyname = Environment.UserName;
            Lastmodifiedbycompany = SIResourceManager.COMPANYNAME;
            Modified_version = ProgramVersion;
        }

        private static string ProgramVersion
        {
            get { return typeof(Model).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// Gives the model a new signature: an edited model is a new model for the sites made from
        /// it.
        /// </summary>
        public void RenewSignature()
        {
            Signature = Guid.NewGuid().ToString();
        }

        #endregion

        #region Display

        /// <summary>
        /// The name shown for the model: a user model's own name, a standard model's text from the
        /// string resources (its name when the resources hold none).
        /// </summary>
        public string DisplayName
        {
            get { return Usermodel ? Name : SIResourceManager.GetStringResource(Resource_name) ?? Name; }
        }

        public void NotifyDisplayNameChanged()
        {
            SendPropertyChanged(nameof(DisplayName));
        }

        /// <summary>
        /// The movement class the model defaults dialog shows.
        /// </summary>
        public int CurrentMCClass
        {
            get { return _CurrentMCClass; }
            set
            {
                if (_CurrentMCClass == value)
                    return;
                SendPropertyChanging();
                _CurrentMCClass = value;
                SendPropertyChanged(nameof(CurrentMCClass));
                SendPropertyChanged(nameof(ModelCurrentMC));
            }
        }

        /// <summary>
        /// The model movement class of CurrentMCClass, the one the model defaults dialog shows.
        /// </summary>
        public Model_movement_class ModelCurrentMC
        {
            get { return Model_movement_classes.FirstOrDefault(m => m.MC_class == CurrentMCClass); }
        }

        /// <summary>
        /// True for the US models (the HCM models), whose sites use US terms (a bypass for a slip
        /// lane).
        /// </summary>
        public bool Is_UM_US_Model
        {
            get { return ModelSite != null && ModelSite.Hcm; }
        }

        /// <summary>
        /// True when values of sites of this model may be given to sites of the other model: the
        /// two models come from a common model.
        /// </summary>
        public bool CanApplyAllTo(Model other)
        {
            return other != null && (other == this || SIResourceManager.HasCommonAncestorModel(Signature, other.Signature));
        }

        /// <summary>
        /// The default ID of the vehicle movement from the leg of the orientation with the local
        /// destination (an enumSILocalTurns value), as the model's labels of that leg give it; null
        /// when the model labels no such leg.
        /// </summary>
        public string GetVehicleODMovementID(enumSILegOrientations origin, enumSILocalTurns localDestination)
        {
            Model_leg_label label = Model_leg_labels.FirstOrDefault(l => l.Orientation == (int)origin);
            if (label == null)
                return null;
            switch (localDestination)
            {
                case enumSILocalTurns.U_Turn: return label.Movementid_vehicle_U;
                case enumSILocalTurns.L1: return label.Movementid_vehicle_L1;
                case enumSILocalTurns.L2: return label.Movementid_vehicle_L2;
                case enumSILocalTurns.L3: return label.Movementid_vehicle_L3;
                case enumSILocalTurns.T: return label.Movementid_vehicle_T1;
                case enumSILocalTurns.R1: return label.Movementid_vehicle_R1;
                case enumSILocalTurns.R2: return label.Movementid_vehicle_R2;
                case enumSILocalTurns.R3: return label.Movementid_vehicle_R3;
                default: return null;
            }
        }

        #endregion

        #region Single records

        public Model_site ModelSite
        {
            get { return Model_sites.FirstOrDefault(); }
        }

        public Model_site_bytype GetModelSiteByType(enumSIIntersectionTypes siteType)
        {
            return Model_site_bytypes.FirstOrDefault(m => m.Sitetype == siteType);
        }

        public Model_site_modelsetting ModelSiteModelSetting
        {
            get { return Model_site_modelsettings.FirstOrDefault(); }
        }

        public Model_sitemodelparameter ModelSiteParameter
        {
            get { return Model_sitemodelparameters.FirstOrDefault(); }
        }

        public Model_sitemodelparameter_awsc ModelSitemodelparameterAWSC
        {
            get { return Model_sitemodelparameter_awscs.FirstOrDefault(); }
        }

        public Model_sitemodelparameter_roundabout ModelSitemodelparameterRoundabout
        {
            get { return Model_sitemodelparameter_roundabouts.FirstOrDefault(); }
        }

        public Model_sitemodelparameter_signalised ModelSitemodelparameterSignalised
        {
            get { return Model_sitemodelparameter_signaliseds.FirstOrDefault(); }
        }

        public Model_sitemodelparameter_signcontrolled ModelSitemodelparameterSigncontrolled
        {
            get { return Model_sitemodelparameter_signcontrolleds.FirstOrDefault(); }
        }

        public Model_leg ModelLeg
        {
            get { return Model_legs.FirstOrDefault(); }
        }

        public Model_leg_roundabout ModelLegRoundabout_OneLane
        {
            get { return Model_leg_roundabouts.FirstOrDefault(m => m.Num_entry_lanes == 1); }
        }

        public Model_leg_roundabout ModelLegRoundabout_TwoLanes
        {
            get { return Model_leg_roundabouts.FirstOrDefault(m => m.Num_entry_lanes == 2); }
        }

        public Model_leg_rou_hcm ModelLegRouHCM2010
        {
            get { return Model_leg_rou_hcms.FirstOrDefault(m => m.Hcm_model == 1); }
        }

        public Model_leg_rou_hcm ModelLegRouHCM6
        {
            get { return Model_leg_rou_hcms.FirstOrDefault(m => m.Hcm_model == 2); }
        }

        public Model_leg_rou_hcm ModelLegRouHCM6Extended1
        {
            get { return Model_leg_rou_hcms.FirstOrDefault(m => m.Hcm_model == 3); }
        }

        public Model_leg_rou_hcm ModelLegRouHCM6Extended2
        {
            get { return Model_leg_rou_hcms.FirstOrDefault(m => m.Hcm_model == 4); }
        }

        public Model_island ModelIsland
        {
            get { return Model_islands.FirstOrDefault(m => !m.Is_rou_splitter); }
        }

        public Model_island ModelIslandRouSplitter
        {
            get { return Model_islands.FirstOrDefault(m => m.Is_rou_splitter); }
        }

        public Model_lane ModelLane
        {
            get { return Model_lanes.FirstOrDefault(); }
        }

        public Model_lane_approach ModelLaneApproach
        {
            get { return Model_lane_approaches.FirstOrDefault(); }
        }

        public Model_lane_exit ModelLaneExit
        {
            get { return Model_lane_exits.FirstOrDefault(); }
        }

        /// <summary>
        /// The merge parameters of the priority merge (merge type 1).
        /// </summary>
        public Model_lane_exit_merge_param ModelLaneExitMergeParamPriority
        {
            get { return Model_lane_exit_merge_params.FirstOrDefault(m => m.Merge_type == 1); }
        }

        /// <summary>
        /// The merge parameters of the zipper merge (merge type 2).
        /// </summary>
        public Model_lane_exit_merge_param ModelLaneExitMergeParamZipper
        {
            get { return Model_lane_exit_merge_params.FirstOrDefault(m => m.Merge_type == 2); }
        }

        public Model_movement_vehicle_od ModelMovementVehicleOD
        {
            get { return Model_movement_vehicle_ods.FirstOrDefault(); }
        }

        public Model_movement_ped ModelMovementPed
        {
            get { return Model_movement_peds.FirstOrDefault(); }
        }

        /// <summary>
        /// The sequence defaults of signalised sites (site type 0).
        /// </summary>
        public Model_sequence ModelSequence
        {
            get { return Model_sequences.FirstOrDefault(m => m.Sitetype == (int)enumSIIntersectionTypes.Signalised); }
        }

        /// <summary>
        /// The sequence defaults of metered roundabouts (site type 7).
        /// </summary>
        public Model_sequence ModelSequenceMeteredRoundabout
        {
            get { return Model_sequences.FirstOrDefault(m => m.Sitetype == (int)enumSIIntersectionTypes.MeteredRoundabout); }
        }

        public Model_phase ModelPhase
        {
            get { return Model_phases.FirstOrDefault(m => m.Sitetype == (int)enumSIIntersectionTypes.Signalised); }
        }

        public Model_phase ModelPhaseMeteredRoundabout
        {
            get { return Model_phases.FirstOrDefault(m => m.Sitetype == (int)enumSIIntersectionTypes.MeteredRoundabout); }
        }

        public Model_phasemovement_vehicle ModelPhaseMovementVehicle
        {
            get { return Model_phasemovement_vehicles.FirstOrDefault(); }
        }

        public Model_Network ModelNetwork
        {
            get { return Model_Networks.FirstOrDefault(); }
        }

        public Model_NetworkSite ModelNetworkSite
        {
            get { return Model_NetworkSites.FirstOrDefault(); }
        }

        public Model_Route ModelRoute
        {
            get { return Model_Routes.FirstOrDefault(); }
        }

        public IEnumerable<Model_movement_class> SortedModelMovementClasses
        {
            get { return Model_movement_classes.OrderBy(m => m.MC_class); }
        }

        public IEnumerable<Model_Network_mc> SortedModelNetworkMCs
        {
            get { return Model_Network_mcs.OrderBy(m => m.MC_class); }
        }

        /// <summary>
        /// True when the two-way sign control adjustments apply to every sign-controlled movement;
        /// setting it applies or lifts them for all.
        /// </summary>
        public bool Is_TWSC_Calibration_Applied
        {
            get { return Model_movement_vehicle_od_signcontrolleds.All(m => m.Is_TWSC_adj_applied); }
            set
            {
                foreach (Model_movement_vehicle_od_signcontrolled movement in Model_movement_vehicle_od_signcontrolleds)
                    movement.Is_TWSC_adj_applied = value;
                SendPropertyChanged(nameof(Is_TWSC_Calibration_Applied));
            }
        }

        #endregion
    }
}
