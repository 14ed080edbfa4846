using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The model settings of a site: capacity and delay models, queue percentile, platoon dispersion, costs and hours per year.
    /// </summary>
    public partial class Site_modelsetting : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Site_modelsetting>
    {
        public Site_modelsetting()
            : this(null)
        {
        }

        public Site_modelsetting(AlroVex.SI.Entities.ProjectDB.Site_modelsetting entity)
            : base(entity)
        {
        }

        public bool Is_ped_cost_included { get => Entity.Is_ped_cost_included; set => Set(Entity.Is_ped_cost_included, value, v => Entity.Is_ped_cost_included = v, nameof(Is_ped_cost_included)); }
        public float Ped_average_income { get => Entity.Ped_average_income; set => Set(Entity.Ped_average_income, value, v => Entity.Ped_average_income = v, nameof(Ped_average_income)); }
        public float Ped_time_value_factor { get => Entity.Ped_time_value_factor; set => Set(Entity.Ped_time_value_factor, value, v => Entity.Ped_time_value_factor = v, nameof(Ped_time_value_factor)); }
        public float Platoon_disp_distance_max { get => Entity.Platoon_disp_distance_max; set => Set(Entity.Platoon_disp_distance_max, value, v => Entity.Platoon_disp_distance_max = v, nameof(Platoon_disp_distance_max)); }
        public float Platoon_disp_distance_min { get => Entity.Platoon_disp_distance_min; set => Set(Entity.Platoon_disp_distance_min, value, v => Entity.Platoon_disp_distance_min = v, nameof(Platoon_disp_distance_min)); }
        public float Platoon_disp_factor_max { get => Entity.Platoon_disp_factor_max; set => Set(Entity.Platoon_disp_factor_max, value, v => Entity.Platoon_disp_factor_max = v, nameof(Platoon_disp_factor_max)); }
        public float Platoon_disp_factor_min { get => Entity.Platoon_disp_factor_min; set => Set(Entity.Platoon_disp_factor_min, value, v => Entity.Platoon_disp_factor_min = v, nameof(Platoon_disp_factor_min)); }
        public float Platoon_disp_n { get => Entity.Platoon_disp_n; set => Set(Entity.Platoon_disp_n, value, v => Entity.Platoon_disp_n = v, nameof(Platoon_disp_n)); }
        public float Platoon_front_factor { get => Entity.Platoon_front_factor; set => Set(Entity.Platoon_front_factor, value, v => Entity.Platoon_front_factor = v, nameof(Platoon_front_factor)); }
        public int Rou_capacity_model { get => Entity.Rou_capacity_model; set => Set(Entity.Rou_capacity_model, value, v => Entity.Rou_capacity_model = v, nameof(Rou_capacity_model)); }
        public bool Shortlane_upstream_delay_stops_included { get => Entity.Shortlane_upstream_delay_stops_included; set => Set(Entity.Shortlane_upstream_delay_stops_included, value, v => Entity.Shortlane_upstream_delay_stops_included = v, nameof(Shortlane_upstream_delay_stops_included)); }
        public int Percentile_queue { get => Entity.Percentile_queue; set => Set(Entity.Percentile_queue, value, v => Entity.Percentile_queue = v, nameof(Percentile_queue)); }
        public int Percentile_queue_option { get => Entity.Percentile_queue_option; set => Set(Entity.Percentile_queue_option, value, v => Entity.Percentile_queue_option = v, nameof(Percentile_queue_option)); }
        public int Hours_per_year { get => Entity.Hours_per_year; set => Set(Entity.Hours_per_year, value, v => Entity.Hours_per_year = v, nameof(Hours_per_year)); }

        internal Site _Site;

        /// <summary>
        /// The percentile of the back of queue used by the calculations.
        /// </summary>
        public int PercentileQueueForCalculation
        {
            get { return Percentile_queue; }
        }

        /// <summary>
        /// True when the level of service is worked out from delays, not from the degree of
        /// saturation.
        /// </summary>
        public bool isLOSMethodDelayBased
        {
            get { return (enumSILOSMethods)Los_method != enumSILOSMethods.DegreeOfSaturation; }
        }

        /// <summary>
        /// The name of the roundabout capacity model (the US models name the standard model
        /// otherwise; the HCM model says whether its extended form applies).
        /// </summary>
        public string stringRouCapacityModel
        {
            get
            {
                switch (Rou_capacity_model)
                {
                    case 0:
                        return SIResourceManager.GetStringResource(_Site?.Model != null && _Site.Model.Is_UM_US_Model ? "dialogtextAMSRoundaboutCapacityMethodAlternate_0" : "dialogtextAMSRoundaboutCapacityMethod_0");
                    case 1:
                        return SIResourceManager.GetStringResource("dialogtextAMSRoundaboutCapacityMethod_1");
                    case 2:
                        return SIResourceManager.GetStringResource(Is_hcm6_extended_applied ? "dialogtextAMSRoundaboutCapacityMethod_2x" : "dialogtextAMSRoundaboutCapacityMethod_2");
                    default:
                        return string.Empty;
                }
            }
        }

        public string stringRouLOSMethod
        {
            get { return SIResourceManager.GetStringResource("enumSIRoundaboutLOSMethods_" + Rou_los_method); }
        }

        /// <summary>
        /// After the roundabout capacity model changed: the movements take the model's
        /// gap-acceptance values again.
        /// </summary>
        public void ChangeGapAccCapacityModelParameters()
        {
            if (_Site == null)
                return;
            foreach (Leg leg in _Site.Legs)
                leg.ResetGapAcceptanceData();
        }

        /// <summary>
        /// Gives the pedestrian cost values the model's values again.
        /// </summary>
        public void ResetToDefaultsForPedCost()
        {
            ParameterCopier.Copy(_Site?.Model?.ModelSiteModelSetting, this, nameof(Ped_average_income), nameof(Ped_time_value_factor));
        }
        public string Calibration_note { get => Entity.Calibration_note; set => Set(Entity.Calibration_note, value, v => Entity.Calibration_note = v, nameof(Calibration_note)); }
        public int Gap_acceptance_capacity { get => Entity.Gap_acceptance_capacity; set => Set(Entity.Gap_acceptance_capacity, value, v => Entity.Gap_acceptance_capacity = v, nameof(Gap_acceptance_capacity)); }
        public int Los_method { get => Entity.Los_method; set => Set(Entity.Los_method, value, v => Entity.Los_method = v, nameof(Los_method)); }
        public int Los_target { get => Entity.Los_target; set => Set(Entity.Los_target, value, v => Entity.Los_target = v, nameof(Los_target)); }
        public float Major_road_turn_flow_factor { get => Entity.Major_road_turn_flow_factor; set => Set(Entity.Major_road_turn_flow_factor, value, v => Entity.Major_road_turn_flow_factor = v, nameof(Major_road_turn_flow_factor)); }
        public float Midblock_eff_det_zone_len { get => Entity.Midblock_eff_det_zone_len; set => Set(Entity.Midblock_eff_det_zone_len, value, v => Entity.Midblock_eff_det_zone_len = v, nameof(Midblock_eff_det_zone_len)); }
        public int Ped_los_method { get => Entity.Ped_los_method; set => Set(Entity.Ped_los_method, value, v => Entity.Ped_los_method = v, nameof(Ped_los_method)); }
        public int Ped_los_target { get => Entity.Ped_los_target; set => Set(Entity.Ped_los_target, value, v => Entity.Ped_los_target = v, nameof(Ped_los_target)); }
        public int Performance_measure { get => Entity.Performance_measure; set => Set(Entity.Performance_measure, value, v => Entity.Performance_measure = v, nameof(Performance_measure)); }
        public int Reduct_opposing_flow_rate_level { get => Entity.Reduct_opposing_flow_rate_level; set => Set(Entity.Reduct_opposing_flow_rate_level, value, v => Entity.Reduct_opposing_flow_rate_level = v, nameof(Reduct_opposing_flow_rate_level)); }
        public bool Rou_fhwa_2000_model_applied { get => Entity.Rou_fhwa_2000_model_applied; set => Set(Entity.Rou_fhwa_2000_model_applied, value, v => Entity.Rou_fhwa_2000_model_applied = v, nameof(Rou_fhwa_2000_model_applied)); }
        public bool Rou_hcm_2000_model_applied { get => Entity.Rou_hcm_2000_model_applied; set => Set(Entity.Rou_hcm_2000_model_applied, value, v => Entity.Rou_hcm_2000_model_applied = v, nameof(Rou_hcm_2000_model_applied)); }
        public bool Rou_hcm_2010_od_pattern_effects_included { get => Entity.Rou_hcm_2010_od_pattern_effects_included; set => Set(Entity.Rou_hcm_2010_od_pattern_effects_included, value, v => Entity.Rou_hcm_2010_od_pattern_effects_included = v, nameof(Rou_hcm_2010_od_pattern_effects_included)); }
        public bool Rou_hcm_2015_od_pattern_effects_included { get => Entity.Rou_hcm_2015_od_pattern_effects_included; set => Set(Entity.Rou_hcm_2015_od_pattern_effects_included, value, v => Entity.Rou_hcm_2015_od_pattern_effects_included = v, nameof(Rou_hcm_2015_od_pattern_effects_included)); }
        public bool Rou_naasra_1986_model_applied { get => Entity.Rou_naasra_1986_model_applied; set => Set(Entity.Rou_naasra_1986_model_applied, value, v => Entity.Rou_naasra_1986_model_applied = v, nameof(Rou_naasra_1986_model_applied)); }
        public bool Rou_fhwa_2000_urban_compact_applied { get => Entity.Rou_fhwa_2000_urban_compact_applied; set => Set(Entity.Rou_fhwa_2000_urban_compact_applied, value, v => Entity.Rou_fhwa_2000_urban_compact_applied = v, nameof(Rou_fhwa_2000_urban_compact_applied)); }
        public bool Shortlane_queue_storage_ratio_incl { get => Entity.Shortlane_queue_storage_ratio_incl; set => Set(Entity.Shortlane_queue_storage_ratio_incl, value, v => Entity.Shortlane_queue_storage_ratio_incl = v, nameof(Shortlane_queue_storage_ratio_incl)); }
        public bool Is_hcm6_extended_applied { get => Entity.Is_hcm6_extended_applied; set => Set(Entity.Is_hcm6_extended_applied, value, v => Entity.Is_hcm6_extended_applied = v, nameof(Is_hcm6_extended_applied)); }
        public int Rou_los_method { get => Entity.Rou_los_method; set => Set(Entity.Rou_los_method, value, v => Entity.Rou_los_method = v, nameof(Rou_los_method)); }
    }
}
