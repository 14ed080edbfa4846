namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Standard report IDs (ReportID of the report settings and their movement classes) by report.
    /// </summary>
    internal enum Options_StandardReportTypes
    {
        NETWORKMOVEMENTBYSITE = 129
    }
}
