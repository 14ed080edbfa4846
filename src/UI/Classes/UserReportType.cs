namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The user report options a user report tab is opened with (UserReportOption): what the
    /// report is about. The numbers are those the user report tab handles (1 site, 2 network,
    /// 3 route, 4 network by routes, 5 network site, 6 route site, 7 assign scheme, 8 assign
    /// network, 9 assign network by routes, 10 assign network site, 11 assign route).
    /// </summary>
    public static class UserReportType
    {
        public const int SiteReport = 1;

        public const int NetworkReport = 2;

        public const int RouteReport = 3;

        public const int NetworkByRoutesReport = 4;

        public const int NetworkSiteReport = 5;

        public const int RouteSiteReport = 6;

        public const int AssignSchemeReport = 7;

        public const int AssignNetworkReport = 8;

        public const int AssignNetworkByRoutesReport = 9;

        public const int AssignNetworkSiteReport = 10;

        public const int AssignRouteReport = 11;
    }
}
