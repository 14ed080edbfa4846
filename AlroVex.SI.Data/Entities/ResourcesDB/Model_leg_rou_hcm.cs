namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_leg_rou_hcm.
    /// </summary>
    public partial class Model_leg_rou_hcm
    {
        public int Entry_circ_adj { get; set; }
        public int Hcm_model { get; set; }
        public float Model_calib_factor { get; set; }
        public int Model_id { get; set; }
        public int Model_leg_rou_hcm_id { get; set; }
        public float Multi_circ_multi_entry_dominant_param_a { get; set; }
        public float Multi_circ_multi_entry_dominant_param_b { get; set; }
        public float Multi_circ_multi_entry_subdominant_param_a { get; set; }
        public float Multi_circ_multi_entry_subdominant_param_b { get; set; }
        public float Multi_circ_single_entry_param_a { get; set; }
        public float Multi_circ_single_entry_param_b { get; set; }
        public float Single_circ_multi_entry_param_a { get; set; }
        public float Single_circ_multi_entry_param_b { get; set; }
        public float Single_circ_single_entry_param_a { get; set; }
        public float Single_circ_single_entry_param_b { get; set; }
        public Model Model { get; set; }
    }
}
