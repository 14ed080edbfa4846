using System.Collections.Generic;
using System.Linq;
using R = AlroVex.SI.Entities.ResourcesDB;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// The standard models the program ships: written into a new resource database. Each holds
    /// the records the data items take their defaults from; a value the model does not set keeps
    /// its type's default.
    /// </summary>
    public static partial class SIResourceManager
    {
        /// <summary>
        /// Model id, resource name, name, drive on the left, units (1: US customary), HCM model,
        /// New Zealand rule. Models 1-3 drive on the left, 5 and 6 are the US HCM models.
        /// </summary>
        private static readonly (int Id, string ResourceName, string Name, bool DriveOnLeft, int Units, bool Hcm, bool NzRule)[] StandardModelData =
        {
            (1, nameof(StandardLeftModel), "Standard Left", true, 0, false, false),
            (2, nameof(NewSouthWalesModel), "New South Wales", true, 0, false, false),
            (3, nameof(NewZealandModel), "New Zealand", true, 0, false, true),
            (4, nameof(StandardRightModel), "Standard Right", false, 0, false, false),
            (5, nameof(USHCMMetricModel), "US HCM (Metric)", false, 0, true, false),
            (6, nameof(USHCMUSUnitsModel), "US HCM (US Units)", false, 1, true, false),
        };

        /// <summary>
        /// Movement classes in MC_class order: 1 light vehicles, 2 heavy vehicles, 3-6 the other base
        /// classes (4 the bicycles), 7-12 the user classes 1-6 (0 stands for all classes together).
        /// </summary>
        private static readonly string[] MovementClassNames =
        {
            "Light Vehicles", "Heavy Vehicles", "Buses", "Bicycles", "Large Trucks", "Trams",
            "User Class 1", "User Class 2", "User Class 3", "User Class 4", "User Class 5", "User Class 6"
        };

        private static readonly string[] MovementClassIds = { "LV", "HV", "B", "C", "T", "TR", "U1", "U2", "U3", "U4", "U5", "U6" };

        private const int FirstUserClass = 7;

        /// <summary>
        /// Volumes are counted per hour, the peak flow period is a quarter hour (as the site volume
        /// store's defaults), and a year has 8760 hours.
        /// </summary>
        private const int UnitTimeForVolumes = 60;

        private const int PeakFlowPeriod = 15;

        private const int HoursPerYear = 8760;

        /// <summary>
        /// The downstream short lane model's minimum downstream distance and full lane utilisation
        /// distance by units: in metres, and in feet for US customary units. The advanced model
        /// settings take a full lane utilisation distance above the minimum only.
        /// </summary>
        private static readonly float[] DownstreamMinDistance = { 60f, 200f };

        private static readonly float[] DownstreamFullUtilDistance = { 300f, 1000f };

        /// <summary>
        /// The output properties each movement display shows, by display: the vehicle movements'
        /// figure (read off the class and movement outputs, on the approach displays the leg's),
        /// the pedestrian movements' figure (none where the display shows no pedestrians or their
        /// outputs have no such figure) and the colour code of the arrows and lanes ("NoColorCode"
        /// uncoloured; "XColorCode" goes with the line thickness "XLineThickness"). The displays
        /// not listed show no output figure.
        /// </summary>
        private static readonly (enumSIResourcesMovementDisplays Display, string Vehicle, string Ped, string Colour)[] MovementDisplayProperties =
        {
            (enumSIResourcesMovementDisplays.ControlDelay, "Delay_control_average", "Delay_control_average", "DelayControlAverageColorCode"),
            (enumSIResourcesMovementDisplays.DelayGeom, "Delay_geometric", null, "DelayControlAverageColorCode"),
            (enumSIResourcesMovementDisplays.LevelOfService, "LOS", "LOS", "LOSColorCode"),
            (enumSIResourcesMovementDisplays.DegreeOfSaturation, "Deg_satn", null, "DegSatnColorCode"),
            (enumSIResourcesMovementDisplays.PracSpareCap, "Practical_spare_capacity", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.Capacity, "Capacity_mov", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.Queue, "Queue_maxback_mean", "Queue_maxback_mean", "NoColorCode"),
            (enumSIResourcesMovementDisplays.QueueDistance, "Queue_dist_maxback_mean", "Queue_dist_maxback_mean", "NoColorCode"),
            (enumSIResourcesMovementDisplays.QueueStorageRatio, "Queue_storage_ratio_avg", null, "QueueStorageratioMaxbackAvgColorCode"),
            (enumSIResourcesMovementDisplays.ProportionQueued, "Proportion_queued", "Proportion_queued", "ProportionQueuedColorCode"),
            (enumSIResourcesMovementDisplays.StopRate, "Stop_rate", "Stop_rate", "StopRateColorCode"),
            (enumSIResourcesMovementDisplays.TotalStops, "Stops_total", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.TravelSpeed, "Travel_speed", "Travel_speed", "TravelSpeedColorCode"),
            (enumSIResourcesMovementDisplays.RunningSpeed, "Running_speed", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.CruiseSpeed, "Cruise_speed", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.TravelTime, "Travel_time_total", "Travel_time_total", "NoColorCode"),
            (enumSIResourcesMovementDisplays.OperatingCost, "Operating_cost_total", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.FuelConsumption, "Fuel_consumption_total", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.CarbonDioxide, "Carbon_dioxide_total", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.CarbonMonoxide, "Carbon_monoxide_total", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.Hydrocarbons, "Hydrocarbons_total", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.NitrogenOxides, "Nox_total", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.DelayStopTotal, "Delay_stopline_average", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.QueuePercentile, "Queue_maxback_percentile", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.QueueDistancePercentile, "Queue_dist_maxback_percentile", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.QueueStorageRatioPercentile, "Queue_storage_ratio_percentile", null, "QueueStorageratioMaxbackPercentileColorCode"),
            (enumSIResourcesMovementDisplays.LaneBlockage, "Prob_blockage", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.LaneBlockageCapacityReduction, "Capacity_adj", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.mMovementDisplayFlow29_Approaches_ApproachResults_CapacityConstrained, "Net_inflow", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.mMovementDisplayFlow31_LaneChanges_CapacityConstrained, "Lane_change", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.SignalCoordination, "Signal_coordination", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.mMovementDisplayFlow33_ApproachFlows_MovementResults_CapacityConstrained, "Approach_lane_flows", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.mMovementDisplayFlow34_ApproachFlows_LaneResults_CapacityConstrained, "Network_flows", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.SpeedEfficiency, "SpeedEfficiency", null, "TravelSpeedColorCode"),
            (enumSIResourcesMovementDisplays.TravelDistAver, "Travel_distance_average", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.TravelDistTotal, "Travel_distance_total", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.TravelTimeAver, "Travel_time_average", null, "NoColorCode"),
            (enumSIResourcesMovementDisplays.ExitCruiseSpeed, "Exit_cruise_speed", null, "NoColorCode"),
        };

        private static readonly enumSISiteControlTypes[] ModelControlTypes =
        {
            enumSISiteControlTypes.Signalised, enumSISiteControlTypes.Roundabout, enumSISiteControlTypes.SignControlled, enumSISiteControlTypes.AWSC
        };

        private static readonly enumSILocalTurns[] ModelLocalTurns =
        {
            enumSILocalTurns.L3, enumSILocalTurns.L2, enumSILocalTurns.L1, enumSILocalTurns.Through,
            enumSILocalTurns.R1, enumSILocalTurns.R2, enumSILocalTurns.R3, enumSILocalTurns.U_Turn
        };

        /// <summary>
        /// The system templates: the template project file shipped in the resource database folder,
        /// its site (a sign-controlled site of the first standard model) and its network of that site.
        /// </summary>
        private const string TemplateFileName = "Templates.sip";

        private const string TemplateSiteName = "Two-Way Stop";

        private const string TemplateNetworkName = "Two-Way Stop Network";

        /// <summary>
        /// Writes into a resource database that holds no model the standard models, a user model
        /// made from each (the models the Manage tab's model commands work on) and the system
        /// templates; and a movement display for each display the program knows that the database
        /// does not hold yet, with the output properties it shows.
        /// </summary>
        internal static void AddStandardModels(SIResourcesDB db)
        {
            if (!db.Models.Any())
            {
                foreach (var data in StandardModelData)
                {
                    db.AddModel(new Model(StandardModel(data)));
                    R.Model userModel = StandardModel(data);
                    userModel.Model_id = userModel.Position = data.Id + StandardModelData.Length;
                    userModel.Signature = "SI-USER-MODEL-" + data.Id;
                    userModel.Name = "User " + data.Name;
                    userModel.Usermodel = true;
                    db.AddModel(new Model(userModel));
                }
                string signature = db.Models.First().Signature;
                db.Add(new R.Repository_site { Name = TemplateSiteName, Title = TemplateSiteName, Type = (int)enumSITemplateTypes.SITE_BLANK, Model_signature = signature, File_path = TemplateFileName });
                var network = new R.Repository_network { Name = TemplateNetworkName, Title = TemplateNetworkName, ModelSignature = signature, File_path = TemplateFileName };
                network.Repository_network_networkgroups.Add(new R.Repository_network_networkgroup { Networkgroup_id = (int)enumSINetworkTemplateGroups.MimeviaMainNetworksTemplates });
                network.Repository_network_networkgroups.Add(new R.Repository_network_networkgroup { Networkgroup_id = (int)enumSINetworkTemplateGroups.All_Templates });
                db.Add(network);
            }
            var displays = db.Set<R.Res_movementdisplay>();
            var stored = displays.Local.ToDictionary(d => d.Movementdisplay_id);
            foreach (enumSIResourcesMovementDisplays display in System.Enum.GetValues(typeof(enumSIResourcesMovementDisplays)).Cast<enumSIResourcesMovementDisplays>().Distinct())
            {
                if (!stored.ContainsKey((int)display))
                {
                    string name = display.ToString();
                    displays.Add(stored[(int)display] = new R.Res_movementdisplay { Movementdisplay_id = (int)display, Lanedisplay_id = (int)display, Name = name, Resource_name = "movementdisplay_" + name.ToLowerInvariant() });
                }
            }
            // A database written before the displays had their properties gets them too.
            foreach (var names in MovementDisplayProperties.Where(p => stored[(int)p.Display].Property_arrowtext_vehicle == null))
            {
                R.Res_movementdisplay record = stored[(int)names.Display];
                record.Property_arrowtext_vehicle = names.Vehicle;
                record.Property_arrowtext_ped = names.Ped;
                record.Property_arrowcolor_vehicle = names.Colour;
            }
            db.SaveChanges();
        }

        private static R.Model StandardModel((int Id, string ResourceName, string Name, bool DriveOnLeft, int Units, bool Hcm, bool NzRule) data)
        {
            string costUnit = "$";
            var model = new R.Model
            {
                Model_id = data.Id,
                Base_model_id = data.Id,
                Position = data.Id,
                Signature = "SI-STANDARD-MODEL-" + data.Id,
                Name = data.Name,
                Resource_name = data.ResourceName,
                Usermodel = false,
            };

            model.Model_sites.Add(new R.Model_site { Driveonleft = data.DriveOnLeft, Units = data.Units, Hcm = data.Hcm, Nzrule = data.NzRule, Costunit = costUnit, Unittimeforvolumes = UnitTimeForVolumes, Peakflowperiod = PeakFlowPeriod });
            for (int siteType = (int)enumSIIntersectionTypes.Signalised; siteType <= (int)enumSIIntersectionTypes.FreewayLaneAdd; siteType++)
                model.Model_site_bytypes.Add(new R.Model_site_bytype { Sitetype = siteType, Sitecontroltype = (int)SiteControlType((enumSIIntersectionTypes)siteType) });
            model.Model_site_modelsettings.Add(new R.Model_site_modelsetting { Hours_per_year = HoursPerYear });
            model.Model_sitemodelparameters.Add(new R.Model_sitemodelparameter { Down_SL_Min_Len = DownstreamMinDistance[data.Units], Down_SL_Full_Util = DownstreamFullUtilDistance[data.Units] });
            model.Model_sitemodelparameter_awscs.Add(new R.Model_sitemodelparameter_awsc());
            model.Model_sitemodelparameter_roundabouts.Add(new R.Model_sitemodelparameter_roundabout());
            model.Model_sitemodelparameter_signaliseds.Add(new R.Model_sitemodelparameter_signalised());
            model.Model_sitemodelparameter_signcontrolleds.Add(new R.Model_sitemodelparameter_signcontrolled());

            model.Model_legs.Add(new R.Model_leg());
            float environmentFactor = data.Hcm ? 1.2f : 1f;
            for (int lanes = 1; lanes <= 2; lanes++)
                model.Model_leg_roundabouts.Add(new R.Model_leg_roundabout { Num_entry_lanes = lanes, Num_circulating_lanes = lanes, Environment_factor = environmentFactor });
            for (int hcmModel = 1; hcmModel <= 4; hcmModel++)
                model.Model_leg_rou_hcms.Add(new R.Model_leg_rou_hcm { Hcm_model = hcmModel });
            model.Model_islands.Add(new R.Model_island { Is_rou_splitter = false });
            model.Model_islands.Add(new R.Model_island { Is_rou_splitter = true });
            model.Model_lanes.Add(new R.Model_lane());
            model.Model_lane_approaches.Add(new R.Model_lane_approach());
            model.Model_lane_exits.Add(new R.Model_lane_exit());
            model.Model_lane_segments.Add(new R.Model_lane_segment());
            for (int mergeType = 1; mergeType <= 2; mergeType++)
                model.Model_lane_exit_merge_params.Add(new R.Model_lane_exit_merge_param { Merge_type = mergeType });

            model.Model_movement_vehicle_ods.Add(new R.Model_movement_vehicle_od());
            model.Model_movement_peds.Add(new R.Model_movement_ped());
            foreach (enumSILocalTurns turn in ModelLocalTurns)
            {
                model.Model_movement_vehicle_od_awscs.Add(new R.Model_movement_vehicle_od_awsc { Local_dest = (int)turn });
                foreach (enumSIModelMovVehODMovTypes movType in new[] { enumSIModelMovVehODMovTypes.Primary, enumSIModelMovVehODMovTypes.Secondary })
                {
                    model.Model_movement_vehicle_od_roundabouts.Add(new R.Model_movement_vehicle_od_roundabout { Mov_type = (int)movType, Local_dest = (int)turn });
                    model.Model_movement_vehicle_od_signaliseds.Add(new R.Model_movement_vehicle_od_signalised { Mov_type = (int)movType, Local_dest = (int)turn });
                    model.Model_movement_vehicle_od_signcontrolleds.Add(new R.Model_movement_vehicle_od_signcontrolled { Mov_type = (int)movType, Local_dest = (int)turn });
                }
            }

            for (int mc = 1; mc <= MovementClassNames.Length; mc++)
            {
                bool userClass = mc >= FirstUserClass;
                model.Model_movement_classes.Add(new R.Model_movement_class
                {
                    MC_class = mc,
                    Base_class = userClass ? 1 : mc,
                    Is_userclass = userClass,
                    Name = MovementClassNames[mc - 1],
                    Name_resourcekey = "mc_name_" + mc,
                    Display_id = MovementClassIds[mc - 1],
                    Display_id_resourcekey = "mc_shortname_" + mc,
                    Is_included = mc <= 2,
                    Is_included_editable = mc != 1,
                    Pc_equivalent = mc == 1 ? 1f : 0f,
                    Is_fuel_consumption_included = true,
                    Is_emissions_included = true,
                    Position_in_separate_volumesummary = mc,
                    Position_in_total_volumesummary = mc,
                });
                foreach (enumSISiteControlTypes controlType in ModelControlTypes)
                {
                    model.Model_movement_class_sitecontroltypes.Add(new R.Model_movement_class_sitecontroltype { MC_class = mc, Sitecontroltype = (int)controlType });
                    for (int mergeType = 1; mergeType <= 2; mergeType++)
                        model.Model_MC_merge_param_sitecontroltypes.Add(new R.Model_MC_merge_param_sitecontroltype { MC_class = mc, Sitecontroltype = (int)controlType, Merge_type = mergeType });
                }
                foreach (enumSILocalTurns turn in ModelLocalTurns)
                    model.Model_movement_vehicle_od_mcs.Add(new R.Model_movement_vehicle_od_mc { MC_class = mc, Local_dest = (int)turn });
                // The fuel consumption and emission rates of the class (1 fuel, 2 CO, 3 HC, 4 NOx).
                for (int emissionClass = 1; emissionClass <= 4; emissionClass++)
                    model.Model_MC_fuel_emissions.Add(new R.Model_MC_fuel_emission { MC_class = mc, Emission_class = emissionClass });
                model.Model_Network_mcs.Add(new R.Model_Network_mc { MC_class = mc });
                model.Model_Route_mcs.Add(new R.Model_Route_mc { MC_class = mc });
            }

            foreach (int siteType in new[] { (int)enumSIIntersectionTypes.Signalised, (int)enumSIIntersectionTypes.MeteredRoundabout })
            {
                model.Model_sequences.Add(new R.Model_sequence { Sitetype = siteType });
                model.Model_phases.Add(new R.Model_phase { Sitetype = siteType });
            }
            model.Model_phasemovement_vehicles.Add(new R.Model_phasemovement_vehicle());

            model.Model_Networks.Add(new R.Model_Network { DriveOnLeft = data.DriveOnLeft, Units = data.Units, CostUnit = costUnit, Peakflowperiod = PeakFlowPeriod, HoursPerYear = HoursPerYear });
            model.Model_NetworkCCGs.Add(new R.Model_NetworkCCG());
            model.Model_NetworkSites.Add(new R.Model_NetworkSite());
            model.Model_Routes.Add(new R.Model_Route { RouteSummaryOption = 1 });
            model.Model_analyses.Add(new R.Model_analysis());
            model.Model_designlifes.Add(new R.Model_designlife());
            model.Model_flowscales.Add(new R.Model_flowscale());
            model.Model_sensitivity_groups.Add(new R.Model_sensitivity_group());
            model.Model_gapacceptance_specific_apps.Add(new R.Model_gapacceptance_specific_app { Type = 1 });
            return model;
        }

        /// <summary>
        /// The control type of a site type: signals, roundabout, all-way stop or sign control.
        /// </summary>
        private static enumSISiteControlTypes SiteControlType(enumSIIntersectionTypes siteType)
        {
            switch (siteType)
            {
                case enumSIIntersectionTypes.Signalised:
                case enumSIIntersectionTypes.SinglePointInterchange:
                case enumSIIntersectionTypes.PedestrianCrossingSignalised:
                    return enumSISiteControlTypes.Signalised;
                case enumSIIntersectionTypes.Roundabout:
                case enumSIIntersectionTypes.MeteredRoundabout:
                    return enumSISiteControlTypes.Roundabout;
                case enumSIIntersectionTypes.AllWayStop:
                    return enumSISiteControlTypes.AWSC;
                default:
                    return enumSISiteControlTypes.SignControlled;
            }
        }
    }
}
