namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Numbers of the standard reports as the user settings keep them (StandardReportSetting.ReportID).
    /// </summary>
    public static class StandardReport
    {
        /// <summary>The arrival and throughput by movements report, which holds the roundabout circulating flows.</summary>
        public const int ArrivalAndThroughputByMovements = 102;
    }

    /// <summary>
    /// Numbers of the standard report fragments as the user settings keep them (StandardReportFragmentSetting.ReportFragmentID).
    /// </summary>
    public static class StandardReportFragment
    {
        /// <summary>The roundabout circulating flows of the arrival and throughput report.</summary>
        public const int RoundCirculatingFlows = 10204;
    }
}
