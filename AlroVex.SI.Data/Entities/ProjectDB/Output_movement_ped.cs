using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_movement_ped
    {
        public int Output_movement_ped_id { get; set; }
        public float Capacity_mov { get; set; }
        public float Crossing_dist { get; set; }
        public bool Crossing_dist_user_spec { get; set; }
        public float Deg_satn { get; set; }
        public float Delay_control_average { get; set; }
        public float Delay_control_total { get; set; }
        public float Demand_flow_total { get; set; }
        public int Green_periods { get; set; }
        public int Level_of_service { get; set; }
        public float Operating_cost_rate { get; set; }
        public float Operating_cost_total { get; set; }
        public int Origin { get; set; }
        public int Outputset_id { get; set; }
        public float Performance_index { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public bool Practical_degree_of_saturation_user_spec { get; set; }
        public float Proportion_queued { get; set; }
        public float Queue_dist_maxback_mean { get; set; }
        public float Queue_maxback_mean { get; set; }
        public int Stage_no { get; set; }
        public float Stop_rate { get; set; }
        public float Stops_total { get; set; }
        public float Travel_distance_average { get; set; }
        public float Travel_distance_total { get; set; }
        public float Travel_speed { get; set; }
        public float Travel_time_average { get; set; }
        public float Travel_time_total { get; set; }
        public int Type { get; set; }
        public float Demand_flow_total_adj { get; set; }
        public virtual Outputset Outputset { get; set; }
        public virtual ICollection<Output_movement_ped_gp> Output_movement_ped_gps { get; set; } = new HashSet<Output_movement_ped_gp>();
    }
}
