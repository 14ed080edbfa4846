using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Route : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Route>
    {
        public Route()
            : this(null)
        {
        }

        public Route(AlroVex.SI.Entities.ProjectDB.Route entity)
            : base(entity)
        {
        }

        public string Category { get => Entity.Category; set => Set(Entity.Category, value, v => Entity.Category = v, nameof(Category)); }
        public int Colour { get => Entity.Colour; set => Set(Entity.Colour, value, v => Entity.Colour = v, nameof(Colour)); }
        public bool IsIncludedInAssignReports { get => Entity.IsIncludedInAssignReports; set => Set(Entity.IsIncludedInAssignReports, value, v => Entity.IsIncludedInAssignReports = v, nameof(IsIncludedInAssignReports)); }
        public bool IsIncludedInMultiRoutesSummary { get => Entity.IsIncludedInMultiRoutesSummary; set => Set(Entity.IsIncludedInMultiRoutesSummary, value, v => Entity.IsIncludedInMultiRoutesSummary = v, nameof(IsIncludedInMultiRoutesSummary)); }
        public bool IsIncludedInProjectSummary { get => Entity.IsIncludedInProjectSummary; set => Set(Entity.IsIncludedInProjectSummary, value, v => Entity.IsIncludedInProjectSummary = v, nameof(IsIncludedInProjectSummary)); }
        public bool IsIncludedInSignalOffsetCal { get => Entity.IsIncludedInSignalOffsetCal; set => Set(Entity.IsIncludedInSignalOffsetCal, value, v => Entity.IsIncludedInSignalOffsetCal = v, nameof(IsIncludedInSignalOffsetCal)); }
        public int LOSMethod { get => Entity.LOSMethod; set => Set(Entity.LOSMethod, value, v => Entity.LOSMethod = v, nameof(LOSMethod)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public int Route_id { get => Entity.Route_id; set => Set(Entity.Route_id, value, v => Entity.Route_id = v, nameof(Route_id)); }
        public string RouteID { get => Entity.RouteID; set => Set(Entity.RouteID, value, v => Entity.RouteID = v, nameof(RouteID)); }
        public int RouteSummaryOption { get => Entity.RouteSummaryOption; set => Set(Entity.RouteSummaryOption, value, v => Entity.RouteSummaryOption = v, nameof(RouteSummaryOption)); }
        public enumSIRouteTypes RouteType { get => (enumSIRouteTypes)Entity.RouteType; set => Set(Entity.RouteType, (int)value, v => Entity.RouteType = v, nameof(RouteType)); }
        public bool ShowSecondaryPlatoons { get => Entity.ShowSecondaryPlatoons; set => Set(Entity.ShowSecondaryPlatoons, value, v => Entity.ShowSecondaryPlatoons = v, nameof(ShowSecondaryPlatoons)); }
        public int SignalOffsetCalMCClass { get => Entity.SignalOffsetCalMCClass; set => Set(Entity.SignalOffsetCalMCClass, value, v => Entity.SignalOffsetCalMCClass = v, nameof(SignalOffsetCalMCClass)); }
        public int SignalOffsetMethod { get => Entity.SignalOffsetMethod; set => Set(Entity.SignalOffsetMethod, value, v => Entity.SignalOffsetMethod = v, nameof(SignalOffsetMethod)); }
        public int SignalOffsetPriority { get => Entity.SignalOffsetPriority; set => Set(Entity.SignalOffsetPriority, value, v => Entity.SignalOffsetPriority = v, nameof(SignalOffsetPriority)); }
        public int Time_distance_direction { get => Entity.Time_distance_direction; set => Set(Entity.Time_distance_direction, value, v => Entity.Time_distance_direction = v, nameof(Time_distance_direction)); }
        public string Title { get => Entity.Title; set => Set(Entity.Title, value, v => Entity.Title = v, nameof(Title)); }
        public string Created_by { get => Entity.Created_by; set => Set(Entity.Created_by, value, v => Entity.Created_by = v, nameof(Created_by)); }
        public string Created_by_company { get => Entity.Created_by_company; set => Set(Entity.Created_by_company, value, v => Entity.Created_by_company = v, nameof(Created_by_company)); }
        public int Created_by_license_ID { get => Entity.Created_by_license_ID; set => Set(Entity.Created_by_license_ID, value, v => Entity.Created_by_license_ID = v, nameof(Created_by_license_ID)); }
        public int Created_by_license_category { get => Entity.Created_by_license_category; set => Set(Entity.Created_by_license_category, value, v => Entity.Created_by_license_category = v, nameof(Created_by_license_category)); }
        public int Created_by_license_expiry_type { get => Entity.Created_by_license_expiry_type; set => Set(Entity.Created_by_license_expiry_type, value, v => Entity.Created_by_license_expiry_type = v, nameof(Created_by_license_expiry_type)); }
        public int Created_by_license_level { get => Entity.Created_by_license_level; set => Set(Entity.Created_by_license_level, value, v => Entity.Created_by_license_level = v, nameof(Created_by_license_level)); }
        public int Created_by_license_type { get => Entity.Created_by_license_type; set => Set(Entity.Created_by_license_type, value, v => Entity.Created_by_license_type = v, nameof(Created_by_license_type)); }
        public int Created_by_source_app_type { get => Entity.Created_by_source_app_type; set => Set(Entity.Created_by_source_app_type, value, v => Entity.Created_by_source_app_type = v, nameof(Created_by_source_app_type)); }
        public string Created_date_string { get => Entity.Created_date_string; set => Set(Entity.Created_date_string, value, v => Entity.Created_date_string = v, nameof(Created_date_string)); }
        public string Created_version { get => Entity.Created_version; set => Set(Entity.Created_version, value, v => Entity.Created_version = v, nameof(Created_version)); }
        public bool Is_time_distance_reverse_included { get => Entity.Is_time_distance_reverse_included; set => Set(Entity.Is_time_distance_reverse_included, value, v => Entity.Is_time_distance_reverse_included = v, nameof(Is_time_distance_reverse_included)); }
        public int LOSTarget { get => Entity.LOSTarget; set => Set(Entity.LOSTarget, value, v => Entity.LOSTarget = v, nameof(LOSTarget)); }
        public string Modified_by { get => Entity.Modified_by; set => Set(Entity.Modified_by, value, v => Entity.Modified_by = v, nameof(Modified_by)); }
        public string Modified_by_company { get => Entity.Modified_by_company; set => Set(Entity.Modified_by_company, value, v => Entity.Modified_by_company = v, nameof(Modified_by_company)); }
        public int Modified_by_license_ID { get => Entity.Modified_by_license_ID; set => Set(Entity.Modified_by_license_ID, value, v => Entity.Modified_by_license_ID = v, nameof(Modified_by_license_ID)); }
        public int Modified_by_license_category { get => Entity.Modified_by_license_category; set => Set(Entity.Modified_by_license_category, value, v => Entity.Modified_by_license_category = v, nameof(Modified_by_license_category)); }
        public int Modified_by_license_expiry_type { get => Entity.Modified_by_license_expiry_type; set => Set(Entity.Modified_by_license_expiry_type, value, v => Entity.Modified_by_license_expiry_type = v, nameof(Modified_by_license_expiry_type)); }
        public int Modified_by_license_level { get => Entity.Modified_by_license_level; set => Set(Entity.Modified_by_license_level, value, v => Entity.Modified_by_license_level = v, nameof(Modified_by_license_level)); }
        public int Modified_by_license_type { get => Entity.Modified_by_license_type; set => Set(Entity.Modified_by_license_type, value, v => Entity.Modified_by_license_type = v, nameof(Modified_by_license_type)); }
        public int Modified_by_source_app_type { get => Entity.Modified_by_source_app_type; set => Set(Entity.Modified_by_source_app_type, value, v => Entity.Modified_by_source_app_type = v, nameof(Modified_by_source_app_type)); }
        public string Modified_date_string { get => Entity.Modified_date_string; set => Set(Entity.Modified_date_string, value, v => Entity.Modified_date_string = v, nameof(Modified_date_string)); }
        public string Modified_version { get => Entity.Modified_version; set => Set(Entity.Modified_version, value, v => Entity.Modified_version = v, nameof(Modified_version)); }
        public int Network_id { get => Entity.Network_id; set => Set(Entity.Network_id, value, v => Entity.Network_id = v, nameof(Network_id)); }
        public int Percentile_travel_time { get => Entity.Percentile_travel_time; set => Set(Entity.Percentile_travel_time, value, v => Entity.Percentile_travel_time = v, nameof(Percentile_travel_time)); }
        public int Percentile_travel_time_option { get => Entity.Percentile_travel_time_option; set => Set(Entity.Percentile_travel_time_option, value, v => Entity.Percentile_travel_time_option = v, nameof(Percentile_travel_time_option)); }
        public int RouteDisplayMCClass { get => Entity.RouteDisplayMCClass; set => Set(Entity.RouteDisplayMCClass, value, v => Entity.RouteDisplayMCClass = v, nameof(RouteDisplayMCClass)); }
        public int RouteDisplayOption { get => Entity.RouteDisplayOption; set => Set(Entity.RouteDisplayOption, value, v => Entity.RouteDisplayOption = v, nameof(RouteDisplayOption)); }
        public int? RouteFolder_id { get => Entity.RouteFolder_id; set => Set(Entity.RouteFolder_id, value, v => Entity.RouteFolder_id = v, nameof(RouteFolder_id)); }
        public int RouteSummaryMCClass { get => Entity.RouteSummaryMCClass; set => Set(Entity.RouteSummaryMCClass, value, v => Entity.RouteSummaryMCClass = v, nameof(RouteSummaryMCClass)); }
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

        internal Network _Network;

        public Network Network
        {
            get => _Network;
            set
            {
                if (_Network == value)
                    return;
                SendPropertyChanging();
                if (_Network != null)
                {
                    _Network.Entity.Routes.Remove(Entity);
                    _Network.Routes.Remove(this);
                }
                _Network = value;
                Entity.Network = value?.Entity;
                if (value != null)
                {
                    value.Routes.Add(this);
                    if (!value.Entity.Routes.Contains(Entity))
                        value.Entity.Routes.Add(Entity);
                }
                SendPropertyChanged(nameof(Network));
            }
        }

        private HashSet<Route_mc> _Route_mcs;

        public HashSet<Route_mc> Route_mcs
        {
            get
            {
                if (_Route_mcs == null)
                {
                    _Route_mcs = new HashSet<Route_mc>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Route_mc childEntity in Entity.Route_mcs.ToList())
                        _Route_mcs.Add(new Route_mc(childEntity) { _Route = this });
                }
                return _Route_mcs;
            }
        }

        private HashSet<RouteNwSite> _RouteNwSites;

        public HashSet<RouteNwSite> RouteNwSites
        {
            get
            {
                if (_RouteNwSites == null)
                {
                    _RouteNwSites = new HashSet<RouteNwSite>();
                    foreach (AlroVex.SI.Entities.ProjectDB.RouteNwSite childEntity in Entity.RouteNwSites.ToList())
                        _RouteNwSites.Add(new RouteNwSite(childEntity) { _Route = this });
                }
                return _RouteNwSites;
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
                        _NetworkResultTargets.Add(new NetworkResultTarget(childEntity) { _Route = this });
                }
                return _NetworkResultTargets;
            }
        }
    }
}
