using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Network
    {
        public int Network_id { get; set; }
        public string Category { get; set; }
        public string CostUnit { get; set; }
        public string Created_by { get; set; }
        public string Created_by_company { get; set; }
        public int Created_by_license_ID { get; set; }
        public int Created_by_license_category { get; set; }
        public int Created_by_license_expiry_type { get; set; }
        public int Created_by_license_level { get; set; }
        public int Created_by_license_type { get; set; }
        public int Created_by_source_app_type { get; set; }
        public string Created_date_string { get; set; }
        public string Created_version { get; set; }
        public int Cycle_time_option { get; set; }
        public string Description { get; set; }
        public int DiagnosticStatus { get; set; }
        public bool DriveOnLeft { get; set; }
        public int Green_split_priority_option { get; set; }
        public float HoursPerYear { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsIncludedInProjectSummary { get; set; }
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
        public string ModelSignature { get; set; }
        public string Modified_by { get; set; }
        public string Modified_by_company { get; set; }
        public int Modified_by_license_ID { get; set; }
        public int Modified_by_license_category { get; set; }
        public int Modified_by_license_expiry_type { get; set; }
        public int Modified_by_license_level { get; set; }
        public int Modified_by_license_type { get; set; }
        public int Modified_by_source_app_type { get; set; }
        public string Modified_date_string { get; set; }
        public string Modified_version { get; set; }
        public int MultiRoutesDisplayMCClass { get; set; }
        public int MultiRoutesDisplayOption { get; set; }
        public int MultiRoutesSummaryMCClass { get; set; }
        public int MultiRoutesSummaryOption { get; set; }
        public string Name { get; set; }
        public int NetworkCycleTime { get; set; }
        public int? NetworkFolder_id { get; set; }
        public string NetworkID { get; set; }
        public int NetworkType { get; set; }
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
        public int Position { get; set; }
        public int Practical_cycle_rounding { get; set; }
        public int Practical_max_cycle_time { get; set; }
        public int Project_id { get; set; }
        public int SignalOffsetOption { get; set; }
        public int SitePhaseTimeOption { get; set; }
        public int Site_los_method { get; set; }
        public int Spare_int_1 { get; set; }
        public int Spare_int_2 { get; set; }
        public int Spare_int_3 { get; set; }
        public int Spare_int_4 { get; set; }
        public int Spare_int_5 { get; set; }
        public float Spare_real_1 { get; set; }
        public float Spare_real_2 { get; set; }
        public float Spare_real_3 { get; set; }
        public float Spare_real_4 { get; set; }
        public float Spare_real_5 { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_B { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_C { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_D { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_E { get; set; }
        public float SpeedEfficiencyLOSUpperLimit_F { get; set; }
        public float StoppingDxPercent { get; set; }
        public string Title { get; set; }
        public int Units { get; set; }
        public int Variable_phasing_perf_measure { get; set; }
        public int ConvergenceMethod { get; set; }
        public bool ApplyFinalRun { get; set; }
        public int TwoLoops_OuterMaxIterations { get; set; }
        public int TwoLoops_InnerMaxIterations { get; set; }
        public float TwoLoops_StoppingPercent { get; set; }
        public int CalibrationCongDelay { get; set; }
        public int Practical_min_cycle_time { get; set; }
        public bool Practical_min_cycle_time_user { get; set; }
        public bool Practical_cycle_rounding_applied { get; set; }
        public bool OffsetsFromInteractiveOffsets { get; set; }
        public virtual NetworkFolder NetworkFolder { get; set; }
        public virtual Project Project { get; set; }
        public virtual ICollection<Analysis> Analyses { get; set; } = new HashSet<Analysis>();
        public virtual ICollection<NetworkCCG> NetworkCCGs { get; set; } = new HashSet<NetworkCCG>();
        public virtual ICollection<NetworkResultTarget> NetworkResultTargets { get; set; } = new HashSet<NetworkResultTarget>();
        public virtual ICollection<NetworkSite> NetworkSites { get; set; } = new HashSet<NetworkSite>();
        public virtual ICollection<Network_mc> Network_mcs { get; set; } = new HashSet<Network_mc>();
        public virtual ICollection<RouteFolder> RouteFolders { get; set; } = new HashSet<RouteFolder>();
        public virtual ICollection<Route> Routes { get; set; } = new HashSet<Route>();
        public virtual ICollection<Outputset> Outputsets { get; set; } = new HashSet<Outputset>();
        public virtual ICollection<SIDiagnostic> SIDiagnostics { get; set; } = new HashSet<SIDiagnostic>();
        public virtual ICollection<AssignSchemeFolder> AssignSchemeFolders { get; set; } = new HashSet<AssignSchemeFolder>();
        public virtual ICollection<NetworkScenario> NetworkScenarios { get; set; } = new HashSet<NetworkScenario>();
        public virtual ICollection<NetworkOutput> NetworkOutputs { get; set; } = new HashSet<NetworkOutput>();
    }
}
