using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Leg_roundabout.
    /// </summary>
    public partial class Leg_roundabout
    {
        public int Leg_roundabout_id { get; set; }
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
        public bool Is_controlling { get; set; }
        public bool Is_giveway_to_nearest_only { get; set; }
        public bool Is_metered { get; set; }
        public bool Is_raindrop_design { get; set; }
        public bool Is_turbo_island { get; set; }
        public float Island_diameter { get; set; }
        public int Leg_id { get; set; }
        public int Num_circulating_lanes { get; set; }
        public int Num_downstream_circulating_lanes { get; set; }
        public bool Num_downstream_circulating_lanes_user { get; set; }
        public virtual Leg Leg { get; set; }
        public virtual ICollection<Leg_rou_hcm> Leg_rou_hcms { get; set; } = new HashSet<Leg_rou_hcm>();
    }
}
