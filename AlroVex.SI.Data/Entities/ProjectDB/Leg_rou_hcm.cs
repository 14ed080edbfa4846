using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Leg_rou_hcm.
    /// </summary>
    public partial class Leg_rou_hcm
    {
        public int Leg_rou_hcm_id { get; set; }
        public int Entry_circ_adj { get; set; }
        public int Hcm_model { get; set; }
        public int Leg_roundabout_id { get; set; }
        public float Model_calib_factor { get; set; }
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
        public virtual Leg_roundabout Leg_roundabout { get; set; }
    }
}
