using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_Network record of the resource database.
    /// </summary>
    public partial class Model_Network : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_Network>
    {
        public Model_Network()
            : this(null)
        {
        }

        public Model_Network(global::AlroVex.SI.Entities.ResourcesDB.Model_Network entity)
            : base(entity)
        {
        }

        public string Category
        {
            get { return Entity.Category; }
            set { Set(Entity.Category, value, v => Entity.Category = v, nameof(Category)); }
        }

        public string CostUnit
        {
            get { return Entity.CostUnit; }
            set { Set(Entity.CostUnit, value, v => Entity.CostUnit = v, nameof(CostUnit)); }
        }

        public int Cycle_time_option
        {
            get { return Entity.Cycle_time_option; }
            set { Set(Entity.Cycle_time_option, value, v => Entity.Cycle_time_option = v, nameof(Cycle_time_option)); }
        }

        public bool DriveOnLeft
        {
            get { return Entity.DriveOnLeft; }
            set { Set(Entity.DriveOnLeft, value, v => Entity.DriveOnLeft = v, nameof(DriveOnLeft)); }
        }

        public int Green_split_priority_option
        {
            get { return Entity.Green_split_priority_option; }
            set { Set(Entity.Green_split_priority_option, value, v => Entity.Green_split_priority_option = v, nameof(Green_split_priority_option)); }
        }

        public float HoursPerYear
        {
            get { return Entity.HoursPerYear; }
            set { Set(Entity.HoursPerYear, value, v => Entity.HoursPerYear = v, nameof(HoursPerYear)); }
        }

        public bool IsLaneBlockageModelApplied
        {
            get { return Entity.IsLaneBlockageModelApplied; }
            set { Set(Entity.IsLaneBlockageModelApplied, value, v => Entity.IsLaneBlockageModelApplied = v, nameof(IsLaneBlockageModelApplied)); }
        }

        public bool IsPlatoonDispersionApplied
        {
            get { return Entity.IsPlatoonDispersionApplied; }
            set { Set(Entity.IsPlatoonDispersionApplied, value, v => Entity.IsPlatoonDispersionApplied = v, nameof(IsPlatoonDispersionApplied)); }
        }

        public bool IsShortlaneQueueStorageRatioIncl
        {
            get { return Entity.IsShortlaneQueueStorageRatioIncl; }
            set { Set(Entity.IsShortlaneQueueStorageRatioIncl, value, v => Entity.IsShortlaneQueueStorageRatioIncl = v, nameof(IsShortlaneQueueStorageRatioIncl)); }
        }

        public bool Is_geometric_delay_excluded
        {
            get { return Entity.Is_geometric_delay_excluded; }
            set { Set(Entity.Is_geometric_delay_excluded, value, v => Entity.Is_geometric_delay_excluded = v, nameof(Is_geometric_delay_excluded)); }
        }

        public bool Is_hcm_delay_formula_applied
        {
            get { return Entity.Is_hcm_delay_formula_applied; }
            set { Set(Entity.Is_hcm_delay_formula_applied, value, v => Entity.Is_hcm_delay_formula_applied = v, nameof(Is_hcm_delay_formula_applied)); }
        }

        public bool Is_hcm_queue_formula_applied
        {
            get { return Entity.Is_hcm_queue_formula_applied; }
            set { Set(Entity.Is_hcm_queue_formula_applied, value, v => Entity.Is_hcm_queue_formula_applied = v, nameof(Is_hcm_queue_formula_applied)); }
        }

        public bool Is_timing_optimised_for_selected_result
        {
            get { return Entity.Is_timing_optimised_for_selected_result; }
            set { Set(Entity.Is_timing_optimised_for_selected_result, value, v => Entity.Is_timing_optimised_for_selected_result = v, nameof(Is_timing_optimised_for_selected_result)); }
        }

        public float LBWeightCurrent
        {
            get { return Entity.LBWeightCurrent; }
            set { Set(Entity.LBWeightCurrent, value, v => Entity.LBWeightCurrent = v, nameof(LBWeightCurrent)); }
        }

        public float LBWeightFn1
        {
            get { return Entity.LBWeightFn1; }
            set { Set(Entity.LBWeightFn1, value, v => Entity.LBWeightFn1 = v, nameof(LBWeightFn1)); }
        }

        public float LBWeightPrevious
        {
            get { return Entity.LBWeightPrevious; }
            set { Set(Entity.LBWeightPrevious, value, v => Entity.LBWeightPrevious = v, nameof(LBWeightPrevious)); }
        }

        public int LOSMethod
        {
            get { return Entity.LOSMethod; }
            set { Set(Entity.LOSMethod, value, v => Entity.LOSMethod = v, nameof(LOSMethod)); }
        }

        public int LOSTarget
        {
            get { return Entity.LOSTarget; }
            set { Set(Entity.LOSTarget, value, v => Entity.LOSTarget = v, nameof(LOSTarget)); }
        }

        public int Lane_blockage_effect_option
        {
            get { return Entity.Lane_blockage_effect_option; }
            set { Set(Entity.Lane_blockage_effect_option, value, v => Entity.Lane_blockage_effect_option = v, nameof(Lane_blockage_effect_option)); }
        }

        public int MaxIterations
        {
            get { return Entity.MaxIterations; }
            set { Set(Entity.MaxIterations, value, v => Entity.MaxIterations = v, nameof(MaxIterations)); }
        }

        public int Model_Network_id
        {
            get { return Entity.Model_Network_id; }
            set { Set(Entity.Model_Network_id, value, v => Entity.Model_Network_id = v, nameof(Model_Network_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int MultiRoutesDisplayMCClass
        {
            get { return Entity.MultiRoutesDisplayMCClass; }
            set { Set(Entity.MultiRoutesDisplayMCClass, value, v => Entity.MultiRoutesDisplayMCClass = v, nameof(MultiRoutesDisplayMCClass)); }
        }

        public int MultiRoutesDisplayOption
        {
            get { return Entity.MultiRoutesDisplayOption; }
            set { Set(Entity.MultiRoutesDisplayOption, value, v => Entity.MultiRoutesDisplayOption = v, nameof(MultiRoutesDisplayOption)); }
        }

        public int MultiRoutesSummaryMCClass
        {
            get { return Entity.MultiRoutesSummaryMCClass; }
            set { Set(Entity.MultiRoutesSummaryMCClass, value, v => Entity.MultiRoutesSummaryMCClass = v, nameof(MultiRoutesSummaryMCClass)); }
        }

        public int MultiRoutesSummaryOption
        {
            get { return Entity.MultiRoutesSummaryOption; }
            set { Set(Entity.MultiRoutesSummaryOption, value, v => Entity.MultiRoutesSummaryOption = v, nameof(MultiRoutesSummaryOption)); }
        }

        public float NetworkCycleTime
        {
            get { return Entity.NetworkCycleTime; }
            set { Set(Entity.NetworkCycleTime, value, v => Entity.NetworkCycleTime = v, nameof(NetworkCycleTime)); }
        }

        public string NetworkID
        {
            get { return Entity.NetworkID; }
            set { Set(Entity.NetworkID, value, v => Entity.NetworkID = v, nameof(NetworkID)); }
        }

        public int NetworkType
        {
            get { return Entity.NetworkType; }
            set { Set(Entity.NetworkType, value, v => Entity.NetworkType = v, nameof(NetworkType)); }
        }

        public int Offset
        {
            get { return Entity.Offset; }
            set { Set(Entity.Offset, value, v => Entity.Offset = v, nameof(Offset)); }
        }

        public int OffsetDefinition
        {
            get { return Entity.OffsetDefinition; }
            set { Set(Entity.OffsetDefinition, value, v => Entity.OffsetDefinition = v, nameof(OffsetDefinition)); }
        }

        public int Optimum_cycle_time_increment
        {
            get { return Entity.Optimum_cycle_time_increment; }
            set { Set(Entity.Optimum_cycle_time_increment, value, v => Entity.Optimum_cycle_time_increment = v, nameof(Optimum_cycle_time_increment)); }
        }

        public int Optimum_cycle_time_lower
        {
            get { return Entity.Optimum_cycle_time_lower; }
            set { Set(Entity.Optimum_cycle_time_lower, value, v => Entity.Optimum_cycle_time_lower = v, nameof(Optimum_cycle_time_lower)); }
        }

        public bool Optimum_cycle_time_lower_user
        {
            get { return Entity.Optimum_cycle_time_lower_user; }
            set { Set(Entity.Optimum_cycle_time_lower_user, value, v => Entity.Optimum_cycle_time_lower_user = v, nameof(Optimum_cycle_time_lower_user)); }
        }

        public int Optimum_cycle_time_optim_method
        {
            get { return Entity.Optimum_cycle_time_optim_method; }
            set { Set(Entity.Optimum_cycle_time_optim_method, value, v => Entity.Optimum_cycle_time_optim_method = v, nameof(Optimum_cycle_time_optim_method)); }
        }

        public int Optimum_cycle_time_perf_measure
        {
            get { return Entity.Optimum_cycle_time_perf_measure; }
            set { Set(Entity.Optimum_cycle_time_perf_measure, value, v => Entity.Optimum_cycle_time_perf_measure = v, nameof(Optimum_cycle_time_perf_measure)); }
        }

        public int Optimum_cycle_time_upper
        {
            get { return Entity.Optimum_cycle_time_upper; }
            set { Set(Entity.Optimum_cycle_time_upper, value, v => Entity.Optimum_cycle_time_upper = v, nameof(Optimum_cycle_time_upper)); }
        }

        public int Optimum_max_green_optim_method
        {
            get { return Entity.Optimum_max_green_optim_method; }
            set { Set(Entity.Optimum_max_green_optim_method, value, v => Entity.Optimum_max_green_optim_method = v, nameof(Optimum_max_green_optim_method)); }
        }

        public int Optimum_max_green_percent_increment
        {
            get { return Entity.Optimum_max_green_percent_increment; }
            set { Set(Entity.Optimum_max_green_percent_increment, value, v => Entity.Optimum_max_green_percent_increment = v, nameof(Optimum_max_green_percent_increment)); }
        }

        public int Optimum_max_green_percent_lower
        {
            get { return Entity.Optimum_max_green_percent_lower; }
            set { Set(Entity.Optimum_max_green_percent_lower, value, v => Entity.Optimum_max_green_percent_lower = v, nameof(Optimum_max_green_percent_lower)); }
        }

        public int Optimum_max_green_percent_upper
        {
            get { return Entity.Optimum_max_green_percent_upper; }
            set { Set(Entity.Optimum_max_green_percent_upper, value, v => Entity.Optimum_max_green_percent_upper = v, nameof(Optimum_max_green_percent_upper)); }
        }

        public int Optimum_max_green_perf_measure
        {
            get { return Entity.Optimum_max_green_perf_measure; }
            set { Set(Entity.Optimum_max_green_perf_measure, value, v => Entity.Optimum_max_green_perf_measure = v, nameof(Optimum_max_green_perf_measure)); }
        }

        public int Peakflowperiod
        {
            get { return Entity.Peakflowperiod; }
            set { Set(Entity.Peakflowperiod, value, v => Entity.Peakflowperiod = v, nameof(Peakflowperiod)); }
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

        public int PlatoonDispersionMethod
        {
            get { return Entity.PlatoonDispersionMethod; }
            set { Set(Entity.PlatoonDispersionMethod, value, v => Entity.PlatoonDispersionMethod = v, nameof(PlatoonDispersionMethod)); }
        }

        public int Practical_cycle_rounding
        {
            get { return Entity.Practical_cycle_rounding; }
            set { Set(Entity.Practical_cycle_rounding, value, v => Entity.Practical_cycle_rounding = v, nameof(Practical_cycle_rounding)); }
        }

        public float Practical_max_cycle_time
        {
            get { return Entity.Practical_max_cycle_time; }
            set { Set(Entity.Practical_max_cycle_time, value, v => Entity.Practical_max_cycle_time = v, nameof(Practical_max_cycle_time)); }
        }

        public int SignalOffsetOption
        {
            get { return Entity.SignalOffsetOption; }
            set { Set(Entity.SignalOffsetOption, value, v => Entity.SignalOffsetOption = v, nameof(SignalOffsetOption)); }
        }

        public int SitePhaseTimeOption
        {
            get { return Entity.SitePhaseTimeOption; }
            set { Set(Entity.SitePhaseTimeOption, value, v => Entity.SitePhaseTimeOption = v, nameof(SitePhaseTimeOption)); }
        }

        public int Site_los_method
        {
            get { return Entity.Site_los_method; }
            set { Set(Entity.Site_los_method, value, v => Entity.Site_los_method = v, nameof(Site_los_method)); }
        }

        public float SpeedEfficiencyLOSUpperLimit_B
        {
            get { return Entity.SpeedEfficiencyLOSUpperLimit_B; }
            set { Set(Entity.SpeedEfficiencyLOSUpperLimit_B, value, v => Entity.SpeedEfficiencyLOSUpperLimit_B = v, nameof(SpeedEfficiencyLOSUpperLimit_B)); }
        }

        public float SpeedEfficiencyLOSUpperLimit_C
        {
            get { return Entity.SpeedEfficiencyLOSUpperLimit_C; }
            set { Set(Entity.SpeedEfficiencyLOSUpperLimit_C, value, v => Entity.SpeedEfficiencyLOSUpperLimit_C = v, nameof(SpeedEfficiencyLOSUpperLimit_C)); }
        }

        public float SpeedEfficiencyLOSUpperLimit_D
        {
            get { return Entity.SpeedEfficiencyLOSUpperLimit_D; }
            set { Set(Entity.SpeedEfficiencyLOSUpperLimit_D, value, v => Entity.SpeedEfficiencyLOSUpperLimit_D = v, nameof(SpeedEfficiencyLOSUpperLimit_D)); }
        }

        public float SpeedEfficiencyLOSUpperLimit_E
        {
            get { return Entity.SpeedEfficiencyLOSUpperLimit_E; }
            set { Set(Entity.SpeedEfficiencyLOSUpperLimit_E, value, v => Entity.SpeedEfficiencyLOSUpperLimit_E = v, nameof(SpeedEfficiencyLOSUpperLimit_E)); }
        }

        public float SpeedEfficiencyLOSUpperLimit_F
        {
            get { return Entity.SpeedEfficiencyLOSUpperLimit_F; }
            set { Set(Entity.SpeedEfficiencyLOSUpperLimit_F, value, v => Entity.SpeedEfficiencyLOSUpperLimit_F = v, nameof(SpeedEfficiencyLOSUpperLimit_F)); }
        }

        public float StoppingDxPercent
        {
            get { return Entity.StoppingDxPercent; }
            set { Set(Entity.StoppingDxPercent, value, v => Entity.StoppingDxPercent = v, nameof(StoppingDxPercent)); }
        }

        public int TwoLoops_InnerMaxIterations
        {
            get { return Entity.TwoLoops_InnerMaxIterations; }
            set { Set(Entity.TwoLoops_InnerMaxIterations, value, v => Entity.TwoLoops_InnerMaxIterations = v, nameof(TwoLoops_InnerMaxIterations)); }
        }

        public int TwoLoops_OuterMaxIterations
        {
            get { return Entity.TwoLoops_OuterMaxIterations; }
            set { Set(Entity.TwoLoops_OuterMaxIterations, value, v => Entity.TwoLoops_OuterMaxIterations = v, nameof(TwoLoops_OuterMaxIterations)); }
        }

        public float TwoLoops_StoppingPercent
        {
            get { return Entity.TwoLoops_StoppingPercent; }
            set { Set(Entity.TwoLoops_StoppingPercent, value, v => Entity.TwoLoops_StoppingPercent = v, nameof(TwoLoops_StoppingPercent)); }
        }

        public int Units
        {
            get { return Entity.Units; }
            set { Set(Entity.Units, value, v => Entity.Units = v, nameof(Units)); }
        }

        public int Variable_phasing_perf_measure
        {
            get { return Entity.Variable_phasing_perf_measure; }
            set { Set(Entity.Variable_phasing_perf_measure, value, v => Entity.Variable_phasing_perf_measure = v, nameof(Variable_phasing_perf_measure)); }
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
                    previous.Entity.Model_Networks.Remove(Entity);
                    _model = null;
                    previous.Model_Networks.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_Networks.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_Networks.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
