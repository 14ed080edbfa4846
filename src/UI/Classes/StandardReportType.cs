namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The standard report options a standard report tab is opened with (StandardReportOption):
    /// what the report is about. The numbers are those the tabs and the item type converter read
    /// (1 site, 2 network, 3 route, 5 network site, 6 a comparison, 9 a volume bin, 12 site volume
    /// bins); OD_Matrix is the report ID of the OD matrix of a volume set.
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

        public const int NetworkSite = 5;

        public const int Comparison = 6;

        public const int VolumeBin = 9;

        public const int SiteVolumeBin = 12;

        public const int OD_Matrix = 601;
    }
}
