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

    /// <summary>
    /// The negotiation radius options of a vehicle movement (Negotiation_radius_option): 2 a
    /// radius the user gave, 3 a straight path (as the input report shows them).
    /// </summary>
    internal static class Negotiation_relation_type
    {
        public const int UserDefined = 2;
        public const int Straight = 3;
    }
}
