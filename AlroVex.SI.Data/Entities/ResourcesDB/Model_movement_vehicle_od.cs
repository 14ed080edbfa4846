namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_movement_vehicle_od.
    /// </summary>
    public partial class Model_movement_vehicle_od
    {
        public float Approach_distance { get; set; }
        public bool Approach_distance_user { get; set; }
        public float Arrival_percentage { get; set; }
        public int Arrival_type { get; set; }
        public int Coordination_type { get; set; }
        public float Early_cutoff { get; set; }
        public int End_gain { get; set; }
        public float Exit_distance { get; set; }
        public bool Exit_distance_user { get; set; }
        public float Extra_midblock_delay { get; set; }
        public float Flow_scale { get; set; }
        public float Growth_rate { get; set; }
        public bool Has_extra_midblock_delay { get; set; }
        public bool Hook_turn { get; set; }
        public bool Is_early_cutoff { get; set; }
        public bool Is_high_priority { get; set; }
        public bool Is_late_release { get; set; }
        public float Late_release { get; set; }
        public int Model_id { get; set; }
        public int Model_movement_vehicle_od_id { get; set; }
        public float Negotiation_distance { get; set; }
        public bool Negotiation_distance_user { get; set; }
        public float Negotiation_radius { get; set; }
        public int Negotiation_radius_option { get; set; }
        public bool Non_actuated { get; set; }
        public float Opposing_ped_effect_critical_gap { get; set; }
        public float Opposing_ped_effect_followup_headway { get; set; }
        public int Opposing_ped_effect_option { get; set; }
        public int Opposing_ped_effect_option_signals { get; set; }
        public float Opposing_ped_effect_start_loss { get; set; }
        public float Peak_flow_factor { get; set; }
        public int Phase_actuation_option { get; set; }
        public float Phase_actuation_percent { get; set; }
        public int Start_loss { get; set; }
        public int Stopline_travel_time { get; set; }
        public bool Stopline_travel_time_user { get; set; }
        public float Turn_radius { get; set; }
        public int Turn_veh_effect_option { get; set; }
        public float Zebra_ped_critical_gap { get; set; }
        public float Zebra_ped_followup_headway { get; set; }
        public int Zebra_ped_gap_acceptance_option { get; set; }
        public float Zebra_ped_minimum_departures { get; set; }
        public Model Model { get; set; }
    }
}
