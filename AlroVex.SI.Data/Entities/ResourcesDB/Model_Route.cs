namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_Route.
    /// </summary>
    public partial class Model_Route
    {
        public string Category { get; set; }
        public bool IsIncludedInMultiRoutesSummary { get; set; }
        public bool IsIncludedInSignalOffsetCal { get; set; }
        public bool Is_time_distance_reverse_included { get; set; }
        public int LOSMethod { get; set; }
        public int LOSTarget { get; set; }
        public int Model_Route_id { get; set; }
        public int Model_id { get; set; }
        public int Percentile_travel_time { get; set; }
        public int Percentile_travel_time_option { get; set; }
        public int RouteDisplayMCClass { get; set; }
        public int RouteDisplayOption { get; set; }
        public int RouteSummaryMCClass { get; set; }
        public int RouteSummaryOption { get; set; }
        public bool ShowSecondaryPlatoons { get; set; }
        public int SignalOffsetCalMCClass { get; set; }
        public int SignalOffsetMethod { get; set; }
        public int Time_distance_direction { get; set; }
        public Model Model { get; set; }
    }
}
