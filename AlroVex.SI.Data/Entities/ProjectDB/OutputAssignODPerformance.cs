using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class OutputAssignODPerformance
    {
        public int OutputAssignODPerformance_id { get; set; }
        public int OutputAssignOD_id { get; set; }
        public float Duality_gap { get; set; }
        public int Number_routes { get; set; }
        public float Flow_total { get; set; }
        public float Flow_total_assigned { get; set; }
        public float Flow_total_fixed { get; set; }
        public float Deg_satn { get; set; }
        public float Delay_control_average { get; set; }
        public float Delay_stopline_average { get; set; }
        public float Travel_time_average { get; set; }
        public float Travel_distance_average { get; set; }
        public float Travel_speed { get; set; }
        public float Fuel_consumption_average { get; set; }
        public float Carbon_dioxide_average { get; set; }
        public float Carbon_monoxide_average { get; set; }
        public float Hydrocarbons_average { get; set; }
        public float Nox_average { get; set; }
        public float Operating_cost_average { get; set; }
        public virtual OutputAssignOD OutputAssignOD { get; set; }
        public virtual ICollection<OutputAssignODPerformanceMC> OutputAssignODPerformanceMCs { get; set; } = new HashSet<OutputAssignODPerformanceMC>();
    }
}
