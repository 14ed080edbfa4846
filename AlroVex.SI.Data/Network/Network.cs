using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Network : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Network>
    {
        public Network()
            : this(null)
        {
        }

        public Network(AlroVex.SI.Entities.ProjectDB.Network entity)
            : base(entity)
        {
        }

        public bool ApplyFinalRun { get => Entity.ApplyFinalRun; set => Set(Entity.ApplyFinalRun, value, v => Entity.ApplyFinalRun = v, nameof(ApplyFinalRun)); }
        public int CalibrationCongDelay { get => Entity.CalibrationCongDelay; set => Set(Entity.CalibrationCongDelay, value, v => Entity.CalibrationCongDelay = v, nameof(CalibrationCongDelay)); }
        public string Category { get => Entity.Category; set => Set(Entity.Category, value, v => Entity.Category = v, nameof(Category)); }
        public enumSINetworkConvergenceMethods ConvergenceMethod { get => (enumSINetworkConvergenceMethods)Entity.ConvergenceMethod; set => Set(Entity.ConvergenceMethod, (int)value, v => Entity.ConvergenceMethod = v, nameof(ConvergenceMethod)); }
        public string CostUnit { get => Entity.CostUnit; set => Set(Entity.CostUnit, value, v => Entity.CostUnit = v, nameof(CostUnit)); }
        public string Created_by { get => Entity.Created_by; set => Set(Entity.Created_by, value, v => Entity.Created_by = v, nameof(Created_by)); }
        public string Created_by_company { get => Entity.Created_by_company; set => Set(Entity.Created_by_company, value, v => Entity.Created_by_company = v, nameof(Created_by_company)); }
        public string Created_version { get => Entity.Created_version; set => Set(Entity.Created_version, value, v => Entity.Created_version = v, nameof(Created_version)); }
        public int Cycle_time_option { get => Entity.Cycle_time_option; set => Set(Entity.Cycle_time_option, value, v => Entity.Cycle_time_option = v, nameof(Cycle_time_option)); }
        public int DiagnosticStatus { get => Entity.DiagnosticStatus; set => Set(Entity.DiagnosticStatus, value, v => Entity.DiagnosticStatus = v, nameof(DiagnosticStatus)); }
        public bool DriveOnLeft { get => Entity.DriveOnLeft; set => Set(Entity.DriveOnLeft, value, v => Entity.DriveOnLeft = v, nameof(DriveOnLeft)); }
        public int Green_split_priority_option { get => Entity.Green_split_priority_option; set => Set(Entity.Green_split_priority_option, value, v => Entity.Green_split_priority_option = v, nameof(Green_split_priority_option)); }
        public float HoursPerYear { get => Entity.HoursPerYear; set => Set(Entity.HoursPerYear, value, v => Entity.HoursPerYear = v, nameof(HoursPerYear)); }
        public bool Is_geometric_delay_excluded { get => Entity.Is_geometric_delay_excluded; set => Set(Entity.Is_geometric_delay_excluded, value, v => Entity.Is_geometric_delay_excluded = v, nameof(Is_geometric_delay_excluded)); }
        public bool Is_hcm_delay_formula_applied { get => Entity.Is_hcm_delay_formula_applied; set => Set(Entity.Is_hcm_delay_formula_applied, value, v => Entity.Is_hcm_delay_formula_applied = v, nameof(Is_hcm_delay_formula_applied)); }
        public bool Is_hcm_queue_formula_applied { get => Entity.Is_hcm_queue_formula_applied; set => Set(Entity.Is_hcm_queue_formula_applied, value, v => Entity.Is_hcm_queue_formula_applied = v, nameof(Is_hcm_queue_formula_applied)); }
        public bool IsIncludedInProjectSummary { get => Entity.IsIncludedInProjectSummary; set => Set(Entity.IsIncludedInProjectSummary, value, v => Entity.IsIncludedInProjectSummary = v, nameof(IsIncludedInProjectSummary)); }
        public bool IsLaneBlockageModelApplied { get => Entity.IsLaneBlockageModelApplied; set => Set(Entity.IsLaneBlockageModelApplied, value, v => Entity.IsLaneBlockageModelApplied = v, nameof(IsLaneBlockageModelApplied)); }
        public bool IsPlatoonDispersionApplied { get => Entity.IsPlatoonDispersionApplied; set => Set(Entity.IsPlatoonDispersionApplied, value, v => Entity.IsPlatoonDispersionApplied = v, nameof(IsPlatoonDispersionApplied)); }
        public bool IsShortlaneQueueStorageRatioIncl { get => Entity.IsShortlaneQueueStorageRatioIncl; set => Set(Entity.IsShortlaneQueueStorageRatioIncl, value, v => Entity.IsShortlaneQueueStorageRatioIncl = v, nameof(IsShortlaneQueueStorageRatioIncl)); }
        public int Lane_blockage_effect_option { get => Entity.Lane_blockage_effect_option; set => Set(Entity.Lane_blockage_effect_option, value, v => Entity.Lane_blockage_effect_option = v, nameof(Lane_blockage_effect_option)); }
        public int LOSMethod { get => Entity.LOSMethod; set => Set(Entity.LOSMethod, value, v => Entity.LOSMethod = v, nameof(LOSMethod)); }
        public int LOSTarget { get => Entity.LOSTarget; set => Set(Entity.LOSTarget, value, v => Entity.LOSTarget = v, nameof(LOSTarget)); }
        public int MaxIterations { get => Entity.MaxIterations; set => Set(Entity.MaxIterations, value, v => Entity.MaxIterations = v, nameof(MaxIterations)); }
        public string ModelSignature { get => Entity.ModelSignature; set => Set(Entity.ModelSignature, value, v => Entity.ModelSignature = v, nameof(ModelSignature)); }
        public string Modified_by { get => Entity.Modified_by; set => Set(Entity.Modified_by, value, v => Entity.Modified_by = v, nameof(Modified_by)); }
        public string Modified_by_company { get => Entity.Modified_by_company; set => Set(Entity.Modified_by_company, value, v => Entity.Modified_by_company = v, nameof(Modified_by_company)); }
        public string Modified_version { get => Entity.Modified_version; set => Set(Entity.Modified_version, value, v => Entity.Modified_version = v, nameof(Modified_version)); }
        public int MultiRoutesSummaryOption { get => Entity.MultiRoutesSummaryOption; set => Set(Entity.MultiRoutesSummaryOption, value, v => Entity.MultiRoutesSummaryOption = v, nameof(MultiRoutesSummaryOption)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int NetworkCycleTime { get => Entity.NetworkCycleTime; set => Set(Entity.NetworkCycleTime, value, v => Entity.NetworkCycleTime = v, nameof(NetworkCycleTime)); }
        public string NetworkID { get => Entity.NetworkID; set => Set(Entity.NetworkID, value, v => Entity.NetworkID = v, nameof(NetworkID)); }
        public int NetworkType { get => Entity.NetworkType; set => Set(Entity.NetworkType, value, v => Entity.NetworkType = v, nameof(NetworkType)); }
        public int OffsetDefinition { get => Entity.OffsetDefinition; set => Set(Entity.OffsetDefinition, value, v => Entity.OffsetDefinition = v, nameof(OffsetDefinition)); }
        public bool OffsetsFromInteractiveOffsets { get => Entity.OffsetsFromInteractiveOffsets; set => Set(Entity.OffsetsFromInteractiveOffsets, value, v => Entity.OffsetsFromInteractiveOffsets = v, nameof(OffsetsFromInteractiveOffsets)); }
        public int Optimum_cycle_time_increment { get => Entity.Optimum_cycle_time_increment; set => Set(Entity.Optimum_cycle_time_increment, value, v => Entity.Optimum_cycle_time_increment = v, nameof(Optimum_cycle_time_increment)); }
        public int Optimum_cycle_time_lower { get => Entity.Optimum_cycle_time_lower; set => Set(Entity.Optimum_cycle_time_lower, value, v => Entity.Optimum_cycle_time_lower = v, nameof(Optimum_cycle_time_lower)); }
        public bool Optimum_cycle_time_lower_user { get => Entity.Optimum_cycle_time_lower_user; set => Set(Entity.Optimum_cycle_time_lower_user, value, v => Entity.Optimum_cycle_time_lower_user = v, nameof(Optimum_cycle_time_lower_user)); }
        public int Optimum_cycle_time_upper { get => Entity.Optimum_cycle_time_upper; set => Set(Entity.Optimum_cycle_time_upper, value, v => Entity.Optimum_cycle_time_upper = v, nameof(Optimum_cycle_time_upper)); }
        public int Optimum_max_green_percent_increment { get => Entity.Optimum_max_green_percent_increment; set => Set(Entity.Optimum_max_green_percent_increment, value, v => Entity.Optimum_max_green_percent_increment = v, nameof(Optimum_max_green_percent_increment)); }
        public int Optimum_max_green_percent_lower { get => Entity.Optimum_max_green_percent_lower; set => Set(Entity.Optimum_max_green_percent_lower, value, v => Entity.Optimum_max_green_percent_lower = v, nameof(Optimum_max_green_percent_lower)); }
        public int Optimum_max_green_percent_upper { get => Entity.Optimum_max_green_percent_upper; set => Set(Entity.Optimum_max_green_percent_upper, value, v => Entity.Optimum_max_green_percent_upper = v, nameof(Optimum_max_green_percent_upper)); }
        public int Peakflowperiod { get => Entity.Peakflowperiod; set => Set(Entity.Peakflowperiod, value, v => Entity.Peakflowperiod = v, nameof(Peakflowperiod)); }
        public int Percentile_queue { get => Entity.Percentile_queue; set => Set(Entity.Percentile_queue, value, v => Entity.Percentile_queue = v, nameof(Percentile_queue)); }
        public int Percentile_queue_option { get => Entity.Percentile_queue_option; set => Set(Entity.Percentile_queue_option, value, v => Entity.Percentile_queue_option = v, nameof(Percentile_queue_option)); }
        public int Performance_measure { get => Entity.Performance_measure; set => Set(Entity.Performance_measure, value, v => Entity.Performance_measure = v, nameof(Performance_measure)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int Practical_cycle_rounding { get => Entity.Practical_cycle_rounding; set => Set(Entity.Practical_cycle_rounding, value, v => Entity.Practical_cycle_rounding = v, nameof(Practical_cycle_rounding)); }
        public bool Practical_cycle_rounding_applied { get => Entity.Practical_cycle_rounding_applied; set => Set(Entity.Practical_cycle_rounding_applied, value, v => Entity.Practical_cycle_rounding_applied = v, nameof(Practical_cycle_rounding_applied)); }
        public int Practical_max_cycle_time { get => Entity.Practical_max_cycle_time; set => Set(Entity.Practical_max_cycle_time, value, v => Entity.Practical_max_cycle_time = v, nameof(Practical_max_cycle_time)); }
        public int Practical_min_cycle_time { get => Entity.Practical_min_cycle_time; set => Set(Entity.Practical_min_cycle_time, value, v => Entity.Practical_min_cycle_time = v, nameof(Practical_min_cycle_time)); }
        public bool Practical_min_cycle_time_user { get => Entity.Practical_min_cycle_time_user; set => Set(Entity.Practical_min_cycle_time_user, value, v => Entity.Practical_min_cycle_time_user = v, nameof(Practical_min_cycle_time_user)); }
        public int SignalOffsetOption { get => Entity.SignalOffsetOption; set => Set(Entity.SignalOffsetOption, value, v => Entity.SignalOffsetOption = v, nameof(SignalOffsetOption)); }
        public int Site_los_method { get => Entity.Site_los_method; set => Set(Entity.Site_los_method, value, v => Entity.Site_los_method = v, nameof(Site_los_method)); }
        public int SitePhaseTimeOption { get => Entity.SitePhaseTimeOption; set => Set(Entity.SitePhaseTimeOption, value, v => Entity.SitePhaseTimeOption = v, nameof(SitePhaseTimeOption)); }
        public float SpeedEfficiencyLOSUpperLimit_B { get => Entity.SpeedEfficiencyLOSUpperLimit_B; set => Set(Entity.SpeedEfficiencyLOSUpperLimit_B, value, v => Entity.SpeedEfficiencyLOSUpperLimit_B = v, nameof(SpeedEfficiencyLOSUpperLimit_B)); }
        public float SpeedEfficiencyLOSUpperLimit_C { get => Entity.SpeedEfficiencyLOSUpperLimit_C; set => Set(Entity.SpeedEfficiencyLOSUpperLimit_C, value, v => Entity.SpeedEfficiencyLOSUpperLimit_C = v, nameof(SpeedEfficiencyLOSUpperLimit_C)); }
        public float SpeedEfficiencyLOSUpperLimit_D { get => Entity.SpeedEfficiencyLOSUpperLimit_D; set => Set(Entity.SpeedEfficiencyLOSUpperLimit_D, value, v => Entity.SpeedEfficiencyLOSUpperLimit_D = v, nameof(SpeedEfficiencyLOSUpperLimit_D)); }
        public float SpeedEfficiencyLOSUpperLimit_E { get => Entity.SpeedEfficiencyLOSUpperLimit_E; set => Set(Entity.SpeedEfficiencyLOSUpperLimit_E, value, v => Entity.SpeedEfficiencyLOSUpperLimit_E = v, nameof(SpeedEfficiencyLOSUpperLimit_E)); }
        public float SpeedEfficiencyLOSUpperLimit_F { get => Entity.SpeedEfficiencyLOSUpperLimit_F; set => Set(Entity.SpeedEfficiencyLOSUpperLimit_F, value, v => Entity.SpeedEfficiencyLOSUpperLimit_F = v, nameof(SpeedEfficiencyLOSUpperLimit_F)); }
        public float StoppingDxPercent { get => Entity.StoppingDxPercent; set => Set(Entity.StoppingDxPercent, value, v => Entity.StoppingDxPercent = v, nameof(StoppingDxPercent)); }
        public string Title { get => Entity.Title; set => Set(Entity.Title, value, v => Entity.Title = v, nameof(Title)); }
        public int TwoLoops_InnerMaxIterations { get => Entity.TwoLoops_InnerMaxIterations; set => Set(Entity.TwoLoops_InnerMaxIterations, value, v => Entity.TwoLoops_InnerMaxIterations = v, nameof(TwoLoops_InnerMaxIterations)); }
        public int TwoLoops_OuterMaxIterations { get => Entity.TwoLoops_OuterMaxIterations; set => Set(Entity.TwoLoops_OuterMaxIterations, value, v => Entity.TwoLoops_OuterMaxIterations = v, nameof(TwoLoops_OuterMaxIterations)); }
        public float TwoLoops_StoppingPercent { get => Entity.TwoLoops_StoppingPercent; set => Set(Entity.TwoLoops_StoppingPercent, value, v => Entity.TwoLoops_StoppingPercent = v, nameof(TwoLoops_StoppingPercent)); }
        public int Units { get => Entity.Units; set => Set(Entity.Units, value, v => Entity.Units = v, nameof(Units)); }
        public int Network_id { get => Entity.Network_id; set => Set(Entity.Network_id, value, v => Entity.Network_id = v, nameof(Network_id)); }
        public int Created_by_license_ID { get => Entity.Created_by_license_ID; set => Set(Entity.Created_by_license_ID, value, v => Entity.Created_by_license_ID = v, nameof(Created_by_license_ID)); }
        public int Created_by_license_category { get => Entity.Created_by_license_category; set => Set(Entity.Created_by_license_category, value, v => Entity.Created_by_license_category = v, nameof(Created_by_license_category)); }
        public int Created_by_license_expiry_type { get => Entity.Created_by_license_expiry_type; set => Set(Entity.Created_by_license_expiry_type, value, v => Entity.Created_by_license_expiry_type = v, nameof(Created_by_license_expiry_type)); }
        public int Created_by_license_level { get => Entity.Created_by_license_level; set => Set(Entity.Created_by_license_level, value, v => Entity.Created_by_license_level = v, nameof(Created_by_license_level)); }
        public int Created_by_license_type { get => Entity.Created_by_license_type; set => Set(Entity.Created_by_license_type, value, v => Entity.Created_by_license_type = v, nameof(Created_by_license_type)); }
        public int Created_by_source_app_type { get => Entity.Created_by_source_app_type; set => Set(Entity.Created_by_source_app_type, value, v => Entity.Created_by_source_app_type = v, nameof(Created_by_source_app_type)); }
        public string Created_date_string { get => Entity.Created_date_string; set => Set(Entity.Created_date_string, value, v => Entity.Created_date_string = v, nameof(Created_date_string)); }
        public string Description { get => Entity.Description; set => Set(Entity.Description, value, v => Entity.Description = v, nameof(Description)); }
        public bool IsExpanded { get => Entity.IsExpanded; set => Set(Entity.IsExpanded, value, v => Entity.IsExpanded = v, nameof(IsExpanded)); }
        public bool Is_timing_optimised_for_selected_result { get => Entity.Is_timing_optimised_for_selected_result; set => Set(Entity.Is_timing_optimised_for_selected_result, value, v => Entity.Is_timing_optimised_for_selected_result = v, nameof(Is_timing_optimised_for_selected_result)); }
        public float LBWeightCurrent { get => Entity.LBWeightCurrent; set => Set(Entity.LBWeightCurrent, value, v => Entity.LBWeightCurrent = v, nameof(LBWeightCurrent)); }
        public float LBWeightFn1 { get => Entity.LBWeightFn1; set => Set(Entity.LBWeightFn1, value, v => Entity.LBWeightFn1 = v, nameof(LBWeightFn1)); }
        public float LBWeightPrevious { get => Entity.LBWeightPrevious; set => Set(Entity.LBWeightPrevious, value, v => Entity.LBWeightPrevious = v, nameof(LBWeightPrevious)); }
        public int Modified_by_license_ID { get => Entity.Modified_by_license_ID; set => Set(Entity.Modified_by_license_ID, value, v => Entity.Modified_by_license_ID = v, nameof(Modified_by_license_ID)); }
        public int Modified_by_license_category { get => Entity.Modified_by_license_category; set => Set(Entity.Modified_by_license_category, value, v => Entity.Modified_by_license_category = v, nameof(Modified_by_license_category)); }
        public int Modified_by_license_expiry_type { get => Entity.Modified_by_license_expiry_type; set => Set(Entity.Modified_by_license_expiry_type, value, v => Entity.Modified_by_license_expiry_type = v, nameof(Modified_by_license_expiry_type)); }
        public int Modified_by_license_level { get => Entity.Modified_by_license_level; set => Set(Entity.Modified_by_license_level, value, v => Entity.Modified_by_license_level = v, nameof(Modified_by_license_level)); }
        public int Modified_by_license_type { get => Entity.Modified_by_license_type; set => Set(Entity.Modified_by_license_type, value, v => Entity.Modified_by_license_type = v, nameof(Modified_by_license_type)); }
        public int Modified_by_source_app_type { get => Entity.Modified_by_source_app_type; set => Set(Entity.Modified_by_source_app_type, value, v => Entity.Modified_by_source_app_type = v, nameof(Modified_by_source_app_type)); }
        public string Modified_date_string { get => Entity.Modified_date_string; set => Set(Entity.Modified_date_string, value, v => Entity.Modified_date_string = v, nameof(Modified_date_string)); }
        public int MultiRoutesDisplayMCClass { get => Entity.MultiRoutesDisplayMCClass; set => Set(Entity.MultiRoutesDisplayMCClass, value, v => Entity.MultiRoutesDisplayMCClass = v, nameof(MultiRoutesDisplayMCClass)); }
        public int MultiRoutesDisplayOption { get => Entity.MultiRoutesDisplayOption; set => Set(Entity.MultiRoutesDisplayOption, value, v => Entity.MultiRoutesDisplayOption = v, nameof(MultiRoutesDisplayOption)); }
        public int MultiRoutesSummaryMCClass { get => Entity.MultiRoutesSummaryMCClass; set => Set(Entity.MultiRoutesSummaryMCClass, value, v => Entity.MultiRoutesSummaryMCClass = v, nameof(MultiRoutesSummaryMCClass)); }
        public int? NetworkFolder_id { get => Entity.NetworkFolder_id; set => Set(Entity.NetworkFolder_id, value, v => Entity.NetworkFolder_id = v, nameof(NetworkFolder_id)); }
        public int Optimum_cycle_time_optim_method { get => Entity.Optimum_cycle_time_optim_method; set => Set(Entity.Optimum_cycle_time_optim_method, value, v => Entity.Optimum_cycle_time_optim_method = v, nameof(Optimum_cycle_time_optim_method)); }
        public int Optimum_cycle_time_perf_measure { get => Entity.Optimum_cycle_time_perf_measure; set => Set(Entity.Optimum_cycle_time_perf_measure, value, v => Entity.Optimum_cycle_time_perf_measure = v, nameof(Optimum_cycle_time_perf_measure)); }
        public int Optimum_max_green_optim_method { get => Entity.Optimum_max_green_optim_method; set => Set(Entity.Optimum_max_green_optim_method, value, v => Entity.Optimum_max_green_optim_method = v, nameof(Optimum_max_green_optim_method)); }
        public int Optimum_max_green_perf_measure { get => Entity.Optimum_max_green_perf_measure; set => Set(Entity.Optimum_max_green_perf_measure, value, v => Entity.Optimum_max_green_perf_measure = v, nameof(Optimum_max_green_perf_measure)); }
        public int PlatoonDispersionMethod { get => Entity.PlatoonDispersionMethod; set => Set(Entity.PlatoonDispersionMethod, value, v => Entity.PlatoonDispersionMethod = v, nameof(PlatoonDispersionMethod)); }
        public int Project_id { get => Entity.Project_id; set => Set(Entity.Project_id, value, v => Entity.Project_id = v, nameof(Project_id)); }
        public int Spare_int_1 { get => Entity.Spare_int_1; set => Set(Entity.Spare_int_1, value, v => Entity.Spare_int_1 = v, nameof(Spare_int_1)); }
        public int Spare_int_2 { get => Entity.Spare_int_2; set => Set(Entity.Spare_int_2, value, v => Entity.Spare_int_2 = v, nameof(Spare_int_2)); }
        public int Spare_int_3 { get => Entity.Spare_int_3; set => Set(Entity.Spare_int_3, value, v => Entity.Spare_int_3 = v, nameof(Spare_int_3)); }
        public int Spare_int_4 { get => Entity.Spare_int_4; set => Set(Entity.Spare_int_4, value, v => Entity.Spare_int_4 = v, nameof(Spare_int_4)); }
        public int Spare_int_5 { get => Entity.Spare_int_5; set => Set(Entity.Spare_int_5, value, v => Entity.Spare_int_5 = v, nameof(Spare_int_5)); }
        public float Spare_real_1 { get => Entity.Spare_real_1; set => Set(Entity.Spare_real_1, value, v => Entity.Spare_real_1 = v, nameof(Spare_real_1)); }
        public float Spare_real_2 { get => Entity.Spare_real_2; set => Set(Entity.Spare_real_2, value, v => Entity.Spare_real_2 = v, nameof(Spare_real_2)); }
        public float Spare_real_3 { get => Entity.Spare_real_3; set => Set(Entity.Spare_real_3, value, v => Entity.Spare_real_3 = v, nameof(Spare_real_3)); }
        public float Spare_real_4 { get => Entity.Spare_real_4; set => Set(Entity.Spare_real_4, value, v => Entity.Spare_real_4 = v, nameof(Spare_real_4)); }
        public float Spare_real_5 { get => Entity.Spare_real_5; set => Set(Entity.Spare_real_5, value, v => Entity.Spare_real_5 = v, nameof(Spare_real_5)); }
        public int Variable_phasing_perf_measure { get => Entity.Variable_phasing_perf_measure; set => Set(Entity.Variable_phasing_perf_measure, value, v => Entity.Variable_phasing_perf_measure = v, nameof(Variable_phasing_perf_measure)); }

        internal NetworkFolder _NetworkFolder;

        public NetworkFolder NetworkFolder
        {
            get => _NetworkFolder;
            set
            {
                if (_NetworkFolder == value)
                    return;
                SendPropertyChanging();
                if (_NetworkFolder != null)
                {
                    _NetworkFolder.Entity.Networks.Remove(Entity);
                    _NetworkFolder.Networks.Remove(this);
                }
                _NetworkFolder = value;
                Entity.NetworkFolder = value?.Entity;
                if (value != null)
                {
                    value.Networks.Add(this);
                    if (!value.Entity.Networks.Contains(Entity))
                        value.Entity.Networks.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkFolder));
            }
        }

        private HashSet<Network_mc> _Network_mcs;

        public HashSet<Network_mc> Network_mcs
        {
            get
            {
                if (_Network_mcs == null)
                {
                    _Network_mcs = new HashSet<Network_mc>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Network_mc childEntity in Entity.Network_mcs.ToList())
                        _Network_mcs.Add(new Network_mc(childEntity) { _Network = this });
                }
                return _Network_mcs;
            }
        }

        private HashSet<NetworkCCG> _NetworkCCGs;

        public HashSet<NetworkCCG> NetworkCCGs
        {
            get
            {
                if (_NetworkCCGs == null)
                {
                    _NetworkCCGs = new HashSet<NetworkCCG>();
                    foreach (AlroVex.SI.Entities.ProjectDB.NetworkCCG childEntity in Entity.NetworkCCGs.ToList())
                        _NetworkCCGs.Add(new NetworkCCG(childEntity) { _Network = this });
                }
                return _NetworkCCGs;
            }
        }

        private HashSet<NetworkSite> _NetworkSites;

        public HashSet<NetworkSite> NetworkSites
        {
            get
            {
                if (_NetworkSites == null)
                {
                    _NetworkSites = new HashSet<NetworkSite>();
                    foreach (AlroVex.SI.Entities.ProjectDB.NetworkSite childEntity in Entity.NetworkSites.ToList())
                        _NetworkSites.Add(new NetworkSite(childEntity) { _Network = this });
                }
                return _NetworkSites;
            }
        }

        private HashSet<Route> _Routes;

        public HashSet<Route> Routes
        {
            get
            {
                if (_Routes == null)
                {
                    _Routes = new HashSet<Route>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Route childEntity in Entity.Routes.ToList())
                        _Routes.Add(new Route(childEntity) { _Network = this });
                }
                return _Routes;
            }
        }

        private HashSet<NetworkResultTarget> _NetworkResultTargets;

        public HashSet<NetworkResultTarget> NetworkResultTargets
        {
            get
            {
                if (_NetworkResultTargets == null)
                {
                    _NetworkResultTargets = new HashSet<NetworkResultTarget>();
                    foreach (AlroVex.SI.Entities.ProjectDB.NetworkResultTarget childEntity in Entity.NetworkResultTargets.ToList())
                        _NetworkResultTargets.Add(new NetworkResultTarget(childEntity) { _Network = this });
                }
                return _NetworkResultTargets;
            }
        }

        private HashSet<NetworkScenario> _NetworkScenarios;

        public HashSet<NetworkScenario> NetworkScenarios
        {
            get
            {
                if (_NetworkScenarios == null)
                {
                    _NetworkScenarios = new HashSet<NetworkScenario>();
                    foreach (AlroVex.SI.Entities.ProjectDB.NetworkScenario childEntity in Entity.NetworkScenarios.ToList())
                        _NetworkScenarios.Add(new NetworkScenario(childEntity) { _Network = this });
                }
                return _NetworkScenarios;
            }
        }
    }
}
