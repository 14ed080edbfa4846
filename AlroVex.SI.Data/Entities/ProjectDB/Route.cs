using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Route
    {
        public int Route_id { get; set; }
        public string Category { get; set; }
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
        public bool IsIncludedInMultiRoutesSummary { get; set; }
        public bool IsIncludedInProjectSummary { get; set; }
        public bool IsIncludedInSignalOffsetCal { get; set; }
        public bool Is_time_distance_reverse_included { get; set; }
        public int LOSMethod { get; set; }
        public int LOSTarget { get; set; }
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
        public string Name { get; set; }
        public int Network_id { get; set; }
        public int Percentile_travel_time { get; set; }
        public int Percentile_travel_time_option { get; set; }
        public int Position { get; set; }
        public int RouteDisplayMCClass { get; set; }
        public int RouteDisplayOption { get; set; }
        public int? RouteFolder_id { get; set; }
        public string RouteID { get; set; }
        public int RouteSummaryMCClass { get; set; }
        public int RouteSummaryOption { get; set; }
        public int SignalOffsetCalMCClass { get; set; }
        public int SignalOffsetMethod { get; set; }
        public int SignalOffsetPriority { get; set; }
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
        public int Time_distance_direction { get; set; }
        public string Title { get; set; }
        public int RouteType { get; set; }
        public int Colour { get; set; }
        public bool IsIncludedInAssignReports { get; set; }
        public bool ShowSecondaryPlatoons { get; set; }
        public virtual Network Network { get; set; }
        public virtual RouteFolder RouteFolder { get; set; }
        public virtual ICollection<RouteNwSite> RouteNwSites { get; set; } = new HashSet<RouteNwSite>();
        public virtual ICollection<Route_mc> Route_mcs { get; set; } = new HashSet<Route_mc>();
        public virtual ICollection<NetworkOutput> NetworkOutputs { get; set; } = new HashSet<NetworkOutput>();
        public virtual ICollection<NetworkResultTarget> NetworkResultTargets { get; set; } = new HashSet<NetworkResultTarget>();
        public virtual ICollection<SIDiagnostic> SIDiagnostics { get; set; } = new HashSet<SIDiagnostic>();
    }
}
