using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Movement_class.
    /// </summary>
    public partial class Movement_class
    {
        public int Movement_class_id { get; set; }
        public float Accel_rate_factor { get; set; }
        public int Applicable_AFE_model { get; set; }
        public float Average_income { get; set; }
        public int Base_class { get; set; }
        public float Co2_to_fuel_ratio { get; set; }
        public int Cost_method { get; set; }
        public float Decel_rate_factor { get; set; }
        public string Description { get; set; }
        public string Description_resourcekey { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public string Display_id { get; set; }
        public string Display_id_resourcekey { get; set; }
        public float Fuel_pump_price { get; set; }
        public float Gap_acceptance_factor_midblock_zebra { get; set; }
        public float Gap_acceptance_factor_sliplane_zebra { get; set; }
        public bool Is_cost_included { get; set; }
        public bool Is_emissions_included { get; set; }
        public bool Is_fuel_consumption_included { get; set; }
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
        public string Name { get; set; }
        public string Name_resourcekey { get; set; }
        public float Pc_equivalent { get; set; }
        public int Position_in_separate_volumesummary { get; set; }
        public int Position_in_total_volumesummary { get; set; }
        public float Queue_space { get; set; }
        public float Resource_cost_factor { get; set; }
        public float Restricted_turn_factor { get; set; }
        public float Run_cost_fuel_ratio { get; set; }
        public int Site_id { get; set; }
        public float Time_value_factor { get; set; }
        public float Vehicle_length { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<Lane_approach_mc> Lane_approach_mcs { get; set; } = new HashSet<Lane_approach_mc>();
        public virtual ICollection<Lane_approach_movement_mc> Lane_approach_movement_mcs { get; set; } = new HashSet<Lane_approach_movement_mc>();
        public virtual ICollection<Lane_exit_mc> Lane_exit_mcs { get; set; } = new HashSet<Lane_exit_mc>();
        public virtual ICollection<Lane_movement_mc> Lane_movement_mcs { get; set; } = new HashSet<Lane_movement_mc>();
        public virtual ICollection<Lane_segment_mc> Lane_segment_mcs { get; set; } = new HashSet<Lane_segment_mc>();
        public virtual ICollection<Mc_accel_param> Mc_accel_params { get; set; } = new HashSet<Mc_accel_param>();
        public virtual ICollection<Mc_decel_param> Mc_decel_params { get; set; } = new HashSet<Mc_decel_param>();
        public virtual ICollection<Mc_fuel_emission> Mc_fuel_emissions { get; set; } = new HashSet<Mc_fuel_emission>();
        public virtual ICollection<Mc_merge_param> Mc_merge_params { get; set; } = new HashSet<Mc_merge_param>();
        public virtual ICollection<Movement_vehicle_od_mc> Movement_vehicle_od_mcs { get; set; } = new HashSet<Movement_vehicle_od_mc>();
    }
}
