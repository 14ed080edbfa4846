namespace AlroVex.SI.UI.ReportFragments
{
    /// <summary>
    /// Numbers of the standard reports and their fragments as the user settings keep them
    /// (StandardReportSetting.ReportID, StandardReportFragmentSetting.ReportFragmentID).
    /// </summary>
    public static class ReportListDataWindowsViewModel
    {
        public static class enumStandardReports
        {
            /// <summary>The phasing summary report, as its network and site fragments number it.</summary>
            public const int AssignNetworkCCGPhasingSummary = 104;
        }

        public static class enumStandardReportFragments
        {
            /// <summary>The footnote and legend settings of the phasing summary report.</summary>
            public const int AssignNetworkCCGFootnote = 10402;
        }
    }
}
