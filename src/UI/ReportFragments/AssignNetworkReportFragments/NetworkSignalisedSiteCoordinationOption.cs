namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    /// <summary>
    /// Values of the CoordinatedOption of a signalised site or CCG as the reports compare them.
    /// </summary>
    public static class NetworkSignalisedSiteCoordinationOption
    {
        /// <summary>The site runs on the network cycle time.</summary>
        public const int Coordinated = 1;

        /// <summary>The site runs on its own sequence settings.</summary>
        public const int NotCoordinated = 2;
    }
}
