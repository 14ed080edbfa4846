using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkOutput : EntityWrapper<AlroVex.SI.Entities.ProjectDB.NetworkOutput>
    {
        public NetworkOutput()
            : this(null)
        {
        }

        public NetworkOutput(AlroVex.SI.Entities.ProjectDB.NetworkOutput entity)
            : base(entity)
        {
        }

        public int Analysis_method { get => Entity.Analysis_method; set => Set(Entity.Analysis_method, value, v => Entity.Analysis_method = v, nameof(Analysis_method)); }
        public int Cycle_time_option { get => Entity.Cycle_time_option; set => Set(Entity.Cycle_time_option, value, v => Entity.Cycle_time_option = v, nameof(Cycle_time_option)); }
        public string GeneratedByVersion { get => Entity.GeneratedByVersion; set => Set(Entity.GeneratedByVersion, value, v => Entity.GeneratedByVersion = v, nameof(GeneratedByVersion)); }
        public int IterationsCount { get => Entity.IterationsCount; set => Set(Entity.IterationsCount, value, v => Entity.IterationsCount = v, nameof(IterationsCount)); }
        public float Largest_movement_flow_scale { get => Entity.Largest_movement_flow_scale; set => Set(Entity.Largest_movement_flow_scale, value, v => Entity.Largest_movement_flow_scale = v, nameof(Largest_movement_flow_scale)); }
        public int NetworkCycleTime { get => Entity.NetworkCycleTime; set => Set(Entity.NetworkCycleTime, value, v => Entity.NetworkCycleTime = v, nameof(NetworkCycleTime)); }
        public int Selected_future_year { get => Entity.Selected_future_year; set => Set(Entity.Selected_future_year, value, v => Entity.Selected_future_year = v, nameof(Selected_future_year)); }
        public float Selected_parameter_scale { get => Entity.Selected_parameter_scale; set => Set(Entity.Selected_parameter_scale, value, v => Entity.Selected_parameter_scale = v, nameof(Selected_parameter_scale)); }
        public int Single_ccg { get => Entity.Single_ccg; set => Set(Entity.Single_ccg, value, v => Entity.Single_ccg = v, nameof(Single_ccg)); }
        public int NetworkOutput_id { get => Entity.NetworkOutput_id; set => Set(Entity.NetworkOutput_id, value, v => Entity.NetworkOutput_id = v, nameof(NetworkOutput_id)); }
        public int Analysis_method_flag { get => Entity.Analysis_method_flag; set => Set(Entity.Analysis_method_flag, value, v => Entity.Analysis_method_flag = v, nameof(Analysis_method_flag)); }
        public int Analysis_status { get => Entity.Analysis_status; set => Set(Entity.Analysis_status, value, v => Entity.Analysis_status = v, nameof(Analysis_status)); }
        public string GeneratedTime_string { get => Entity.GeneratedTime_string; set => Set(Entity.GeneratedTime_string, value, v => Entity.GeneratedTime_string = v, nameof(GeneratedTime_string)); }
        public int NetworkSummaryType { get => Entity.NetworkSummaryType; set => Set(Entity.NetworkSummaryType, value, v => Entity.NetworkSummaryType = v, nameof(NetworkSummaryType)); }
        public int Network_id { get => Entity.Network_id; set => Set(Entity.Network_id, value, v => Entity.Network_id = v, nameof(Network_id)); }
        public int? Route_id { get => Entity.Route_id; set => Set(Entity.Route_id, value, v => Entity.Route_id = v, nameof(Route_id)); }
        public bool IsMultiRoutes { get => Entity.IsMultiRoutes; set => Set(Entity.IsMultiRoutes, value, v => Entity.IsMultiRoutes = v, nameof(IsMultiRoutes)); }
        public int? AssignScheme_id { get => Entity.AssignScheme_id; set => Set(Entity.AssignScheme_id, value, v => Entity.AssignScheme_id = v, nameof(AssignScheme_id)); }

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
                    _DBNetwork.Entity.NetworkOutputs.Remove(Entity);
                    _DBNetwork.NetworkOutputs.Remove(this);
                }
                _DBNetwork = value;
                Entity.DBNetwork = value?.Entity;
                if (value != null)
                {
                    value.NetworkOutputs.Add(this);
                    if (!value.Entity.NetworkOutputs.Contains(Entity))
                        value.Entity.NetworkOutputs.Add(Entity);
                }
                SendPropertyChanged(nameof(DBNetwork));
            }
        }

        private HashSet<Output_network_graph_tuple> _Output_network_graph_tuples;

        public HashSet<Output_network_graph_tuple> Output_network_graph_tuples
        {
            get
            {
                if (_Output_network_graph_tuples == null)
                {
                    _Output_network_graph_tuples = new HashSet<Output_network_graph_tuple>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_network_graph_tuple childEntity in Entity.Output_network_graph_tuples.ToList())
                        _Output_network_graph_tuples.Add(new Output_network_graph_tuple(childEntity) { _NetworkOutput = this });
                }
                return _Output_network_graph_tuples;
            }
        }

        private HashSet<Output_network_pedestrian> _Output_network_pedestrians;

        public HashSet<Output_network_pedestrian> Output_network_pedestrians
        {
            get
            {
                if (_Output_network_pedestrians == null)
                {
                    _Output_network_pedestrians = new HashSet<Output_network_pedestrian>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_network_pedestrian childEntity in Entity.Output_network_pedestrians.ToList())
                        _Output_network_pedestrians.Add(new Output_network_pedestrian(childEntity) { _NetworkOutput = this });
                }
                return _Output_network_pedestrians;
            }
        }

        private HashSet<Output_network_person> _Output_network_persons;

        public HashSet<Output_network_person> Output_network_persons
        {
            get
            {
                if (_Output_network_persons == null)
                {
                    _Output_network_persons = new HashSet<Output_network_person>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_network_person childEntity in Entity.Output_network_persons.ToList())
                        _Output_network_persons.Add(new Output_network_person(childEntity) { _NetworkOutput = this });
                }
                return _Output_network_persons;
            }
        }

        private HashSet<Output_network_vehicle> _Output_network_vehicles;

        public HashSet<Output_network_vehicle> Output_network_vehicles
        {
            get
            {
                if (_Output_network_vehicles == null)
                {
                    _Output_network_vehicles = new HashSet<Output_network_vehicle>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_network_vehicle childEntity in Entity.Output_network_vehicles.ToList())
                        _Output_network_vehicles.Add(new Output_network_vehicle(childEntity) { _NetworkOutput = this });
                }
                return _Output_network_vehicles;
            }
        }

        private HashSet<Output_route_movement_based_person> _Output_route_movement_based_persons;

        public HashSet<Output_route_movement_based_person> Output_route_movement_based_persons
        {
            get
            {
                if (_Output_route_movement_based_persons == null)
                {
                    _Output_route_movement_based_persons = new HashSet<Output_route_movement_based_person>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person childEntity in Entity.Output_route_movement_based_persons.ToList())
                        _Output_route_movement_based_persons.Add(new Output_route_movement_based_person(childEntity) { _NetworkOutput = this });
                }
                return _Output_route_movement_based_persons;
            }
        }

        private HashSet<Output_route_movement_based_vehicle> _Output_route_movement_based_vehicles;

        public HashSet<Output_route_movement_based_vehicle> Output_route_movement_based_vehicles
        {
            get
            {
                if (_Output_route_movement_based_vehicles == null)
                {
                    _Output_route_movement_based_vehicles = new HashSet<Output_route_movement_based_vehicle>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle childEntity in Entity.Output_route_movement_based_vehicles.ToList())
                        _Output_route_movement_based_vehicles.Add(new Output_route_movement_based_vehicle(childEntity) { _NetworkOutput = this });
                }
                return _Output_route_movement_based_vehicles;
            }
        }
    }
}
