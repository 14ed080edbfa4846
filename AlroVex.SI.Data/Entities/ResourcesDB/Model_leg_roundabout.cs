namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_leg_roundabout.
    /// </summary>
    public partial class Model_leg_roundabout
    {
        public float App_half_width { get; set; }
        public float Capacity_at_zero_flow { get; set; }
        public bool Capacity_at_zero_flow_user { get; set; }
        public bool Circulating_transition_line { get; set; }
        public float Circulating_width { get; set; }
        public float Dominantlane_totalvolume_percent_greatertwolanes { get; set; }
        public bool Dominantlane_totalvolume_percent_greatertwolanes_user { get; set; }
        public float Dominantlane_totalvolume_percent_twolanes { get; set; }
        public bool Dominantlane_totalvolume_percent_twolanes_user { get; set; }
        public float Entry_angle { get; set; }
        public int Entry_circ_adj { get; set; }
        public bool Entry_circ_adj_user { get; set; }
        public float Entry_radius { get; set; }
        public bool Entry_radius_user { get; set; }
        public float Environment_factor { get; set; }
        public bool Environment_factor_user { get; set; }
        public float Flare_length { get; set; }
        public bool Grade_separated { get; set; }
        public float Inscribed_diameter { get; set; }
        public bool Inscribed_diameter_user { get; set; }
        public bool Is_giveway_to_nearest_only { get; set; }
        public bool Is_raindrop_design { get; set; }
        public bool Is_turbo_island { get; set; }
        public float Island_diameter { get; set; }
        public int Model_id { get; set; }
        public int Model_leg_roundabout_id { get; set; }
        public int Num_circulating_lanes { get; set; }
        public int Num_downstream_circulating_lanes { get; set; }
        public bool Num_downstream_circulating_lanes_user { get; set; }
        public int Num_entry_lanes { get; set; }
        public Model Model { get; set; }
    }
}
