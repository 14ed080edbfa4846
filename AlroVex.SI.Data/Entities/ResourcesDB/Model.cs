using System;
using System.Collections.Generic;

namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model.
    /// </summary>
    public partial class Model
    {
        public int Base_model_id { get; set; }
        public string Created_version { get; set; }
        public string Createdbycompany { get; set; }
        public string Createdbyname { get; set; }
        public string Createddate_string { get; set; }
        public string Description { get; set; }
        public string Lastmodifiedbycompany { get; set; }
        public string Lastmodifiedbyname { get; set; }
        public string Lastmodifieddate_string { get; set; }
        public int Model_id { get; set; }
        public string Modified_version { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public string Resource_description { get; set; }
        public string Resource_name { get; set; }
        public string Signature { get; set; }
        public bool Usermodel { get; set; }
        public ICollection<Model_MC_accel_param> Model_MC_accel_params { get; set; } = new HashSet<Model_MC_accel_param>();
        public ICollection<Model_MC_decel_param> Model_MC_decel_params { get; set; } = new HashSet<Model_MC_decel_param>();
        public ICollection<Model_MC_fuel_emission> Model_MC_fuel_emissions { get; set; } = new HashSet<Model_MC_fuel_emission>();
        public ICollection<Model_MC_merge_param_sitecontroltype> Model_MC_merge_param_sitecontroltypes { get; set; } = new HashSet<Model_MC_merge_param_sitecontroltype>();
        public ICollection<Model_NetworkCCG> Model_NetworkCCGs { get; set; } = new HashSet<Model_NetworkCCG>();
        public ICollection<Model_NetworkResultTarget> Model_NetworkResultTargets { get; set; } = new HashSet<Model_NetworkResultTarget>();
        public ICollection<Model_NetworkSite> Model_NetworkSites { get; set; } = new HashSet<Model_NetworkSite>();
        public ICollection<Model_Network_mc> Model_Network_mcs { get; set; } = new HashSet<Model_Network_mc>();
        public ICollection<Model_Network> Model_Networks { get; set; } = new HashSet<Model_Network>();
        public ICollection<Model_Route_mc> Model_Route_mcs { get; set; } = new HashSet<Model_Route_mc>();
        public ICollection<Model_Route> Model_Routes { get; set; } = new HashSet<Model_Route>();
        public ICollection<Model_analysis> Model_analyses { get; set; } = new HashSet<Model_analysis>();
        public ICollection<Model_designlife> Model_designlifes { get; set; } = new HashSet<Model_designlife>();
        public ICollection<Model_flowscale> Model_flowscales { get; set; } = new HashSet<Model_flowscale>();
        public ICollection<Model_gapacceptance_specific_app> Model_gapacceptance_specific_apps { get; set; } = new HashSet<Model_gapacceptance_specific_app>();
        public ICollection<Model_island> Model_islands { get; set; } = new HashSet<Model_island>();
        public ICollection<Model_lane_approach> Model_lane_approaches { get; set; } = new HashSet<Model_lane_approach>();
        public ICollection<Model_lane_exit_merge_param> Model_lane_exit_merge_params { get; set; } = new HashSet<Model_lane_exit_merge_param>();
        public ICollection<Model_lane_exit> Model_lane_exits { get; set; } = new HashSet<Model_lane_exit>();
        public ICollection<Model_lane_segment> Model_lane_segments { get; set; } = new HashSet<Model_lane_segment>();
        public ICollection<Model_lane> Model_lanes { get; set; } = new HashSet<Model_lane>();
        public ICollection<Model_leg_label> Model_leg_labels { get; set; } = new HashSet<Model_leg_label>();
        public ICollection<Model_leg_rou_hcm> Model_leg_rou_hcms { get; set; } = new HashSet<Model_leg_rou_hcm>();
        public ICollection<Model_leg_roundabout> Model_leg_roundabouts { get; set; } = new HashSet<Model_leg_roundabout>();
        public ICollection<Model_leg> Model_legs { get; set; } = new HashSet<Model_leg>();
        public ICollection<Model_movement_class_sitecontroltype> Model_movement_class_sitecontroltypes { get; set; } = new HashSet<Model_movement_class_sitecontroltype>();
        public ICollection<Model_movement_class> Model_movement_classes { get; set; } = new HashSet<Model_movement_class>();
        public ICollection<Model_movement_ped> Model_movement_peds { get; set; } = new HashSet<Model_movement_ped>();
        public ICollection<Model_movement_vehicle_od_awsc> Model_movement_vehicle_od_awscs { get; set; } = new HashSet<Model_movement_vehicle_od_awsc>();
        public ICollection<Model_movement_vehicle_od_mc> Model_movement_vehicle_od_mcs { get; set; } = new HashSet<Model_movement_vehicle_od_mc>();
        public ICollection<Model_movement_vehicle_od_roundabout> Model_movement_vehicle_od_roundabouts { get; set; } = new HashSet<Model_movement_vehicle_od_roundabout>();
        public ICollection<Model_movement_vehicle_od_signalised> Model_movement_vehicle_od_signaliseds { get; set; } = new HashSet<Model_movement_vehicle_od_signalised>();
        public ICollection<Model_movement_vehicle_od_signcontrolled> Model_movement_vehicle_od_signcontrolleds { get; set; } = new HashSet<Model_movement_vehicle_od_signcontrolled>();
        public ICollection<Model_movement_vehicle_od> Model_movement_vehicle_ods { get; set; } = new HashSet<Model_movement_vehicle_od>();
        public ICollection<Model_phasemovement_vehicle> Model_phasemovement_vehicles { get; set; } = new HashSet<Model_phasemovement_vehicle>();
        public ICollection<Model_phase> Model_phases { get; set; } = new HashSet<Model_phase>();
        public ICollection<Model_result_target> Model_result_targets { get; set; } = new HashSet<Model_result_target>();
        public ICollection<Model_sequence> Model_sequences { get; set; } = new HashSet<Model_sequence>();
        public ICollection<Model_sensitivity_group> Model_sensitivity_groups { get; set; } = new HashSet<Model_sensitivity_group>();
        public ICollection<Model_site_bytype> Model_site_bytypes { get; set; } = new HashSet<Model_site_bytype>();
        public ICollection<Model_site_modelsetting> Model_site_modelsettings { get; set; } = new HashSet<Model_site_modelsetting>();
        public ICollection<Model_sitemodelparameter_awsc> Model_sitemodelparameter_awscs { get; set; } = new HashSet<Model_sitemodelparameter_awsc>();
        public ICollection<Model_sitemodelparameter_roundabout> Model_sitemodelparameter_roundabouts { get; set; } = new HashSet<Model_sitemodelparameter_roundabout>();
        public ICollection<Model_sitemodelparameter_signalised> Model_sitemodelparameter_signaliseds { get; set; } = new HashSet<Model_sitemodelparameter_signalised>();
        public ICollection<Model_sitemodelparameter_signcontrolled> Model_sitemodelparameter_signcontrolleds { get; set; } = new HashSet<Model_sitemodelparameter_signcontrolled>();
        public ICollection<Model_sitemodelparameter> Model_sitemodelparameters { get; set; } = new HashSet<Model_sitemodelparameter>();
        public ICollection<Model_site> Model_sites { get; set; } = new HashSet<Model_site>();
        public ICollection<Model_twoway_signcontrol_adj_geometry_control> Model_twoway_signcontrol_adj_geometry_controls { get; set; } = new HashSet<Model_twoway_signcontrol_adj_geometry_control>();
        public ICollection<Model_twoway_signcontrol_adj_major_num_lane> Model_twoway_signcontrol_adj_major_num_lanes { get; set; } = new HashSet<Model_twoway_signcontrol_adj_major_num_lane>();
    }
}
