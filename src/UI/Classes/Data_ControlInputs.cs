namespace AlroVex.SI.Data
{
    /// <summary>
    /// Inputs that control which reports the program runs.
    /// </summary>
    public static class Data_ControlInputs
    {
        /// <summary>
        /// The report IDs of the assignment reports that are reloaded when their options change:
        /// the desire lines (403), the GA trips by origin-destination (404) and the trip matrix by
        /// movement class (413), as the assignment ribbon opens them.
        /// </summary>
        public enum Query
        {
            DesireLines = 403,
            Network_OD = 404,
            BinMCCMatrixTable = 413
        }
    }
}
