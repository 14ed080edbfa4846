namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The standard report options a standard report tab is opened with (StandardReportOption):
    /// what the report is about. The numbers are those the tabs and the item type converter read
    /// (1 site, 2 network, 3 route, 4 network by routes, 5 network site, 6 a comparison, 7 an
    /// assign scheme, 8 an assign network, 9 a volume bin, 10 an assign network by routes, 11 the
    /// assign network sites, 12 site volume bins, 13 assign volume bins; 14 and 15 the network site
    /// reports over a whole network); OD_Matrix is the report ID of the OD matrix of a volume set.
    /// </summary>
    public static class StandardReportType
    {
        public const int Site = 1;

        /// <summary>
        /// The output reports of sites, opened under the site option.
        /// </summary>
        public const int Output = Site;

        public const int Network = 2;

        public const int Route = 3;

        public const int NetworkByRoutes = 4;

        public const int NetworkSite = 5;

        public const int Comparison = 6;

        public const int AssignScheme = 7;

        public const int AssignNetwork = 8;

        public const int VolumeBin = 9;

        public const int AssignNetworkByRoutes = 10;

        public const int AssignNetworkSites = 11;

        public const int SiteVolumeBin = 12;

        public const int AssignVolumeBin = 13;

        public const int NetworkSite_All = 14;

        public const int NetworkSite_Movements = 15;

        public const int OD_Matrix = 601;
    }
}
