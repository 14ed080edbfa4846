using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_site_pedestrian
    {
        public int Output_site_pedestrian_id { get; set; }
        public float Deg_satn { get; set; }
        public float Delay_control_average { get; set; }
        public float Delay_control_average_worstmov { get; set; }
        public float Delay_control_total { get; set; }
        public float Demand_flow_total { get; set; }
        public int Level_of_service { get; set; }
        public int Level_of_service_worstmov { get; set; }
        public float Operating_cost_rate { get; set; }
        public float Operating_cost_total { get; set; }
        public int Outputset_id { get; set; }
        public float Performance_index { get; set; }
        public float Proportion_queued { get; set; }
        public float Queue_dist_maxback_mean { get; set; }
        public float Queue_maxback_mean { get; set; }
        public float Stop_rate { get; set; }
        public float Stops_total { get; set; }
        public float Travel_distance_average { get; set; }
        public float Travel_distance_total { get; set; }
        public float Travel_speed { get; set; }
        public float Travel_time_average { get; set; }
        public float Travel_time_total { get; set; }
        public bool IsMarkedForDeletion { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
