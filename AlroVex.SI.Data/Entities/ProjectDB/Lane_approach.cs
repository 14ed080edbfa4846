using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_approach.
    /// </summary>
    public partial class Lane_approach
    {
        public int Lane_approach_id { get; set; }
        public float Arrival_flow_rate { get; set; }
        public bool Arrival_flow_rate_user { get; set; }
        public int Basic_saturation_flow { get; set; }
        public float Bike_box_length { get; set; }
        public int Buses_stopping { get; set; }
        public bool Buses_stopping_user { get; set; }
        public float Capacity_adjustment { get; set; }
        public float Delay_model_param { get; set; }
        public bool Delay_model_param_user { get; set; }
        public float Departure_headway_awsc { get; set; }
        public bool Has_bike_box { get; set; }
        public float Initial_demand_flow_rate { get; set; }
        public bool Initial_demand_flow_rate_user { get; set; }
        public float Initial_demand_vol { get; set; }
        public bool Initial_demand_vol_user { get; set; }
        public bool Is_capacity_adj_for_network { get; set; }
        public bool Is_dominant_lane { get; set; }
        public bool Is_satn_flow_estimation_applied { get; set; }
        public bool Is_sliplane_excluded_from_signal_analysis { get; set; }
        public bool Is_sliplane_included_in_entry_lane_count { get; set; }
        public int Lane_id { get; set; }
        public int Parking_manoeuvres { get; set; }
        public bool Parking_manoeuvres_user { get; set; }
        public float Satn_flow_factor_gp1 { get; set; }
        public float Satn_flow_factor_gp2 { get; set; }
        public float Saturation_flow_rate { get; set; }
        public bool Saturation_flow_rate_user { get; set; }
        public float Saturation_speed { get; set; }
        public bool Saturation_speed_user { get; set; }
        public float Shortlane_capacity_factor { get; set; }
        public int Shortlane_capacity_option { get; set; }
        public bool Shortlane_green_constraint { get; set; }
        public int Slip_control_type { get; set; }
        public float Slip_min_departure_per_cycle { get; set; }
        public float Utilisation { get; set; }
        public bool Utilisation_user { get; set; }
        public virtual Lane Lane { get; set; }
        public virtual ICollection<Lane_approach_mc> Lane_approach_mcs { get; set; } = new HashSet<Lane_approach_mc>();
        public virtual ICollection<Lane_approach_movement> Lane_approach_movements { get; set; } = new HashSet<Lane_approach_movement>();
    }
}
