using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_site_person_mc
    {
        public int Output_site_person_mc_id { get; set; }
        public float Arrival_flow_total { get; set; }
        public float Delay_control_average { get; set; }
        public float Delay_control_average_worstmov { get; set; }
        public float Delay_control_total { get; set; }
        public float Demand_flow_total { get; set; }
        public int MC_class { get; set; }
        public float Operating_cost_rate { get; set; }
        public float Operating_cost_total { get; set; }
        public int Output_site_person_id { get; set; }
        public float Performance_index { get; set; }
        public float Proportion_queued { get; set; }
        public float Stop_rate { get; set; }
        public float Stops_total { get; set; }
        public float Travel_distance_average { get; set; }
        public float Travel_distance_total { get; set; }
        public float Travel_speed { get; set; }
        public float Travel_time_average { get; set; }
        public float Travel_time_total { get; set; }
        public virtual Output_site_person Output_site_person { get; set; }
    }
}
