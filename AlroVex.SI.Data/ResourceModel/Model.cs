using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model record of the resource database.
    /// </summary>
    public partial class Model : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model>
    {
        public Model()
            : this(null)
        {
        }

        public Model(global::AlroVex.SI.Entities.ResourcesDB.Model entity)
            : base(entity)
        {
        }

        public int Base_model_id
        {
            get { return Entity.Base_model_id; }
            set { Set(Entity.Base_model_id, value, v => Entity.Base_model_id = v, nameof(Base_model_id)); }
        }

        public string Created_version
        {
            get { return Entity.Created_version; }
            set { Set(Entity.Created_version, value, v => Entity.Created_version = v, nameof(Created_version)); }
        }

        public string Createdbycompany
        {
            get { return Entity.Createdbycompany; }
            set { Set(Entity.Createdbycompany, value, v => Entity.Createdbycompany = v, nameof(Createdbycompany)); }
        }

        public string Createdbyname
        {
            get { return Entity.Createdbyname; }
            set { Set(Entity.Createdbyname, value, v => Entity.Createdbyname = v, nameof(Createdbyname)); }
        }

        public string Createddate_string
        {
            get { return Entity.Createddate_string; }
            set { Set(Entity.Createddate_string, value, v => Entity.Createddate_string = v, nameof(Createddate_string)); }
        }

        public string Description
        {
            get { return Entity.Description; }
            set { Set(Entity.Description, value, v => Entity.Description = v, nameof(Description)); }
        }

        public string Lastmodifiedbycompany
        {
            get { return Entity.Lastmodifiedbycompany; }
            set { Set(Entity.Lastmodifiedbycompany, value, v => Entity.Lastmodifiedbycompany = v, nameof(Lastmodifiedbycompany)); }
        }

        public string Lastmodifiedbyname
        {
            get { return Entity.Lastmodifiedbyname; }
            set { Set(Entity.Lastmodifiedbyname, value, v => Entity.Lastmodifiedbyname = v, nameof(Lastmodifiedbyname)); }
        }

        public string Lastmodifieddate_string
        {
            get { return Entity.Lastmodifieddate_string; }
            set { Set(Entity.Lastmodifieddate_string, value, v => Entity.Lastmodifieddate_string = v, nameof(Lastmodifieddate_string)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public string Modified_version
        {
            get { return Entity.Modified_version; }
            set { Set(Entity.Modified_version, value, v => Entity.Modified_version = v, nameof(Modified_version)); }
        }

        public string Name
        {
            get { return Entity.Name; }
            set { Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        }

        public int Position
        {
            get { return Entity.Position; }
            set { Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        }

        public string Resource_description
        {
            get { return Entity.Resource_description; }
            set { Set(Entity.Resource_description, value, v => Entity.Resource_description = v, nameof(Resource_description)); }
        }

        public string Resource_name
        {
            get { return Entity.Resource_name; }
            set { Set(Entity.Resource_name, value, v => Entity.Resource_name = v, nameof(Resource_name)); }
        }

        public string Signature
        {
            get { return Entity.Signature; }
            set { Set(Entity.Signature, value, v => Entity.Signature = v, nameof(Signature)); }
        }

        public bool Usermodel
        {
            get { return Entity.Usermodel; }
            set { Set(Entity.Usermodel, value, v => Entity.Usermodel = v, nameof(Usermodel)); }
        }

        /// <summary>
        /// Wrappers of the stored Model_MC_accel_param records, made on first read.
        /// </summary>
        public HashSet<Model_MC_accel_param> Model_MC_accel_params
        {
            get
            {
                if (_Model_MC_accel_params == null)
                {
                    _Model_MC_accel_params = new HashSet<Model_MC_accel_param>();
                    foreach (var record in Entity.Model_MC_accel_params.ToList())
                        new Model_MC_accel_param(record).Model = this;
                }
                return _Model_MC_accel_params;
            }
        }
        private HashSet<Model_MC_accel_param> _Model_MC_accel_params;

        /// <summary>
        /// Wrappers of the stored Model_MC_decel_param records, made on first read.
        /// </summary>
        public HashSet<Model_MC_decel_param> Model_MC_decel_params
        {
            get
            {
                if (_Model_MC_decel_params == null)
                {
                    _Model_MC_decel_params = new HashSet<Model_MC_decel_param>();
                    foreach (var record in Entity.Model_MC_decel_params.ToList())
                        new Model_MC_decel_param(record).Model = this;
                }
                return _Model_MC_decel_params;
            }
        }
        private HashSet<Model_MC_decel_param> _Model_MC_decel_params;

        /// <summary>
        /// Wrappers of the stored Model_MC_fuel_emission records, made on first read.
        /// </summary>
        public HashSet<Model_MC_fuel_emission> Model_MC_fuel_emissions
        {
            get
            {
                if (_Model_MC_fuel_emissions == null)
                {
                    _Model_MC_fuel_emissions = new HashSet<Model_MC_fuel_emission>();
                    foreach (var record in Entity.Model_MC_fuel_emissions.ToList())
                        new Model_MC_fuel_emission(record).Model = this;
                }
                return _Model_MC_fuel_emissions;
            }
        }
        private HashSet<Model_MC_fuel_emission> _Model_MC_fuel_emissions;

        /// <summary>
        /// Wrappers of the stored Model_MC_merge_param_sitecontroltype records, made on first read.
        /// </summary>
        public HashSet<Model_MC_merge_param_sitecontroltype> Model_MC_merge_param_sitecontroltypes
        {
            get
            {
                if (_Model_MC_merge_param_sitecontroltypes == null)
                {
                    _Model_MC_merge_param_sitecontroltypes = new HashSet<Model_MC_merge_param_sitecontroltype>();
                    foreach (var record in Entity.Model_MC_merge_param_sitecontroltypes.ToList())
                        new Model_MC_merge_param_sitecontroltype(record).Model = this;
                }
                return _Model_MC_merge_param_sitecontroltypes;
            }
        }
        private HashSet<Model_MC_merge_param_sitecontroltype> _Model_MC_merge_param_sitecontroltypes;

        /// <summary>
        /// Wrappers of the stored Model_NetworkCCG records, made on first read.
        /// </summary>
        public HashSet<Model_NetworkCCG> Model_NetworkCCGs
        {
            get
            {
                if (_Model_NetworkCCGs == null)
                {
                    _Model_NetworkCCGs = new HashSet<Model_NetworkCCG>();
                    foreach (var record in Entity.Model_NetworkCCGs.ToList())
                        new Model_NetworkCCG(record).Model = this;
                }
                return _Model_NetworkCCGs;
            }
        }
        private HashSet<Model_NetworkCCG> _Model_NetworkCCGs;

        /// <summary>
        /// Wrappers of the stored Model_NetworkResultTarget records, made on first read.
        /// </summary>
        public HashSet<Model_NetworkResultTarget> Model_NetworkResultTargets
        {
            get
            {
                if (_Model_NetworkResultTargets == null)
                {
                    _Model_NetworkResultTargets = new HashSet<Model_NetworkResultTarget>();
                    foreach (var record in Entity.Model_NetworkResultTargets.ToList())
                        new Model_NetworkResultTarget(record).Model = this;
                }
                return _Model_NetworkResultTargets;
            }
        }
        private HashSet<Model_NetworkResultTarget> _Model_NetworkResultTargets;

        /// <summary>
        /// Wrappers of the stored Model_NetworkSite records, made on first read.
        /// </summary>
        public HashSet<Model_NetworkSite> Model_NetworkSites
        {
            get
            {
                if (_Model_NetworkSites == null)
                {
                    _Model_NetworkSites = new HashSet<Model_NetworkSite>();
                    foreach (var record in Entity.Model_NetworkSites.ToList())
                        new Model_NetworkSite(record).Model = this;
                }
                return _Model_NetworkSites;
            }
        }
        private HashSet<Model_NetworkSite> _Model_NetworkSites;

        /// <summary>
        /// Wrappers of the stored Model_Network_mc records, made on first read.
        /// </summary>
        public HashSet<Model_Network_mc> Model_Network_mcs
        {
            get
            {
                if (_Model_Network_mcs == null)
                {
                    _Model_Network_mcs = new HashSet<Model_Network_mc>();
                    foreach (var record in Entity.Model_Network_mcs.ToList())
                        new Model_Network_mc(record).Model = this;
                }
                return _Model_Network_mcs;
            }
        }
        private HashSet<Model_Network_mc> _Model_Network_mcs;

        /// <summary>
        /// Wrappers of the stored Model_Network records, made on first read.
        /// </summary>
        public HashSet<Model_Network> Model_Networks
        {
            get
            {
                if (_Model_Networks == null)
                {
                    _Model_Networks = new HashSet<Model_Network>();
                    foreach (var record in Entity.Model_Networks.ToList())
                        new Model_Network(record).Model = this;
                }
                return _Model_Networks;
            }
        }
        private HashSet<Model_Network> _Model_Networks;

        /// <summary>
        /// Wrappers of the stored Model_Route_mc records, made on first read.
        /// </summary>
        public HashSet<Model_Route_mc> Model_Route_mcs
        {
            get
            {
                if (_Model_Route_mcs == null)
                {
                    _Model_Route_mcs = new HashSet<Model_Route_mc>();
                    foreach (var record in Entity.Model_Route_mcs.ToList())
                        new Model_Route_mc(record).Model = this;
                }
                return _Model_Route_mcs;
            }
        }
        private HashSet<Model_Route_mc> _Model_Route_mcs;

        /// <summary>
        /// Wrappers of the stored Model_Route records, made on first read.
        /// </summary>
        public HashSet<Model_Route> Model_Routes
        {
            get
            {
                if (_Model_Routes == null)
                {
                    _Model_Routes = new HashSet<Model_Route>();
                    foreach (var record in Entity.Model_Routes.ToList())
                        new Model_Route(record).Model = this;
                }
                return _Model_Routes;
            }
        }
        private HashSet<Model_Route> _Model_Routes;

        /// <summary>
        /// Wrappers of the stored Model_analysis records, made on first read.
        /// </summary>
        public HashSet<Model_analysis> Model_analyses
        {
            get
            {
                if (_Model_analyses == null)
                {
                    _Model_analyses = new HashSet<Model_analysis>();
                    foreach (var record in Entity.Model_analyses.ToList())
                        new Model_analysis(record).Model = this;
                }
                return _Model_analyses;
            }
        }
        private HashSet<Model_analysis> _Model_analyses;

        /// <summary>
        /// Wrappers of the stored Model_designlife records, made on first read.
        /// </summary>
        public HashSet<Model_designlife> Model_designlifes
        {
            get
            {
                if (_Model_designlifes == null)
                {
                    _Model_designlifes = new HashSet<Model_designlife>();
                    foreach (var record in Entity.Model_designlifes.ToList())
                        new Model_designlife(record).Model = this;
                }
                return _Model_designlifes;
            }
        }
        private HashSet<Model_designlife> _Model_designlifes;

        /// <summary>
        /// Wrappers of the stored Model_flowscale records, made on first read.
        /// </summary>
        public HashSet<Model_flowscale> Model_flowscales
        {
            get
            {
                if (_Model_flowscales == null)
                {
                    _Model_flowscales = new HashSet<Model_flowscale>();
                    foreach (var record in Entity.Model_flowscales.ToList())
                        new Model_flowscale(record).Model = this;
                }
                return _Model_flowscales;
            }
        }
        private HashSet<Model_flowscale> _Model_flowscales;

        /// <summary>
        /// Wrappers of the stored Model_gapacceptance_specific_app records, made on first read.
        /// </summary>
        public HashSet<Model_gapacceptance_specific_app> Model_gapacceptance_specific_apps
        {
            get
            {
                if (_Model_gapacceptance_specific_apps == null)
                {
                    _Model_gapacceptance_specific_apps = new HashSet<Model_gapacceptance_specific_app>();
                    foreach (var record in Entity.Model_gapacceptance_specific_apps.ToList())
                        new Model_gapacceptance_specific_app(record).Model = this;
                }
                return _Model_gapacceptance_specific_apps;
            }
        }
        private HashSet<Model_gapacceptance_specific_app> _Model_gapacceptance_specific_apps;

        /// <summary>
        /// Wrappers of the stored Model_island records, made on first read.
        /// </summary>
        public HashSet<Model_island> Model_islands
        {
            get
            {
                if (_Model_islands == null)
                {
                    _Model_islands = new HashSet<Model_island>();
                    foreach (var record in Entity.Model_islands.ToList())
                        new Model_island(record).Model = this;
                }
                return _Model_islands;
            }
        }
        private HashSet<Model_island> _Model_islands;

        /// <summary>
        /// Wrappers of the stored Model_lane_approach records, made on first read.
        /// </summary>
        public HashSet<Model_lane_approach> Model_lane_approaches
        {
            get
            {
                if (_Model_lane_approaches == null)
                {
                    _Model_lane_approaches = new HashSet<Model_lane_approach>();
                    foreach (var record in Entity.Model_lane_approaches.ToList())
                        new Model_lane_approach(record).Model = this;
                }
                return _Model_lane_approaches;
            }
        }
        private HashSet<Model_lane_approach> _Model_lane_approaches;

        /// <summary>
        /// Wrappers of the stored Model_lane_exit_merge_param records, made on first read.
        /// </summary>
        public HashSet<Model_lane_exit_merge_param> Model_lane_exit_merge_params
        {
            get
            {
                if (_Model_lane_exit_merge_params == null)
                {
                    _Model_lane_exit_merge_params = new HashSet<Model_lane_exit_merge_param>();
                    foreach (var record in Entity.Model_lane_exit_merge_params.ToList())
                        new Model_lane_exit_merge_param(record).Model = this;
                }
                return _Model_lane_exit_merge_params;
            }
        }
        private HashSet<Model_lane_exit_merge_param> _Model_lane_exit_merge_params;

        /// <summary>
        /// Wrappers of the stored Model_lane_exit records, made on first read.
        /// </summary>
        public HashSet<Model_lane_exit> Model_lane_exits
        {
            get
            {
                if (_Model_lane_exits == null)
                {
                    _Model_lane_exits = new HashSet<Model_lane_exit>();
                    foreach (var record in Entity.Model_lane_exits.ToList())
                        new Model_lane_exit(record).Model = this;
                }
                return _Model_lane_exits;
            }
        }
        private HashSet<Model_lane_exit> _Model_lane_exits;

        /// <summary>
        /// Wrappers of the stored Model_lane_segment records, made on first read.
        /// </summary>
        public HashSet<Model_lane_segment> Model_lane_segments
        {
            get
            {
                if (_Model_lane_segments == null)
                {
                    _Model_lane_segments = new HashSet<Model_lane_segment>();
                    foreach (var record in Entity.Model_lane_segments.ToList())
                        new Model_lane_segment(record).Model = this;
                }
                return _Model_lane_segments;
            }
        }
        private HashSet<Model_lane_segment> _Model_lane_segments;

        /// <summary>
        /// Wrappers of the stored Model_lane records, made on first read.
        /// </summary>
        public HashSet<Model_lane> Model_lanes
        {
            get
            {
                if (_Model_lanes == null)
                {
                    _Model_lanes = new HashSet<Model_lane>();
                    foreach (var record in Entity.Model_lanes.ToList())
                        new Model_lane(record).Model = this;
                }
                return _Model_lanes;
            }
        }
        private HashSet<Model_lane> _Model_lanes;

        /// <summary>
        /// Wrappers of the stored Model_leg_label records, made on first read.
        /// </summary>
        public HashSet<Model_leg_label> Model_leg_labels
        {
            get
            {
                if (_Model_leg_labels == null)
                {
                    _Model_leg_labels = new HashSet<Model_leg_label>();
                    foreach (var record in Entity.Model_leg_labels.ToList())
                        new Model_leg_label(record).Model = this;
                }
                return _Model_leg_labels;
            }
        }
        private HashSet<Model_leg_label> _Model_leg_labels;

        /// <summary>
        /// Wrappers of the stored Model_leg_rou_hcm records, made on first read.
        /// </summary>
        public HashSet<Model_leg_rou_hcm> Model_leg_rou_hcms
        {
            get
            {
                if (_Model_leg_rou_hcms == null)
                {
                    _Model_leg_rou_hcms = new HashSet<Model_leg_rou_hcm>();
                    foreach (var record in Entity.Model_leg_rou_hcms.ToList())
                        new Model_leg_rou_hcm(record).Model = this;
                }
                return _Model_leg_rou_hcms;
            }
        }
        private HashSet<Model_leg_rou_hcm> _Model_leg_rou_hcms;

        /// <summary>
        /// Wrappers of the stored Model_leg_roundabout records, made on first read.
        /// </summary>
        public HashSet<Model_leg_roundabout> Model_leg_roundabouts
        {
            get
            {
                if (_Model_leg_roundabouts == null)
                {
                    _Model_leg_roundabouts = new HashSet<Model_leg_roundabout>();
                    foreach (var record in Entity.Model_leg_roundabouts.ToList())
                        new Model_leg_roundabout(record).Model = this;
                }
                return _Model_leg_roundabouts;
            }
        }
        private HashSet<Model_leg_roundabout> _Model_leg_roundabouts;

        /// <summary>
        /// Wrappers of the stored Model_leg records, made on first read.
        /// </summary>
        public HashSet<Model_leg> Model_legs
        {
            get
            {
                if (_Model_legs == null)
                {
                    _Model_legs = new HashSet<Model_leg>();
                    foreach (var record in Entity.Model_legs.ToList())
                        new Model_leg(record).Model = this;
                }
                return _Model_legs;
            }
        }
        private HashSet<Model_leg> _Model_legs;

        /// <summary>
        /// Wrappers of the stored Model_movement_class_sitecontroltype records, made on first read.
        /// </summary>
        public HashSet<Model_movement_class_sitecontroltype> Model_movement_class_sitecontroltypes
        {
            get
            {
                if (_Model_movement_class_sitecontroltypes == null)
                {
                    _Model_movement_class_sitecontroltypes = new HashSet<Model_movement_class_sitecontroltype>();
                    foreach (var record in Entity.Model_movement_class_sitecontroltypes.ToList())
                        new Model_movement_class_sitecontroltype(record).Model = this;
                }
                return _Model_movement_class_sitecontroltypes;
            }
        }
        private HashSet<Model_movement_class_sitecontroltype> _Model_movement_class_sitecontroltypes;

        /// <summary>
        /// Wrappers of the stored Model_movement_class records, made on first read.
        /// </summary>
        public HashSet<Model_movement_class> Model_movement_classes
        {
            get
            {
                if (_Model_movement_classes == null)
                {
                    _Model_movement_classes = new HashSet<Model_movement_class>();
                    foreach (var record in Entity.Model_movement_classes.ToList())
                        new Model_movement_class(record).Model = this;
                }
                return _Model_movement_classes;
            }
        }
        private HashSet<Model_movement_class> _Model_movement_classes;

        /// <summary>
        /// Wrappers of the stored Model_movement_ped records, made on first read.
        /// </summary>
        public HashSet<Model_movement_ped> Model_movement_peds
        {
            get
            {
                if (_Model_movement_peds == null)
                {
                    _Model_movement_peds = new HashSet<Model_movement_ped>();
                    foreach (var record in Entity.Model_movement_peds.ToList())
                        new Model_movement_ped(record).Model = this;
                }
                return _Model_movement_peds;
            }
        }
        private HashSet<Model_movement_ped> _Model_movement_peds;

        /// <summary>
        /// Wrappers of the stored Model_movement_vehicle_od_awsc records, made on first read.
        /// </summary>
        public HashSet<Model_movement_vehicle_od_awsc> Model_movement_vehicle_od_awscs
        {
            get
            {
                if (_Model_movement_vehicle_od_awscs == null)
                {
                    _Model_movement_vehicle_od_awscs = new HashSet<Model_movement_vehicle_od_awsc>();
                    foreach (var record in Entity.Model_movement_vehicle_od_awscs.ToList())
                        new Model_movement_vehicle_od_awsc(record).Model = this;
                }
                return _Model_movement_vehicle_od_awscs;
            }
        }
        private HashSet<Model_movement_vehicle_od_awsc> _Model_movement_vehicle_od_awscs;

        /// <summary>
        /// Wrappers of the stored Model_movement_vehicle_od_mc records, made on first read.
        /// </summary>
        public HashSet<Model_movement_vehicle_od_mc> Model_movement_vehicle_od_mcs
        {
            get
            {
                if (_Model_movement_vehicle_od_mcs == null)
                {
                    _Model_movement_vehicle_od_mcs = new HashSet<Model_movement_vehicle_od_mc>();
                    foreach (var record in Entity.Model_movement_vehicle_od_mcs.ToList())
                        new Model_movement_vehicle_od_mc(record).Model = this;
                }
                return _Model_movement_vehicle_od_mcs;
            }
        }
        private HashSet<Model_movement_vehicle_od_mc> _Model_movement_vehicle_od_mcs;

        /// <summary>
        /// Wrappers of the stored Model_movement_vehicle_od_roundabout records, made on first read.
        /// </summary>
        public HashSet<Model_movement_vehicle_od_roundabout> Model_movement_vehicle_od_roundabouts
        {
            get
            {
                if (_Model_movement_vehicle_od_roundabouts == null)
                {
                    _Model_movement_vehicle_od_roundabouts = new HashSet<Model_movement_vehicle_od_roundabout>();
                    foreach (var record in Entity.Model_movement_vehicle_od_roundabouts.ToList())
                        new Model_movement_vehicle_od_roundabout(record).Model = this;
                }
                return _Model_movement_vehicle_od_roundabouts;
            }
        }
        private HashSet<Model_movement_vehicle_od_roundabout> _Model_movement_vehicle_od_roundabouts;

        /// <summary>
        /// Wrappers of the stored Model_movement_vehicle_od_signalised records, made on first read.
        /// </summary>
        public HashSet<Model_movement_vehicle_od_signalised> Model_movement_vehicle_od_signaliseds
        {
            get
            {
                if (_Model_movement_vehicle_od_signaliseds == null)
                {
                    _Model_movement_vehicle_od_signaliseds = new HashSet<Model_movement_vehicle_od_signalised>();
                    foreach (var record in Entity.Model_movement_vehicle_od_signaliseds.ToList())
                        new Model_movement_vehicle_od_signalised(record).Model = this;
                }
                return _Model_movement_vehicle_od_signaliseds;
            }
        }
        private HashSet<Model_movement_vehicle_od_signalised> _Model_movement_vehicle_od_signaliseds;

        /// <summary>
        /// Wrappers of the stored Model_movement_vehicle_od_signcontrolled records, made on first read.
        /// </summary>
        public HashSet<Model_movement_vehicle_od_signcontrolled> Model_movement_vehicle_od_signcontrolleds
        {
            get
            {
                if (_Model_movement_vehicle_od_signcontrolleds == null)
                {
                    _Model_movement_vehicle_od_signcontrolleds = new HashSet<Model_movement_vehicle_od_signcontrolled>();
                    foreach (var record in Entity.Model_movement_vehicle_od_signcontrolleds.ToList())
                        new Model_movement_vehicle_od_signcontrolled(record).Model = this;
                }
                return _Model_movement_vehicle_od_signcontrolleds;
            }
        }
        private HashSet<Model_movement_vehicle_od_signcontrolled> _Model_movement_vehicle_od_signcontrolleds;

        /// <summary>
        /// Wrappers of the stored Model_movement_vehicle_od records, made on first read.
        /// </summary>
        public HashSet<Model_movement_vehicle_od> Model_movement_vehicle_ods
        {
            get
            {
                if (_Model_movement_vehicle_ods == null)
                {
                    _Model_movement_vehicle_ods = new HashSet<Model_movement_vehicle_od>();
                    foreach (var record in Entity.Model_movement_vehicle_ods.ToList())
                        new Model_movement_vehicle_od(record).Model = this;
                }
                return _Model_movement_vehicle_ods;
            }
        }
        private HashSet<Model_movement_vehicle_od> _Model_movement_vehicle_ods;

        /// <summary>
        /// Wrappers of the stored Model_phasemovement_vehicle records, made on first read.
        /// </summary>
        public HashSet<Model_phasemovement_vehicle> Model_phasemovement_vehicles
        {
            get
            {
                if (_Model_phasemovement_vehicles == null)
                {
                    _Model_phasemovement_vehicles = new HashSet<Model_phasemovement_vehicle>();
                    foreach (var record in Entity.Model_phasemovement_vehicles.ToList())
                        new Model_phasemovement_vehicle(record).Model = this;
                }
                return _Model_phasemovement_vehicles;
            }
        }
        private HashSet<Model_phasemovement_vehicle> _Model_phasemovement_vehicles;

        /// <summary>
        /// Wrappers of the stored Model_phase records, made on first read.
        /// </summary>
        public HashSet<Model_phase> Model_phases
        {
            get
            {
                if (_Model_phases == null)
                {
                    _Model_phases = new HashSet<Model_phase>();
                    foreach (var record in Entity.Model_phases.ToList())
                        new Model_phase(record).Model = this;
                }
                return _Model_phases;
            }
        }
        private HashSet<Model_phase> _Model_phases;

        /// <summary>
        /// Wrappers of the stored Model_sequence records, made on first read.
        /// </summary>
        public HashSet<Model_sequence> Model_sequences
        {
            get
            {
                if (_Model_sequences == null)
                {
                    _Model_sequences = new HashSet<Model_sequence>();
                    foreach (var record in Entity.Model_sequences.ToList())
                        new Model_sequence(record).Model = this;
                }
                return _Model_sequences;
            }
        }
        private HashSet<Model_sequence> _Model_sequences;

        /// <summary>
        /// Wrappers of the stored Model_result_target records, made on first read.
        /// </summary>
        public HashSet<Model_result_target> Model_result_targets
        {
            get
            {
                if (_Model_result_targets == null)
                {
                    _Model_result_targets = new HashSet<Model_result_target>();
                    foreach (var record in Entity.Model_result_targets.ToList())
                        new Model_result_target(record).Model = this;
                }
                return _Model_result_targets;
            }
        }
        private HashSet<Model_result_target> _Model_result_targets;

        /// <summary>
        /// Wrappers of the stored Model_sensitivity_group records, made on first read.
        /// </summary>
        public HashSet<Model_sensitivity_group> Model_sensitivity_groups
        {
            get
            {
                if (_Model_sensitivity_groups == null)
                {
                    _Model_sensitivity_groups = new HashSet<Model_sensitivity_group>();
                    foreach (var record in Entity.Model_sensitivity_groups.ToList())
                        new Model_sensitivity_group(record).Model = this;
                }
                return _Model_sensitivity_groups;
            }
        }
        private HashSet<Model_sensitivity_group> _Model_sensitivity_groups;

        /// <summary>
        /// Wrappers of the stored Model_site_bytype records, made on first read.
        /// </summary>
        public HashSet<Model_site_bytype> Model_site_bytypes
        {
            get
            {
                if (_Model_site_bytypes == null)
                {
                    _Model_site_bytypes = new HashSet<Model_site_bytype>();
                    foreach (var record in Entity.Model_site_bytypes.ToList())
                        new Model_site_bytype(record).Model = this;
                }
                return _Model_site_bytypes;
            }
        }
        private HashSet<Model_site_bytype> _Model_site_bytypes;

        /// <summary>
        /// Wrappers of the stored Model_site_modelsetting records, made on first read.
        /// </summary>
        public HashSet<Model_site_modelsetting> Model_site_modelsettings
        {
            get
            {
                if (_Model_site_modelsettings == null)
                {
                    _Model_site_modelsettings = new HashSet<Model_site_modelsetting>();
                    foreach (var record in Entity.Model_site_modelsettings.ToList())
                        new Model_site_modelsetting(record).Model = this;
                }
                return _Model_site_modelsettings;
            }
        }
        private HashSet<Model_site_modelsetting> _Model_site_modelsettings;

        /// <summary>
        /// Wrappers of the stored Model_sitemodelparameter_awsc records, made on first read.
        /// </summary>
        public HashSet<Model_sitemodelparameter_awsc> Model_sitemodelparameter_awscs
        {
            get
            {
                if (_Model_sitemodelparameter_awscs == null)
                {
                    _Model_sitemodelparameter_awscs = new HashSet<Model_sitemodelparameter_awsc>();
                    foreach (var record in Entity.Model_sitemodelparameter_awscs.ToList())
                        new Model_sitemodelparameter_awsc(record).Model = this;
                }
                return _Model_sitemodelparameter_awscs;
            }
        }
        private HashSet<Model_sitemodelparameter_awsc> _Model_sitemodelparameter_awscs;

        /// <summary>
        /// Wrappers of the stored Model_sitemodelparameter_roundabout records, made on first read.
        /// </summary>
        public HashSet<Model_sitemodelparameter_roundabout> Model_sitemodelparameter_roundabouts
        {
            get
            {
                if (_Model_sitemodelparameter_roundabouts == null)
                {
                    _Model_sitemodelparameter_roundabouts = new HashSet<Model_sitemodelparameter_roundabout>();
                    foreach (var record in Entity.Model_sitemodelparameter_roundabouts.ToList())
                        new Model_sitemodelparameter_roundabout(record).Model = this;
                }
                return _Model_sitemodelparameter_roundabouts;
            }
        }
        private HashSet<Model_sitemodelparameter_roundabout> _Model_sitemodelparameter_roundabouts;

        /// <summary>
        /// Wrappers of the stored Model_sitemodelparameter_signalised records, made on first read.
        /// </summary>
        public HashSet<Model_sitemodelparameter_signalised> Model_sitemodelparameter_signaliseds
        {
            get
            {
                if (_Model_sitemodelparameter_signaliseds == null)
                {
                    _Model_sitemodelparameter_signaliseds = new HashSet<Model_sitemodelparameter_signalised>();
                    foreach (var record in Entity.Model_sitemodelparameter_signaliseds.ToList())
                        new Model_sitemodelparameter_signalised(record).Model = this;
                }
                return _Model_sitemodelparameter_signaliseds;
            }
        }
        private HashSet<Model_sitemodelparameter_signalised> _Model_sitemodelparameter_signaliseds;

        /// <summary>
        /// Wrappers of the stored Model_sitemodelparameter_signcontrolled records, made on first read.
        /// </summary>
        public HashSet<Model_sitemodelparameter_signcontrolled> Model_sitemodelparameter_signcontrolleds
        {
            get
            {
                if (_Model_sitemodelparameter_signcontrolleds == null)
                {
                    _Model_sitemodelparameter_signcontrolleds = new HashSet<Model_sitemodelparameter_signcontrolled>();
                    foreach (var record in Entity.Model_sitemodelparameter_signcontrolleds.ToList())
                        new Model_sitemodelparameter_signcontrolled(record).Model = this;
                }
                return _Model_sitemodelparameter_signcontrolleds;
            }
        }
        private HashSet<Model_sitemodelparameter_signcontrolled> _Model_sitemodelparameter_signcontrolleds;

        /// <summary>
        /// Wrappers of the stored Model_sitemodelparameter records, made on first read.
        /// </summary>
        public HashSet<Model_sitemodelparameter> Model_sitemodelparameters
        {
            get
            {
                if (_Model_sitemodelparameters == null)
                {
                    _Model_sitemodelparameters = new HashSet<Model_sitemodelparameter>();
                    foreach (var record in Entity.Model_sitemodelparameters.ToList())
                        new Model_sitemodelparameter(record).Model = this;
                }
                return _Model_sitemodelparameters;
            }
        }
        private HashSet<Model_sitemodelparameter> _Model_sitemodelparameters;

        /// <summary>
        /// Wrappers of the stored Model_site records, made on first read.
        /// </summary>
        public HashSet<Model_site> Model_sites
        {
            get
            {
                if (_Model_sites == null)
                {
                    _Model_sites = new HashSet<Model_site>();
                    foreach (var record in Entity.Model_sites.ToList())
                        new Model_site(record).Model = this;
                }
                return _Model_sites;
            }
        }
        private HashSet<Model_site> _Model_sites;

        /// <summary>
        /// Wrappers of the stored Model_twoway_signcontrol_adj_geometry_control records, made on first read.
        /// </summary>
        public HashSet<Model_twoway_signcontrol_adj_geometry_control> Model_twoway_signcontrol_adj_geometry_controls
        {
            get
            {
                if (_Model_twoway_signcontrol_adj_geometry_controls == null)
                {
                    _Model_twoway_signcontrol_adj_geometry_controls = new HashSet<Model_twoway_signcontrol_adj_geometry_control>();
                    foreach (var record in Entity.Model_twoway_signcontrol_adj_geometry_controls.ToList())
                        new Model_twoway_signcontrol_adj_geometry_control(record).Model = this;
                }
                return _Model_twoway_signcontrol_adj_geometry_controls;
            }
        }
        private HashSet<Model_twoway_signcontrol_adj_geometry_control> _Model_twoway_signcontrol_adj_geometry_controls;

        /// <summary>
        /// Wrappers of the stored Model_twoway_signcontrol_adj_major_num_lane records, made on first read.
        /// </summary>
        public HashSet<Model_twoway_signcontrol_adj_major_num_lane> Model_twoway_signcontrol_adj_major_num_lanes
        {
            get
            {
                if (_Model_twoway_signcontrol_adj_major_num_lanes == null)
                {
                    _Model_twoway_signcontrol_adj_major_num_lanes = new HashSet<Model_twoway_signcontrol_adj_major_num_lane>();
                    foreach (var record in Entity.Model_twoway_signcontrol_adj_major_num_lanes.ToList())
                        new Model_twoway_signcontrol_adj_major_num_lane(record).Model = this;
                }
                return _Model_twoway_signcontrol_adj_major_num_lanes;
            }
        }
        private HashSet<Model_twoway_signcontrol_adj_major_num_lane> _Model_twoway_signcontrol_adj_major_num_lanes;
    }
}
