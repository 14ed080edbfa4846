using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_site_modelsetting record of the resource database.
    /// </summary>
    public partial class Model_site_modelsetting : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_site_modelsetting>
    {
        public Model_site_modelsetting()
            : this(null)
        {
        }

        public Model_site_modelsetting(global::AlroVex.SI.Entities.ResourcesDB.Model_site_modelsetting entity)
            : base(entity)
        {
        }

        public int Gap_acceptance_capacity
        {
            get { return Entity.Gap_acceptance_capacity; }
            set { Set(Entity.Gap_acceptance_capacity, value, v => Entity.Gap_acceptance_capacity = v, nameof(Gap_acceptance_capacity)); }
        }

        public int Gap_acceptance_capacity_opposing_ped
        {
            get { return Entity.Gap_acceptance_capacity_opposing_ped; }
            set { Set(Entity.Gap_acceptance_capacity_opposing_ped, value, v => Entity.Gap_acceptance_capacity_opposing_ped = v, nameof(Gap_acceptance_capacity_opposing_ped)); }
        }

        public int Gap_acceptance_hvmethod
        {
            get { return Entity.Gap_acceptance_hvmethod; }
            set { Set(Entity.Gap_acceptance_hvmethod, value, v => Entity.Gap_acceptance_hvmethod = v, nameof(Gap_acceptance_hvmethod)); }
        }

        public int Hours_per_year
        {
            get { return Entity.Hours_per_year; }
            set { Set(Entity.Hours_per_year, value, v => Entity.Hours_per_year = v, nameof(Hours_per_year)); }
        }

        public bool Is_hcm6_extended_applied
        {
            get { return Entity.Is_hcm6_extended_applied; }
            set { Set(Entity.Is_hcm6_extended_applied, value, v => Entity.Is_hcm6_extended_applied = v, nameof(Is_hcm6_extended_applied)); }
        }

        public bool Is_ped_cost_included
        {
            get { return Entity.Is_ped_cost_included; }
            set { Set(Entity.Is_ped_cost_included, value, v => Entity.Is_ped_cost_included = v, nameof(Is_ped_cost_included)); }
        }

        public bool Is_uturn_giveway
        {
            get { return Entity.Is_uturn_giveway; }
            set { Set(Entity.Is_uturn_giveway, value, v => Entity.Is_uturn_giveway = v, nameof(Is_uturn_giveway)); }
        }

        public int Los_method
        {
            get { return Entity.Los_method; }
            set { Set(Entity.Los_method, value, v => Entity.Los_method = v, nameof(Los_method)); }
        }

        public int Los_target
        {
            get { return Entity.Los_target; }
            set { Set(Entity.Los_target, value, v => Entity.Los_target = v, nameof(Los_target)); }
        }

        public float Major_road_turn_flow_factor
        {
            get { return Entity.Major_road_turn_flow_factor; }
            set { Set(Entity.Major_road_turn_flow_factor, value, v => Entity.Major_road_turn_flow_factor = v, nameof(Major_road_turn_flow_factor)); }
        }

        public float Midblock_eff_det_zone_len
        {
            get { return Entity.Midblock_eff_det_zone_len; }
            set { Set(Entity.Midblock_eff_det_zone_len, value, v => Entity.Midblock_eff_det_zone_len = v, nameof(Midblock_eff_det_zone_len)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_site_modelsetting_id
        {
            get { return Entity.Model_site_modelsetting_id; }
            set { Set(Entity.Model_site_modelsetting_id, value, v => Entity.Model_site_modelsetting_id = v, nameof(Model_site_modelsetting_id)); }
        }

        public float Ped_average_income
        {
            get { return Entity.Ped_average_income; }
            set { Set(Entity.Ped_average_income, value, v => Entity.Ped_average_income = v, nameof(Ped_average_income)); }
        }

        public int Ped_los_method
        {
            get { return Entity.Ped_los_method; }
            set { Set(Entity.Ped_los_method, value, v => Entity.Ped_los_method = v, nameof(Ped_los_method)); }
        }

        public int Ped_los_target
        {
            get { return Entity.Ped_los_target; }
            set { Set(Entity.Ped_los_target, value, v => Entity.Ped_los_target = v, nameof(Ped_los_target)); }
        }

        public float Ped_time_value_factor
        {
            get { return Entity.Ped_time_value_factor; }
            set { Set(Entity.Ped_time_value_factor, value, v => Entity.Ped_time_value_factor = v, nameof(Ped_time_value_factor)); }
        }

        public int Percentile_queue
        {
            get { return Entity.Percentile_queue; }
            set { Set(Entity.Percentile_queue, value, v => Entity.Percentile_queue = v, nameof(Percentile_queue)); }
        }

        public int Percentile_queue_option
        {
            get { return Entity.Percentile_queue_option; }
            set { Set(Entity.Percentile_queue_option, value, v => Entity.Percentile_queue_option = v, nameof(Percentile_queue_option)); }
        }

        public int Performance_measure
        {
            get { return Entity.Performance_measure; }
            set { Set(Entity.Performance_measure, value, v => Entity.Performance_measure = v, nameof(Performance_measure)); }
        }

        public bool Platoon_disp_applied
        {
            get { return Entity.Platoon_disp_applied; }
            set { Set(Entity.Platoon_disp_applied, value, v => Entity.Platoon_disp_applied = v, nameof(Platoon_disp_applied)); }
        }

        public float Platoon_disp_distance_max
        {
            get { return Entity.Platoon_disp_distance_max; }
            set { Set(Entity.Platoon_disp_distance_max, value, v => Entity.Platoon_disp_distance_max = v, nameof(Platoon_disp_distance_max)); }
        }

        public float Platoon_disp_distance_min
        {
            get { return Entity.Platoon_disp_distance_min; }
            set { Set(Entity.Platoon_disp_distance_min, value, v => Entity.Platoon_disp_distance_min = v, nameof(Platoon_disp_distance_min)); }
        }

        public float Platoon_disp_factor_max
        {
            get { return Entity.Platoon_disp_factor_max; }
            set { Set(Entity.Platoon_disp_factor_max, value, v => Entity.Platoon_disp_factor_max = v, nameof(Platoon_disp_factor_max)); }
        }

        public float Platoon_disp_factor_min
        {
            get { return Entity.Platoon_disp_factor_min; }
            set { Set(Entity.Platoon_disp_factor_min, value, v => Entity.Platoon_disp_factor_min = v, nameof(Platoon_disp_factor_min)); }
        }

        public float Platoon_disp_n
        {
            get { return Entity.Platoon_disp_n; }
            set { Set(Entity.Platoon_disp_n, value, v => Entity.Platoon_disp_n = v, nameof(Platoon_disp_n)); }
        }

        public float Platoon_front_factor
        {
            get { return Entity.Platoon_front_factor; }
            set { Set(Entity.Platoon_front_factor, value, v => Entity.Platoon_front_factor = v, nameof(Platoon_front_factor)); }
        }

        public int Reduct_opposing_flow_rate_level
        {
            get { return Entity.Reduct_opposing_flow_rate_level; }
            set { Set(Entity.Reduct_opposing_flow_rate_level, value, v => Entity.Reduct_opposing_flow_rate_level = v, nameof(Reduct_opposing_flow_rate_level)); }
        }

        public string Resource_calibration_note
        {
            get { return Entity.Resource_calibration_note; }
            set { Set(Entity.Resource_calibration_note, value, v => Entity.Resource_calibration_note = v, nameof(Resource_calibration_note)); }
        }

        public int Rou_capacity_model
        {
            get { return Entity.Rou_capacity_model; }
            set { Set(Entity.Rou_capacity_model, value, v => Entity.Rou_capacity_model = v, nameof(Rou_capacity_model)); }
        }

        public bool Rou_fhwa_2000_model_applied
        {
            get { return Entity.Rou_fhwa_2000_model_applied; }
            set { Set(Entity.Rou_fhwa_2000_model_applied, value, v => Entity.Rou_fhwa_2000_model_applied = v, nameof(Rou_fhwa_2000_model_applied)); }
        }

        public bool Rou_fhwa_2000_urban_compact_applied
        {
            get { return Entity.Rou_fhwa_2000_urban_compact_applied; }
            set { Set(Entity.Rou_fhwa_2000_urban_compact_applied, value, v => Entity.Rou_fhwa_2000_urban_compact_applied = v, nameof(Rou_fhwa_2000_urban_compact_applied)); }
        }

        public bool Rou_hcm_2000_model_applied
        {
            get { return Entity.Rou_hcm_2000_model_applied; }
            set { Set(Entity.Rou_hcm_2000_model_applied, value, v => Entity.Rou_hcm_2000_model_applied = v, nameof(Rou_hcm_2000_model_applied)); }
        }

        public bool Rou_hcm_2010_od_pattern_effects_included
        {
            get { return Entity.Rou_hcm_2010_od_pattern_effects_included; }
            set { Set(Entity.Rou_hcm_2010_od_pattern_effects_included, value, v => Entity.Rou_hcm_2010_od_pattern_effects_included = v, nameof(Rou_hcm_2010_od_pattern_effects_included)); }
        }

        public bool Rou_hcm_2015_od_pattern_effects_included
        {
            get { return Entity.Rou_hcm_2015_od_pattern_effects_included; }
            set { Set(Entity.Rou_hcm_2015_od_pattern_effects_included, value, v => Entity.Rou_hcm_2015_od_pattern_effects_included = v, nameof(Rou_hcm_2015_od_pattern_effects_included)); }
        }

        public int Rou_los_method
        {
            get { return Entity.Rou_los_method; }
            set { Set(Entity.Rou_los_method, value, v => Entity.Rou_los_method = v, nameof(Rou_los_method)); }
        }

        public bool Rou_naasra_1986_model_applied
        {
            get { return Entity.Rou_naasra_1986_model_applied; }
            set { Set(Entity.Rou_naasra_1986_model_applied, value, v => Entity.Rou_naasra_1986_model_applied = v, nameof(Rou_naasra_1986_model_applied)); }
        }

        public bool Shortlane_queue_storage_ratio_incl
        {
            get { return Entity.Shortlane_queue_storage_ratio_incl; }
            set { Set(Entity.Shortlane_queue_storage_ratio_incl, value, v => Entity.Shortlane_queue_storage_ratio_incl = v, nameof(Shortlane_queue_storage_ratio_incl)); }
        }

        public bool Shortlane_upstream_delay_stops_included
        {
            get { return Entity.Shortlane_upstream_delay_stops_included; }
            set { Set(Entity.Shortlane_upstream_delay_stops_included, value, v => Entity.Shortlane_upstream_delay_stops_included = v, nameof(Shortlane_upstream_delay_stops_included)); }
        }

        /// <summary>
        /// The model this record belongs to; setting it moves the record (and its stored record)
        /// from the old model's set to the new one's.
        /// </summary>
        public Model Model
        {
            get { return _model; }
            set
            {
                if (ReferenceEquals(_model, value)) return;
                SendPropertyChanging();
                var previous = _model;
                if (previous != null)
                {
                    Entity.Model = null;
                    previous.Entity.Model_site_modelsettings.Remove(Entity);
                    _model = null;
                    previous.Model_site_modelsettings.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_site_modelsettings.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_site_modelsettings.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
