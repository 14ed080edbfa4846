using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Outputset : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Outputset>
    {
        public Outputset()
            : this(null)
        {
        }

        public Outputset(AlroVex.SI.Entities.ProjectDB.Outputset entity)
            : base(entity)
        {
        }

        public int Analysis_method { get => Entity.Analysis_method; set => Set(Entity.Analysis_method, value, v => Entity.Analysis_method = v, nameof(Analysis_method)); }
        public string GeneratedByVersion { get => Entity.GeneratedByVersion; set => Set(Entity.GeneratedByVersion, value, v => Entity.GeneratedByVersion = v, nameof(GeneratedByVersion)); }
        public int NwSite_SignalPlatoonMode { get => Entity.NwSite_SignalPlatoonMode; set => Set(Entity.NwSite_SignalPlatoonMode, value, v => Entity.NwSite_SignalPlatoonMode = v, nameof(NwSite_SignalPlatoonMode)); }
        public int NwSiteOffset { get => Entity.NwSiteOffset; set => Set(Entity.NwSiteOffset, value, v => Entity.NwSiteOffset = v, nameof(NwSiteOffset)); }
        public int TWSC_calib_adjusted { get => Entity.TWSC_calib_adjusted; set => Set(Entity.TWSC_calib_adjusted, value, v => Entity.TWSC_calib_adjusted = v, nameof(TWSC_calib_adjusted)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public int Analysis_method_flag { get => Entity.Analysis_method_flag; set => Set(Entity.Analysis_method_flag, value, v => Entity.Analysis_method_flag = v, nameof(Analysis_method_flag)); }
        public string GeneratedTime_string { get => Entity.GeneratedTime_string; set => Set(Entity.GeneratedTime_string, value, v => Entity.GeneratedTime_string = v, nameof(GeneratedTime_string)); }
        public int? Network_id { get => Entity.Network_id; set => Set(Entity.Network_id, value, v => Entity.Network_id = v, nameof(Network_id)); }
        public int SIDRUNMessageType { get => Entity.SIDRUNMessageType; set => Set(Entity.SIDRUNMessageType, value, v => Entity.SIDRUNMessageType = v, nameof(SIDRUNMessageType)); }
        public int Site_id { get => Entity.Site_id; set => Set(Entity.Site_id, value, v => Entity.Site_id = v, nameof(Site_id)); }
        public int? AssignScheme_id { get => Entity.AssignScheme_id; set => Set(Entity.AssignScheme_id, value, v => Entity.AssignScheme_id = v, nameof(AssignScheme_id)); }
        public int? DBNetwork_id { get => Entity.DBNetwork_id; set => Set(Entity.DBNetwork_id, value, v => Entity.DBNetwork_id = v, nameof(DBNetwork_id)); }
        public int? DBSite_id { get => Entity.DBSite_id; set => Set(Entity.DBSite_id, value, v => Entity.DBSite_id = v, nameof(DBSite_id)); }

        internal Network _DBNetwork;

        public Network DBNetwork
        {
            get => _DBNetwork;
            set
            {
                if (_DBNetwork == value)
                    return;
                SendPropertyChanging();
                if (_DBNetwork != null)
                {
                    _DBNetwork.Entity.Outputsets.Remove(Entity);
                    _DBNetwork.Outputsets.Remove(this);
                }
                _DBNetwork = value;
                Entity.DBNetwork = value?.Entity;
                if (value != null)
                {
                    value.Outputsets.Add(this);
                    if (!value.Entity.Outputsets.Contains(Entity))
                        value.Entity.Outputsets.Add(Entity);
                }
                SendPropertyChanged(nameof(DBNetwork));
            }
        }

        private HashSet<Output_graph_tuple> _Output_graph_tuples;

        public HashSet<Output_graph_tuple> Output_graph_tuples
        {
            get
            {
                if (_Output_graph_tuples == null)
                {
                    _Output_graph_tuples = new HashSet<Output_graph_tuple>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_graph_tuple childEntity in Entity.Output_graph_tuples.ToList())
                        _Output_graph_tuples.Add(new Output_graph_tuple(childEntity) { _Outputset = this });
                }
                return _Output_graph_tuples;
            }
        }

        private HashSet<Output_leg> _Output_legs;

        public HashSet<Output_leg> Output_legs
        {
            get
            {
                if (_Output_legs == null)
                {
                    _Output_legs = new HashSet<Output_leg>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_leg childEntity in Entity.Output_legs.ToList())
                        _Output_legs.Add(new Output_leg(childEntity) { _Outputset = this });
                }
                return _Output_legs;
            }
        }

        private HashSet<Output_movement_vehicle_od> _Output_movement_vehicle_ods;

        public HashSet<Output_movement_vehicle_od> Output_movement_vehicle_ods
        {
            get
            {
                if (_Output_movement_vehicle_ods == null)
                {
                    _Output_movement_vehicle_ods = new HashSet<Output_movement_vehicle_od>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od childEntity in Entity.Output_movement_vehicle_ods.ToList())
                        _Output_movement_vehicle_ods.Add(new Output_movement_vehicle_od(childEntity) { _Outputset = this });
                }
                return _Output_movement_vehicle_ods;
            }
        }

        private HashSet<Output_multisequence_analysis> _Output_multisequence_analyses;

        public HashSet<Output_multisequence_analysis> Output_multisequence_analyses
        {
            get
            {
                if (_Output_multisequence_analyses == null)
                {
                    _Output_multisequence_analyses = new HashSet<Output_multisequence_analysis>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_multisequence_analysis childEntity in Entity.Output_multisequence_analyses.ToList())
                        _Output_multisequence_analyses.Add(new Output_multisequence_analysis(childEntity) { _Outputset = this });
                }
                return _Output_multisequence_analyses;
            }
        }

        private HashSet<Output_phase_mov_timing_path> _Output_phase_mov_timing_paths;

        public HashSet<Output_phase_mov_timing_path> Output_phase_mov_timing_paths
        {
            get
            {
                if (_Output_phase_mov_timing_paths == null)
                {
                    _Output_phase_mov_timing_paths = new HashSet<Output_phase_mov_timing_path>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path childEntity in Entity.Output_phase_mov_timing_paths.ToList())
                        _Output_phase_mov_timing_paths.Add(new Output_phase_mov_timing_path(childEntity) { _Outputset = this });
                }
                return _Output_phase_mov_timing_paths;
            }
        }

        private HashSet<Output_site_pedestrian> _Output_site_pedestrians;

        public HashSet<Output_site_pedestrian> Output_site_pedestrians
        {
            get
            {
                if (_Output_site_pedestrians == null)
                {
                    _Output_site_pedestrians = new HashSet<Output_site_pedestrian>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_site_pedestrian childEntity in Entity.Output_site_pedestrians.ToList())
                        _Output_site_pedestrians.Add(new Output_site_pedestrian(childEntity) { _Outputset = this });
                }
                return _Output_site_pedestrians;
            }
        }

        private HashSet<Output_site_person> _Output_site_persons;

        public HashSet<Output_site_person> Output_site_persons
        {
            get
            {
                if (_Output_site_persons == null)
                {
                    _Output_site_persons = new HashSet<Output_site_person>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_site_person childEntity in Entity.Output_site_persons.ToList())
                        _Output_site_persons.Add(new Output_site_person(childEntity) { _Outputset = this });
                }
                return _Output_site_persons;
            }
        }

        private HashSet<Output_site_route> _Output_site_routes;

        public HashSet<Output_site_route> Output_site_routes
        {
            get
            {
                if (_Output_site_routes == null)
                {
                    _Output_site_routes = new HashSet<Output_site_route>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_site_route childEntity in Entity.Output_site_routes.ToList())
                        _Output_site_routes.Add(new Output_site_route(childEntity) { _Outputset = this });
                }
                return _Output_site_routes;
            }
        }

        private HashSet<Output_site_vehicle> _Output_site_vehicles;

        public HashSet<Output_site_vehicle> Output_site_vehicles
        {
            get
            {
                if (_Output_site_vehicles == null)
                {
                    _Output_site_vehicles = new HashSet<Output_site_vehicle>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_site_vehicle childEntity in Entity.Output_site_vehicles.ToList())
                        _Output_site_vehicles.Add(new Output_site_vehicle(childEntity) { _Outputset = this });
                }
                return _Output_site_vehicles;
            }
        }

        private HashSet<Output_detailedtable> _Output_detailedtables;

        public HashSet<Output_detailedtable> Output_detailedtables
        {
            get
            {
                if (_Output_detailedtables == null)
                {
                    _Output_detailedtables = new HashSet<Output_detailedtable>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_detailedtable childEntity in Entity.Output_detailedtables.ToList())
                        _Output_detailedtables.Add(new Output_detailedtable(childEntity) { _Outputset = this });
                }
                return _Output_detailedtables;
            }
        }

        private HashSet<Output_movement_ped> _Output_movement_peds;

        public HashSet<Output_movement_ped> Output_movement_peds
        {
            get
            {
                if (_Output_movement_peds == null)
                {
                    _Output_movement_peds = new HashSet<Output_movement_ped>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_movement_ped childEntity in Entity.Output_movement_peds.ToList())
                        _Output_movement_peds.Add(new Output_movement_ped(childEntity) { _Outputset = this });
                }
                return _Output_movement_peds;
            }
        }

        private HashSet<Output_sequence> _Output_sequences;

        public HashSet<Output_sequence> Output_sequences
        {
            get
            {
                if (_Output_sequences == null)
                {
                    _Output_sequences = new HashSet<Output_sequence>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_sequence childEntity in Entity.Output_sequences.ToList())
                        _Output_sequences.Add(new Output_sequence(childEntity) { _Outputset = this });
                }
                return _Output_sequences;
            }
        }

        private HashSet<Output_site_meteredroundabout> _Output_site_meteredroundabouts;

        public HashSet<Output_site_meteredroundabout> Output_site_meteredroundabouts
        {
            get
            {
                if (_Output_site_meteredroundabouts == null)
                {
                    _Output_site_meteredroundabouts = new HashSet<Output_site_meteredroundabout>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_site_meteredroundabout childEntity in Entity.Output_site_meteredroundabouts.ToList())
                        _Output_site_meteredroundabouts.Add(new Output_site_meteredroundabout(childEntity) { _Outputset = this });
                }
                return _Output_site_meteredroundabouts;
            }
        }

        private HashSet<Output_analysis_design_life> _Output_analysis_design_lifes;

        public HashSet<Output_analysis_design_life> Output_analysis_design_lifes
        {
            get
            {
                if (_Output_analysis_design_lifes == null)
                {
                    _Output_analysis_design_lifes = new HashSet<Output_analysis_design_life>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_analysis_design_life childEntity in Entity.Output_analysis_design_lifes.ToList())
                        _Output_analysis_design_lifes.Add(new Output_analysis_design_life(childEntity) { _Outputset = this });
                }
                return _Output_analysis_design_lifes;
            }
        }

        private HashSet<Output_analysis_flow_scale> _Output_analysis_flow_scales;

        public HashSet<Output_analysis_flow_scale> Output_analysis_flow_scales
        {
            get
            {
                if (_Output_analysis_flow_scales == null)
                {
                    _Output_analysis_flow_scales = new HashSet<Output_analysis_flow_scale>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_analysis_flow_scale childEntity in Entity.Output_analysis_flow_scales.ToList())
                        _Output_analysis_flow_scales.Add(new Output_analysis_flow_scale(childEntity) { _Outputset = this });
                }
                return _Output_analysis_flow_scales;
            }
        }

        private HashSet<Output_analysis_sensitivity> _Output_analysis_sensitivities;

        public HashSet<Output_analysis_sensitivity> Output_analysis_sensitivities
        {
            get
            {
                if (_Output_analysis_sensitivities == null)
                {
                    _Output_analysis_sensitivities = new HashSet<Output_analysis_sensitivity>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_analysis_sensitivity childEntity in Entity.Output_analysis_sensitivities.ToList())
                        _Output_analysis_sensitivities.Add(new Output_analysis_sensitivity(childEntity) { _Outputset = this });
                }
                return _Output_analysis_sensitivities;
            }
        }
    }
}
