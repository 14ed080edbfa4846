using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_site_pedestrian_annual
    {
        public int Output_site_pedestrian_annual_id { get; set; }
        public float Delay_control_total { get; set; }
        public float Demand_flow_total { get; set; }
        public float Operating_cost_total { get; set; }
        public int Outputset_id { get; set; }
        public float Stops_total { get; set; }
        public float Travel_distance_total { get; set; }
        public float Travel_time_total { get; set; }
        public bool IsMarkedForDeletion { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
