namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_Network.
    /// </summary>
    public partial class Model_Network
    {
        public string Category { get; set; }
        public string CostUnit { get; set; }
        public int Cycle_time_option { get; set; }
        public bool DriveOnLeft { get; set; }
        public int Green_split_priority_option { get; set; }
        public float HoursPerYear { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsLaneBlockageModelApplied { get; set; }
        public bool IsPlatoonDispersionApplied { get; set; }
        public bool IsShortlaneQueueStorageRatioIncl { get; set; }
        public bool Is_geometric_delay_excluded { get; set; }
        public bool Is_hcm_delay_formula_applied { get; set; }
        public bool Is_hcm_queue_formula_applied { get; set; }
        public bool Is_timing_optimised_for_selected_result { get; set; }
        public float LBWeightCurrent { get; set; }
        public float LBWeightFn1 { get; set; }
        public float LBWeightPrevious { get; set; }
        public int LOSMethod { get; set; }
        public int LOSTarget { get; set; }
        public int Lane_blockage_effect_option { get; set; }
        public int MaxIterations { get; set; }
        public int Model_Network_id { get; set; }
        public int Model_id { get; set; }
        public int MultiRoutesDisplayMCClass { get; set; }
        public int MultiRoutesDisplayOption { get; set; }
        public int MultiRoutesSummaryMCClass { get; set; }
        public int MultiRoutesSummaryOption { get; set; }
        public float NetworkCycleTime { get; set; }
        public string NetworkID { get; set; }
        public int NetworkType { get; set; }
        public int Offset { get; set; }
        public int OffsetDefinition { get; set; }
        public int Optimum_cycle_time_increment { get; set; }
        public int Optimum_cycle_time_lower { get; set; }
        public bool Optimum_cycle_time_lower_user { get; set; }
        public int Optimum_cycle_time_optim_method { get; set; }
        public int Optimum_cycle_time_perf_measure { get; set; }
        public int Optimum_cycle_time_upper { get; set; }
        public int Optimum_max_green_optim_method { get; set; }
        public int Optimum_max_green_percent_increment { get; set; }
        public int Optimum_max_green_percent_lower { get; set; }
        public int Optimum_max_green_percent_upper { get; set; }
        public int Optimum_max_green_perf_measure { get; set; }
        public int Peakflowperiod { get; set; }
        public int Percentile_queue { get; set; }
        public int Percentile_queue_option { get; set; }
        public int Performance_measure { get; set; }
        public int PlatoonDispersionMethod { get; set; }
        public int Practical_cycle_rounding { get; set; }
        public float Practical_max_cycle_time { get; set; }
        public int SignalOffsetOption { get; set; }
        public int SitePhaseTimeOption { get; set; }
        public int Site_los_method { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_B { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_C { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_D { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_E { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_F { get; set; }
        public float StoppingDxPercent { get; set; }
        public int TwoLoops_InnerMaxIterations { get; set; }
        public int TwoLoops_OuterMaxIterations { get; set; }
        public float TwoLoops_StoppingPercent { get; set; }
        public int Units { get; set; }
        public int Variable_phasing_perf_measure { get; set; }
        public Model Model { get; set; }
    }
}
