namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Stored values the reports compare record fields with.
    /// </summary>
    internal static class Statics
    {
        internal static class NetworkCCGData
        {
            /// <summary>
            /// The network cycle time option as the network output stores it (Cycle_time_option);
            /// 0 is a cycle time the program calculated (see the network subtitle of ReportCommon).
            /// </summary>
            internal enum NetworkCcgCycleTimeOption
            {
                Program_calculated = 0
            }
        }
    }

    /// <summary>
    /// Stored values of the output set records.
    /// </summary>
    internal static class Outputset_values
    {
        /// <summary>
        /// The cycle time option of an output sequence (Cycle_time_option): 0 practical, 1 optimum,
        /// 2 the cycle time the user gave.
        /// </summary>
        internal enum Cycle_option
        {
            Fixed = 2
        }
    }
}
