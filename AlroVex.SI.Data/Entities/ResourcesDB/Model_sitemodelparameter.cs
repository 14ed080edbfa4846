namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_sitemodelparameter.
    /// </summary>
    public partial class Model_sitemodelparameter
    {
        public float BUSPAR_a { get; set; }
        public float BUSPAR_b { get; set; }
        public float Down_SL_Full_Util { get; set; }
        public float Down_SL_Min_Len { get; set; }
        public float Down_SL_Mod_Par { get; set; }
        public float Down_SL_Rho_Min { get; set; }
        public float Gradient_adjustment_through_a { get; set; }
        public float Gradient_adjustment_through_b { get; set; }
        public float Gradient_adjustment_turn_a { get; set; }
        public float Gradient_adjustment_turn_b { get; set; }
        public bool Is_RQSA_applied { get; set; }
        public bool Is_geometric_delay_excluded { get; set; }
        public bool Is_hcm_delay_formula_applied { get; set; }
        public bool Is_hcm_queue_formula_applied { get; set; }
        public float Lane_width_adj_a { get; set; }
        public float Lane_width_adj_b { get; set; }
        public float Lane_width_adj_c { get; set; }
        public float Lane_width_adj_d { get; set; }
        public float Lane_width_adj_e { get; set; }
        public float Lane_width_adj_f { get; set; }
        public float Min_prob_blockage { get; set; }
        public int Model_id { get; set; }
        public int Model_sitemodelparameter_id { get; set; }
        public float PEDPAR_a { get; set; }
        public float PEDPAR_b { get; set; }
        public float PRKPAR_a { get; set; }
        public float PRKPAR_b { get; set; }
        public float RQSA_lane_len_lowerbound { get; set; }
        public float RQSA_reduction { get; set; }
        public float STOPP { get; set; }
        public float STOPP_min_delay { get; set; }
        public float STOPP_min_fuelemi { get; set; }
        public float STOPP_min_queue { get; set; }
        public float STOPP_min_stops { get; set; }
        public int STRTAP { get; set; }
        public float Satn_speed_factor { get; set; }
        public float TRDFP_a { get; set; }
        public float TRDFP_b { get; set; }
        public float TRDFP_c { get; set; }
        public float Weight_delay_peds { get; set; }
        public float Weight_delay_veh { get; set; }
        public float Weight_queue_peds { get; set; }
        public float Weight_queue_veh { get; set; }
        public float Weight_stop_peds { get; set; }
        public float Weight_stop_veh { get; set; }
        public Model Model { get; set; }
    }
}
