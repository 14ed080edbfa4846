namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Message texts that the code reads by name; they are entries of the strings dictionary.
    /// </summary>
    public static class StringResources
    {
        public static string WarningPickSite => Strings.GetString(nameof(WarningPickSite));

        public static string EvaluationSiteExportRejectedDueToNondistancebasedGeometry => Strings.GetString(nameof(EvaluationSiteExportRejectedDueToNondistancebasedGeometry));
    }
}
