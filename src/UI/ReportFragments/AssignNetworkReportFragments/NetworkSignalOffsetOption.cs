namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    /// <summary>
    /// Values of the network's SignalOffsetOption as the offset reports compare them.
    /// </summary>
    public static class NetworkSignalOffsetOption
    {
        /// <summary>The program calculates the signal offsets.</summary>
        public const int Calculated = 0;

        /// <summary>The offsets are given by the user.</summary>
        public const int NotCalculated = 1;
    }
}
