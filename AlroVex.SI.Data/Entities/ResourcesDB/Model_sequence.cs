namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_sequence.
    /// </summary>
    public partial class Model_sequence
    {
        public float Actuated_gap_major_mov { get; set; }
        public float Actuated_gap_minor_mov { get; set; }
        public float Actuated_max_green_major_mov { get; set; }
        public float Actuated_max_green_minor_mov { get; set; }
        public float Eff_det_zone_len_major_mov { get; set; }
        public float Eff_det_zone_len_minor_mov { get; set; }
        public int Green_split_priority_option { get; set; }
        public int Lane_blockage_effect_option { get; set; }
        public int Model_id { get; set; }
        public int Model_sequence_id { get; set; }
        public int Optimum_cycle_time_increment { get; set; }
        public int Optimum_cycle_time_lower { get; set; }
        public bool Optimum_cycle_time_lower_user { get; set; }
        public int Optimum_cycle_time_upper { get; set; }
        public int Optimum_max_green_percent_increment { get; set; }
        public int Optimum_max_green_percent_lower { get; set; }
        public int Optimum_max_green_percent_upper { get; set; }
        public int Practical_cycle_rounding { get; set; }
        public float Practical_max_cycle_time { get; set; }
        public int Sitetype { get; set; }
        public float Usergiven_cycle_time { get; set; }
        public Model Model { get; set; }
    }
}
