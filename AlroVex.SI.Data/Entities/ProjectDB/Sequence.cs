using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sequence.
    /// </summary>
    public partial class Sequence
    {
        public int Sequence_id { get; set; }
        public float Actuated_gap_major_mov { get; set; }
        public float Actuated_gap_minor_mov { get; set; }
        public float Actuated_max_green_major_mov { get; set; }
        public float Actuated_max_green_minor_mov { get; set; }
        public int Cycle_time_option { get; set; }
        public float Eff_det_zone_len_major_mov { get; set; }
        public float Eff_det_zone_len_minor_mov { get; set; }
        public int Green_split_priority_option { get; set; }
        public bool Is_selected { get; set; }
        public bool Is_selected_for_editing { get; set; }
        public bool Is_timing_optimised_for_selected_result { get; set; }
        public int Lane_blockage_effect_option { get; set; }
        public string Name { get; set; }
        public int? NetworkCCG_id { get; set; }
        public int Optimum_cycle_time_increment { get; set; }
        public int Optimum_cycle_time_lower { get; set; }
        public bool Optimum_cycle_time_lower_user { get; set; }
        public int Optimum_cycle_time_optim_method { get; set; }
        public int Optimum_cycle_time_perf_measure { get; set; }
        public int Optimum_cycle_time_upper { get; set; }
        public int Optimum_max_green_optim_method { get; set; }
        public int Optimum_max_green_percent_increment { get; set; }
        public int Optimum_max_green_percent_lower { get; set; }
        public int Optimum_max_green_percent_upper { get; set; }
        public int Optimum_max_green_perf_measure { get; set; }
        public int Position { get; set; }
        public int Practical_cycle_rounding { get; set; }
        public int Practical_max_cycle_time { get; set; }
        public int Site_id { get; set; }
        public int Usergiven_cycle_time { get; set; }
        public int Variable_phasing_perf_measure { get; set; }
        public bool Practical_cycle_rounding_applied { get; set; }
        public int Practical_min_cycle_time { get; set; }
        public bool Practical_min_cycle_time_user { get; set; }
        public virtual NetworkCCG NetworkCCG { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<Phase> Phases { get; set; } = new HashSet<Phase>();
    }
}
