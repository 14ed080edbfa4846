using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkOutput
    {
        public int NetworkOutput_id { get; set; }
        public int Analysis_method { get; set; }
        public int Analysis_method_flag { get; set; }
        public int Analysis_status { get; set; }
        public int Cycle_time_option { get; set; }
        public string GeneratedByVersion { get; set; }
        public string GeneratedTime_string { get; set; }
        public int IterationsCount { get; set; }
        public float Largest_movement_flow_scale { get; set; }
        public int NetworkCycleTime { get; set; }
        public int NetworkSummaryType { get; set; }
        public int Network_id { get; set; }
        public int? Route_id { get; set; }
        public int Selected_future_year { get; set; }
        public float Selected_parameter_scale { get; set; }
        public int Single_ccg { get; set; }
        public bool IsMultiRoutes { get; set; }
        public int? AssignScheme_id { get; set; }
        public virtual Network DBNetwork { get; set; }
        public virtual Route DBRoute { get; set; }
        public virtual AssignScheme AssignScheme { get; set; }
        public virtual ICollection<Output_network_graph_tuple> Output_network_graph_tuples { get; set; } = new HashSet<Output_network_graph_tuple>();
        public virtual ICollection<Output_network_pedestrian> Output_network_pedestrians { get; set; } = new HashSet<Output_network_pedestrian>();
        public virtual ICollection<Output_network_person> Output_network_persons { get; set; } = new HashSet<Output_network_person>();
        public virtual ICollection<Output_network_vehicle> Output_network_vehicles { get; set; } = new HashSet<Output_network_vehicle>();
        public virtual ICollection<Output_route_movement_based_person> Output_route_movement_based_persons { get; set; } = new HashSet<Output_route_movement_based_person>();
        public virtual ICollection<Output_route_movement_based_vehicle> Output_route_movement_based_vehicles { get; set; } = new HashSet<Output_route_movement_based_vehicle>();
    }
}
