using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Site_modelsetting.
    /// </summary>
    public partial class Site_modelsetting
    {
        public int Site_modelsetting_id { get; set; }
        public string Calibration_note { get; set; }
        public int Gap_acceptance_capacity { get; set; }
        public int Gap_acceptance_capacity_opposing_ped { get; set; }
        public int Gap_acceptance_hvmethod { get; set; }
        public int Hours_per_year { get; set; }
        public bool Is_ped_cost_included { get; set; }
        public bool Is_uturn_giveway { get; set; }
        public int Los_method { get; set; }
        public int Los_target { get; set; }
        public float Major_road_turn_flow_factor { get; set; }
        public float Midblock_eff_det_zone_len { get; set; }
        public float Ped_average_income { get; set; }
        public int Ped_los_method { get; set; }
        public int Ped_los_target { get; set; }
        public float Ped_time_value_factor { get; set; }
        public int Percentile_queue { get; set; }
        public int Percentile_queue_option { get; set; }
        public int Performance_measure { get; set; }
        public bool Platoon_disp_applied { get; set; }
        public float Platoon_disp_distance_max { get; set; }
        public float Platoon_disp_distance_min { get; set; }
        public float Platoon_disp_factor_max { get; set; }
        public float Platoon_disp_factor_min { get; set; }
        public float Platoon_disp_n { get; set; }
        public float Platoon_front_factor { get; set; }
        public int Reduct_opposing_flow_rate_level { get; set; }
        public int Rou_capacity_model { get; set; }
        public bool Rou_fhwa_2000_model_applied { get; set; }
        public bool Rou_fhwa_2000_urban_compact_applied { get; set; }
        public bool Rou_hcm_2000_model_applied { get; set; }
        public bool Rou_hcm_2010_od_pattern_effects_included { get; set; }
        public bool Rou_hcm_2015_od_pattern_effects_included { get; set; }
        public int Rou_los_method { get; set; }
        public bool Rou_naasra_1986_model_applied { get; set; }
        public bool Shortlane_queue_storage_ratio_incl { get; set; }
        public int Site_id { get; set; }
        public bool Shortlane_upstream_delay_stops_included { get; set; }
        public virtual Site Site { get; set; }
    }
}
