namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_movement_class.
    /// </summary>
    public partial class Model_movement_class
    {
        public float Accel_rate_factor { get; set; }
        public int Applicable_AFE_model { get; set; }
        public float Approach_speed { get; set; }
        public float Approach_speed_freeway { get; set; }
        public float Approach_speed_ramp { get; set; }
        public float Arrival_percentage { get; set; }
        public int Arrival_type { get; set; }
        public float Average_income { get; set; }
        public int Base_class { get; set; }
        public float Co2_to_fuel_ratio { get; set; }
        public int Coordination_type { get; set; }
        public int Cost_method { get; set; }
        public float Decel_rate_factor { get; set; }
        public string Description { get; set; }
        public string Description_resourcekey { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public string Display_id { get; set; }
        public string Display_id_resourcekey { get; set; }
        public float End_gain { get; set; }
        public float Exit_speed { get; set; }
        public float Exit_speed_freeway { get; set; }
        public float Exit_speed_ramp { get; set; }
        public float Extra_midblock_delay { get; set; }
        public float Fuel_pump_price { get; set; }
        public bool Has_extra_midblock_delay { get; set; }
        public bool Is_autoimported { get; set; }
        public bool Is_autoimported_editable { get; set; }
        public bool Is_cost_included { get; set; }
        public bool Is_emissions_included { get; set; }
        public bool Is_fuel_consumption_included { get; set; }
        public bool Is_high_priority { get; set; }
        public bool Is_included { get; set; }
        public bool Is_included_editable { get; set; }
        public bool Is_userclass { get; set; }
        public float LowerLimitOfSpeedEfficiency { get; set; }
        public int MC_class { get; set; }
        public float Mass { get; set; }
        public float Max_accel_rate { get; set; }
        public float Max_decel_rate { get; set; }
        public float Max_grade { get; set; }
        public float Max_power { get; set; }
        public float Max_speed { get; set; }
        public float Maximum_green_time { get; set; }
        public bool Maximum_green_time_user { get; set; }
        public float Minimum_green_time { get; set; }
        public bool Minimum_green_time_user { get; set; }
        public int Model_id { get; set; }
        public int Model_movement_class_id { get; set; }
        public string Name { get; set; }
        public string Name_resourcekey { get; set; }
        public float Negotiation_speed { get; set; }
        public bool Negotiation_speed_user { get; set; }
        public float Occupancy { get; set; }
        public float Pc_equivalent { get; set; }
        public int Phase_actuation_option { get; set; }
        public float Phase_actuation_percent { get; set; }
        public int Position_in_separate_volumesummary { get; set; }
        public int Position_in_total_volumesummary { get; set; }
        public float Queue_space { get; set; }
        public float Resource_cost_factor { get; set; }
        public float Restricted_turn_factor { get; set; }
        public float Run_cost_fuel_ratio { get; set; }
        public float Start_loss { get; set; }
        public float Stopline_travel_time { get; set; }
        public bool Stopline_travel_time_user { get; set; }
        public float Time_value_factor { get; set; }
        public float Vehicle_length { get; set; }
        public float Volume { get; set; }
        public Model Model { get; set; }
    }
}
