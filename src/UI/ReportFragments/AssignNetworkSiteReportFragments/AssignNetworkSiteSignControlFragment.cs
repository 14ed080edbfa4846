namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Fragment numbers of the sign control analysis report (StandardReportFragmentSetting.ReportFragmentID).
    /// </summary>
    public enum AssignNetworkSiteSignControlFragment
    {
        /// <summary>Gap acceptance and cycle data by movement.</summary>
        GapCycleMovSign = 11604
    }
}
