namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Names of the report resources the site output fragments spell through nameof.
    /// </summary>
    public static class BaseSiteOutputFlowDocumentProperties
    {
        public const string outputReportBrushTableRowAlternBackground = nameof(outputReportBrushTableRowAlternBackground);

        public const string reportLaneSummaryLaneAndNum = nameof(reportLaneSummaryLaneAndNum);
    }
}
