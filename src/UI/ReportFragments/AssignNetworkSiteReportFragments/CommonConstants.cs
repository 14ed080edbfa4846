namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Numbers the variable run reports share with the user settings.
    /// </summary>
    public static class CommonConstants
    {
        /// <summary>
        /// Ids of the variable run options (Options_VariableRun.VariableRun_id) whose visibility
        /// decides the report notes.
        /// </summary>
        public enum VariableRun_ids
        {
            Exponential = 2,
            Deterministic = 21
        }
    }
}
