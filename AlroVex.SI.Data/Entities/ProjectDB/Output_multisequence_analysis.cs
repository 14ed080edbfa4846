using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_multisequence_analysis
    {
        public int Output_multisequence_analysis_id { get; set; }
        public float Capacity_effective { get; set; }
        public float Carbon_dioxide_total { get; set; }
        public float Carbon_monoxide_total { get; set; }
        public float Cycle_time { get; set; }
        public float Deg_satn { get; set; }
        public float Delay_control_average { get; set; }
        public float Fuel_consumption_total { get; set; }
        public float Hydrocarbons_total { get; set; }
        public float Nox_total { get; set; }
        public float Operating_cost_total { get; set; }
        public int Outputset_id { get; set; }
        public float Performance_index { get; set; }
        public float Practical_spare_capacity { get; set; }
        public float Queue_dist_maxback_percentile { get; set; }
        public float Queue_maxback_percentile { get; set; }
        public int Seq_position { get; set; }
        public float SpeedEfficiency { get; set; }
        public float Stop_rate { get; set; }
        public float Travel_speed { get; set; }
        public virtual Outputset Outputset { get; set; }
        public virtual ICollection<Output_multisequence_phase> Output_multisequence_phases { get; set; } = new HashSet<Output_multisequence_phase>();
    }
}
